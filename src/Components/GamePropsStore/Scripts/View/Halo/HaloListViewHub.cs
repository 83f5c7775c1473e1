/*
 * Routes a halo list model to the child view chosen by the model's index and completes
 * synchronously.
 */
using System.Threading.Tasks;
using Common.Utility;
using Components.GamePropsStore.Scripts.Ctrler;
using Components.UI.PlayerInfo.Common;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;

namespace Components.GamePropsStore.Scripts.View.Halo
{
    public class HaloListViewHub : PlayerInfosSubView<Prop.View.HaloListView, Prop.View.HaloListModel>
    {
        public override Task UpdateView(Prop.View.HaloListModel model)
        {
            var view = GetViewByIndex(model.index);
            // An index with no view logs an error and drops the model instead of throwing, and the
            // returned task is already completed either way.
            if (view == null)
            {
                DebugWrapper.LogError($"UpdateView Error: view is null! index:{model.index}");
                return Task.CompletedTask;
            }
            view.UpdateModel(model);
            return Task.CompletedTask;
        }
    }
}
