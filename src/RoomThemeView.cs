/*
 * Reward view that runs the base update, then passes only the reward's room-theme item seeds to
 * propStoredView for display.
 */
using Components.Prop;
using Components.Prop.View;
using Nornerio.Bamboo.Prop.Data.Stored;
using System.Linq;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using Table;
using Nornerio.Bamboo.Prop.Data;
using Common;
using UnityEngine;

public class RoomThemeView : PropAndRewardObject
{
    public PropStoredView propStoredView;

    protected override void UpdateRewardAppr(PropertyReward reward)
    {
        base.UpdateRewardAppr(reward);

        var type = StoredItemType.RoomTheme;
        var seeds = reward.GetSafeItemSeeds().Where(seed => seed.Type == type).ToArray();
		
		this.propStoredView.UpdateViews(seeds, true);
    }
}
