/*
 * Defines the preview builders that fill a stored-item view from one reward. The room-theme
 * builder shows only the reward's room-theme seeds. The table builder also adds the user's current
 * table items, so that a partial table reward is shown next to the rest of the user's table.
 * RewardPreviewView scales and drag-rotates each builder's adjustNode.
 */
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using System.Linq;
using Components.Prop.View;
using Components.UserStoreInfo;
using UnityEngine;

namespace Components.RewardPreview
{
    public abstract class PreviewBuilder : MonoBehaviour
    {
        /// <summary>
        /// The transform that RewardPreviewView scales to the configured initial size and hands to
        /// its drag-rotate and scale controls.
        /// </summary>
        public Transform adjustNode;
        public abstract void UpdateReward(PropertyReward reward);
    }

    public class RoomThemePreview : PreviewBuilder
    {
        public PropStoredView propStoredView;
        public override void UpdateReward(PropertyReward reward)
        {
            propStoredView.UpdateViews(reward.GetSafeItemSeeds()
                .Where(seed => seed.Type == StoredItemType.RoomTheme).ToArray(), true);
        }
    }

    public class TablePreview : PreviewBuilder
    {
        public PropStoredView propStoredView;
        public override void UpdateReward(PropertyReward reward)
        {
            // Only seeds whose type is a table item are kept; other reward contents are ignored
            // here.
            var seeds = reward.GetSafeItemSeeds().Where(s => s.Type.IsTableItem()).ToList();
            if (App.database.UserInfo != null)
            {
                foreach (var item in App.database.UserInfo.GetValidTableItems(App.database))
                {
                    // A user item is added only when no seed of its type is there yet, so the
                    // reward's own item wins for that type. Example: the reward holds type A, and
                    // the user has A and B, so A comes from the reward and B from the user.
                    if (seeds.All(seed => seed.Type != item.Seed.Type))
                    {
                        seeds.Add(item.Seed);
                    }
                }
            }

            propStoredView.UpdateViews(seeds.ToArray(), true);
        }
    }
}
