/*
 * Base for a view that shows one stored item. Its serialized type decides which item data the hub
 * routes to it, and the hub passes a null model when no item of that type is present.
 */
using System;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using UnityEngine;
using ViewComponents.Data;

namespace Components.Prop.View
{
    public abstract class StoredItemView : MonoBehaviour
    {
        [SerializeField] StoredItemType type;

        public abstract void UpdateModel(UserSimpleItemSeed model);

        public StoredItemType Type => type;
    }
}
