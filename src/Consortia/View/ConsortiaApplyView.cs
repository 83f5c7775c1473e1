using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Components.Team;

namespace Consortia.View
{
    /// <summary>
    /// A guild's card with the join request form; clickApplyCall gets the guild name and the request text.
    /// </summary>
    public class ConsortiaApplyView : ModelingView<ConsortiaApplyView.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isShow;
            public TeamInfo info;
            public Action<string, string> clickApplyCall;
        }

    }
}
