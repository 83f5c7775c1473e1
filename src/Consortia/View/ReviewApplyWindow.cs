using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Components.Team;

namespace Consortia.View
{
    /// <summary>
    /// The leader's list of join requests; reviewCall accepts or refuses the selected ones and answers with the ids done and whether all were.
    /// </summary>
    public class ReviewApplyWindow : ModelingView<ReviewApplyWindow.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.dataList != null);
            return Task.CompletedTask;
        }

        public class Model
        {
            public AskJoinTeamList dataList;
            public Action<List<SelectInfo>, bool, Action<List<int>, bool>> reviewCall;
            public Action closeCall;
        }

        /// <summary>
        /// A selected request: its id and who asked.
        /// </summary>
        public class SelectInfo
        {
            public int id;
            public string userName;
        }
    }
}
