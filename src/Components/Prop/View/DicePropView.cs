/*
 * Writes the lottery reward count into every count text and shows "?" when there is no lottery
 * reward.
 */
using Nornerio.Bamboo;
using Nornerio.Bamboo.EnumerableExt;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Utils;
using UnityEngine;

namespace Components.Prop.View
{
    public class DicePropView : PropView
    {
        [Header("随机奖励数量")]
        public TextMesh[] countTexts;
        protected override void UpdateRewardAppr(PropertyReward reward)
        {
            base.UpdateRewardAppr(reward);
            // Texts reset to "?" first, so a non-lottery reward does not keep an older count.
            ResetTexts();
            if (PropertyRewardType.LotteryGenerator  == reward.type)
            {
                SetLotteryRewardCount(reward.LotteryRewardCount);
            }
        }

        protected override void UpdatePropAppr(Property prop)
        {
            base.UpdatePropAppr(prop);
            ResetTexts();
            // Only the first lottery reward sets the count, because the loop returns after it.
            for (var i = 0; i < prop.rewards.SafeLength(); i++)
            {
                if (PropertyRewardType.LotteryGenerator == prop.rewards[i].type)
                {
                    SetLotteryRewardCount(prop.rewards[i].LotteryRewardCount);
                    return;
                }
            }
        }

        void ResetTexts()
        {
            countTexts.ForEach(x => { x.text = "?"; });
        }

        void SetLotteryRewardCount(int num)
        {
            countTexts.ForEach(x => { x.text = num.ToString(); });
        }
    }
}
