/*
 * Routes stored-item data to child views by item type. On first use it indexes the views into a
 * multi-valued map keyed by their type. Each update passes every simple item seed to all views of
 * its type. With updateAllByNull set, views whose type received no data get a null model, so their
 * old contents are cleared.
 */
using System.Collections.Generic;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;
using ViewComponents.Data;

namespace Components.Prop.View
{
    public abstract class StoredItemViewHub<T> : ModelingViewInTime<T>
    {
        public StoredItemView[] views;

        private MultiDictionary<StoredItemType, StoredItemView> dict;

        public void UpdateViews(IUserItemSeed[] datas, bool updateAllByNull = false)
        {
            if (dict == null)
            {
                dict = new MultiDictionary<StoredItemType, StoredItemView>();
                for (int i = 0; i < views.Length; i++)
                {
                    // Several views may share a type, and all of them receive the same data.
                    dict.Add(views[i].Type, views[i]);
                }
            }
            HashSet<StoredItemType> types = null;
            if (updateAllByNull)
            {
                // Starts from every known type and removes each one that receives data.
                types = new HashSet<StoredItemType>(dict.Keys);
            }
            
            foreach (var itemData in datas)
            {
                // Seeds of another kind, or of a type with no registered view, are skipped.
                if (dict.ContainsKey(itemData.Type) && itemData is UserSimpleItemSeed simpleItemData)
                {
                    foreach (var view in dict[itemData.Type])
                    {
                        view.UpdateModel(simpleItemData);
                    }
                    if (updateAllByNull)
                    {
                        //剩余的清除为null去覆盖
                        types.Remove(itemData.Type);
                    }
                }
            }

            // With views for types A and B and data only for A, A's views get the seed and B's
            // views get null.
            if (updateAllByNull && types.Count > 0)
            {
                foreach (var type in types)
                {
                    foreach (var view in dict[type])
                    {
                        view.UpdateModel(null);
                    }
                }
            }
        }
    }
}
