using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Components;
using Components.Team;

namespace Consortia.View
{
    /// <summary>
    /// What a player without a guild sees: the guild ranking, a search by name and the create button.
    /// </summary>
    public class ConsortiaNoneView : ModelingView<ConsortiaNoneView.Model>
    {
        public override Task UpdateView(Model model)
        {
            gameObject.SetActive(model.isShow);
            return Task.CompletedTask;
        }

        public class Model
        {
            public bool isShow;
            public List<ConsortiaWorldItemView.Model> dataList;
            public Action<string> searchCall;
            public Action createCall;
        }

    }
}
