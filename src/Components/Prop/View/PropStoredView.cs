/*
 * Passes a property's stored-item seeds to the hub's per-type views, with the flag set so every
 * view type absent from the seeds is reset with a null model.
 */
using System;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;

namespace Components.Prop.View
{
    public class PropStoredView : StoredItemViewHub<PropStoredView.Model>
    {
        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            UpdateViews(model.itemDatas, true);
        }

        [Serializable]
        public struct Model
        {
            public IUserItemSeed[] itemDatas;
        }
    }
}
