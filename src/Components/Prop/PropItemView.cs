/*
 * Item types that prop list views show, plus a LINQ helper that collapses raw props into counted
 * items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo.Prop.Data;

namespace Components.Prop
{
    public class PropItem : IPropViewItem
    {
        public Property prop;
        public int count;
        public bool isBrandNewProp;
        public bool isUseFailedProp;

        public PropItem(Property prop, int count = 1)
        {
            this.prop = prop;
            this.count = count;
        }
    }

    public class UIItem : IPropViewItem
    {
        public UIItemType ItemType;

        public UIItem(UIItemType itemType)
        {
            ItemType = itemType;
        }
    }

    public class RewardItem : IPropViewItem
    {
        public PropertyReward reward;
        public double weight;
    }

    public class SelectableRewardItem : IPropViewItem
    {
        public RewardSelectOption option;
    }

    public static class ExtPropViewItem
    {
        /// <summary>
        /// GroupBy is deferred, so the grouping and the aggregation run only when the result is
        /// enumerated, and run again on each enumeration.
        /// </summary>
        public static IEnumerable<PropItem> GroupToPropItems(
            this IEnumerable<Property> props,
            Func<Property, string> groupKeySelector,
            IEnumerable<string> newPropIds = null,
            IEnumerable<string> failPropIds = null)
        {
            return props.GroupBy(groupKeySelector, (key, groupedProps) => {
                // Each group starts from an empty item with count 0 and adds one per prop, so the
                // count equals the group size.
                return groupedProps.Aggregate(new PropItem(null, 0), (item, prop) => {
                    // Keeps the prop with the earliest validTo; because the test is strict, the
                    // first prop wins on ties. For validTo values 5, 3, 3 the item holds the
                    // second prop and count is 3.
                    if (item.prop == null || prop.validTo < item.prop.validTo)
                    {
                        item.prop = prop;
                    }
                    ++item.count;
                    if (newPropIds != null)
                    {
                        // The flag is set if any prop in the group has its id in newPropIds, and
                        // once set it is never cleared.
                        item.isBrandNewProp |= newPropIds.Any(p => p.Equals(prop.propId));
                    }
                    if (failPropIds != null)
                    {
                        item.isUseFailedProp |= failPropIds.Any(p => p.Equals(prop.propId));
                    }
                    return item;
                });
            });
        }

        /// <summary>
        /// Transferring props are keyed by their own propId, so each stays separate; other props
        /// group by seed id, and those with no seed share a single null-key group.
        /// </summary>
        public static string PropItemGroupKey(Property p)
        {
            return p.transferring ? p.propId : p.propSeed?.seedId;
        }
    }

}
