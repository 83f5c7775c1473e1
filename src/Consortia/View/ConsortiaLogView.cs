using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Components.Team;

namespace Consortia.View
{
    /// <summary>
    /// The guild's log, newest as the server lists them; shown as a page of ConsortiaView.
    /// </summary>
    public class ConsortiaLogView : ModelingView<ConsortiaLogView.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.logs != null);
            return Task.CompletedTask;
        }

        public class Model
        {
            public TeamLog[] logs;
        }

    }
}
