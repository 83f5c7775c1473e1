using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Components.Team;

namespace Consortia.View
{
    /// <summary>
    /// Edits the guild's board (isIn) or description; modifyCall gets which one and the new text.
    /// </summary>
    public class ModifyNoticeView : ModelingView<ModifyNoticeView.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isShow;
            public bool isIn;
            public Action<bool, string> modifyCall;
        }

    }
}
