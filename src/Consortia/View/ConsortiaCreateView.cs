using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Components.Team;

namespace Consortia.View
{
    /// <summary>
    /// The create-a-guild form with its cost in wuxing; createCall gets the name and the notice.
    /// </summary>
    public class ConsortiaCreateView : ModelingView<ConsortiaCreateView.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isNormalShow);
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isNormalShow;
            public int needWuXing;
            public Action<string, string> createCall;
        }

    }
}
