using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Components.Team;

namespace Consortia.View
{
    /// <summary>
    /// One guild of the ranking; applyCall asks to join it.
    /// </summary>
    public class ConsortiaWorldItemView : ModelingView<ConsortiaWorldItemView.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.consortiaInfo != null);
            return Task.CompletedTask;
        }

        public class Model
        {
            public TeamInfo consortiaInfo;
            public Action<TeamInfo> applyCall;
        }

    }
}
