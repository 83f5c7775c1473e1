/*
 * Builds sample reward data for prop views, with one entry per reward type.
 */
using LitJson;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;

namespace Components.Prop
{
    public static class PropDataDemo
    {
        /// <summary>
        /// Returns a new array on each call, in the order wuxing, stored item, real object, phone
        /// redeem, task, prop. Each entry fills only the field that matches its type, so views can
        /// be checked against every reward kind.
        /// </summary>
        public static PropertyReward[] CreateDemoRewards()
        {
            return new PropertyReward[]
            {
                new PropertyReward { type = PropertyRewardType.wuxingGift, wuxingAmount = 50, },
                new PropertyReward { type = PropertyRewardType.storedItemGift, itemSeeds = new UserSimpleItemSeed[]{new UserSimpleItemSeed{RawType = Nornerio.Bamboo.Prop.Data.Stored.StoredItemType.headBorderImage,Name = "边框贴图",Id = "test" } } },
                new PropertyReward { type = PropertyRewardType.realObj, realDescription = "实物描述", },
                new PropertyReward { type = PropertyRewardType.phoneRedeemGift, phoneRedeemAmout = 100, },
                new PropertyReward { type = PropertyRewardType.task, taskDescription = "任务描述", },
                new PropertyReward { type = PropertyRewardType.Prop, seed = new PropertySeed { name = "奖励的道具" } },
            };
        }




    }
}
