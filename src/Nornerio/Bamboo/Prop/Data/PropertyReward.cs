/*
 * Holds one reward: a type with amounts, descriptions, task, red-packet and experience fields, an
 * optional seed, lottery prizes and select options. AllKeysToPull builds the EDN pattern for
 * fetching a reward and recurses through PropertySeed.AllKeysToPull and through the rewards inside
 * prizes and options. NeedUserAction classifies rewards by type. LotteryRewardCount and
 * FilterRewards look inside lottery prizes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Extension;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data.Stored;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    using Nornerio.Bamboo.Utils;

    [Serializable]
    public class PropertyReward : StoredItemSeedHub
    {
        [CommField("reward/type")] public PropertyRewardType type;

        [CommField("wuxing/amount")]
        public long wuxingAmount;

        [CommField("gem/amount")]
        public long gemAmount;

        [CommField("real/description")]
        public string realDescription;

        [CommField("phone-redeem/amount")]
        public long phoneRedeemAmout;

        [CommField("task/type")] public PropertyTaskType taskType;

        [CommField("task/game-type")]
        public PropertyTaskGameType taskGameType;

        [CommField("task/description")]
        public string taskDescription;

        [CommField("reward/appr")] public string rewardAppr;

        [CommField("reward/color")] public string rewardColor;

        [CommField("red-packet/amount")]
        public long redPacketAmount;

        [CommField("red-packet/sender")]
        public string redPacketSender;

        [CommField("red-packet/act-name")]
        public string redPacketActName;

        [CommField("red-packet/wishing")]
        public string redPacketWishing;

        [CommField("experience/game")]
        public ServerGameType experienceGame;

        [CommField("experience/amount")]
        public long experienceAmount;


        /// <summary>
        /// seed, lotteryPrizes and rewardSelectOptions are properties whose backing fields are
        /// NonSerialized, so binary serialization of a reward leaves them out.
        /// </summary>
        [CommField("reward/seed")] [field: NonSerialized]
        public PropertySeed seed { get; set; }

        [CommField("lottery/prizes")] [field: NonSerialized]
        public LotteryPrize[] lotteryPrizes { get; set; }

        [CommField("select/options")] [field: NonSerialized]
        public RewardSelectOption[] rewardSelectOptions { get; set; }

        /// <summary>
        /// The seed is pulled with rewardSeedNestedLevel - 1. PropertySeed.AllKeysToPull returns a
        /// short key list at 0 or below; above 0 it calls back here. With the default of 1, the
        /// seed gets the short list and recursion stops. Prize and option rewards reuse the same
        /// level with both flags false, so lotteries and options open only one layer. A false flag
        /// puts null in place of its entry.
        /// </summary>
        [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<挂起>")]
        public static Edn AllKeysToPull(int rewardSeedNestedLevel = 1, bool hasLotteryPrize = true,
            bool hasRewardSelect = true)
        {
            return EdnHelper.Vector(EdnHelper.UnpackVec(
                EdnHelper.GeneratePullStrForSimpleFields<PropertyReward>(),
                StoredItemSeedHub.AllKeysToPull(),
                EdnHelper.KwMap("reward/seed",
                    PropertySeed.AllKeysToPull(rewardSeedNestedLevel - 1)),
                hasLotteryPrize
                    ? EdnHelper.KwMap("lottery/prizes",
                        EdnHelper.KwVector(new[] {"prize/weight"},
                            new[]
                            {
                                EdnHelper.KwMap("prize/rewards",
                                    AllKeysToPull(rewardSeedNestedLevel, false, false))
                            }))
                    : null,
                hasRewardSelect
                    ? EdnHelper.KwMap("select/options",
                        EdnHelper.KwVector(new[] {"option/name"},
                            new[]
                            {
                                EdnHelper.KwMap("option/rewards",
                                    AllKeysToPull(rewardSeedNestedLevel, false, false))
                            }))
                    : null
            ));
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a task counts only when its taskType is singleGame.
        /// The goods, telephoneCharge, redPacket and nickName types always count. r must be
        /// non-null.
        /// </summary>
        public static bool NeedUserAction(PropertyReward r)
        {
            return r.type == PropertyRewardType.goods ||
                   r.type == PropertyRewardType.telephoneCharge ||
                   r.type == PropertyRewardType.redPacket ||
                   r.type == PropertyRewardType.nickName ||
                   r.type == PropertyRewardType.task && r.taskType == PropertyTaskType.singleGame;
        }

        [SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<挂起>")]
        public override string ToString()
        {
            // string.Format prints null as empty text, so a missing seed or prize list leaves its
            // slot blank.
            return string.Format("reward-> type:{0}, appr:{1}, stored items:{2}, seed:{3}, lottery prizes:{4}",
                type, rewardAppr, Formatter.Format(this.GetSafeItemSeeds(), ", "),
                seed, lotteryPrizes == null ? null : Formatter.Format(lotteryPrizes, ", "));
        }

        /// <summary>
        /// Sums the rewards of every prize, but only for lottery rewards; every other type gives 0.
        /// Prizes holding 2 and 3 rewards give 5.
        /// </summary>
        public int LotteryRewardCount
        {
            get
            {
                var count = 0;
                if (type == PropertyRewardType.lottery)
                {
                    for (var i = 0; i < lotteryPrizes.SafeLength(); i++)
                    {
                        count += lotteryPrizes[i].rewards.SafeLength();
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// Flattens lazily in input order: each reward if filterDirectRewards is set, then its
        /// prize rewards if filterNestedRewardsInLottery is set. For [A, B], where lottery A has
        /// one prize of X and Y, both flags give A, X, Y, B, and the nested flag alone gives X, Y.
        /// Lotteries inside prizes are returned but not opened, option rewards are never returned,
        /// and a null array yields nothing.
        /// </summary>
        public static IEnumerable<PropertyReward> FilterRewards(PropertyReward[] srcRewards,
            bool filterDirectRewards = true, bool filterNestedRewardsInLottery = true)
        {
            if (srcRewards == null) yield break;

            foreach (var reward in srcRewards)
            {
                if (filterDirectRewards) yield return reward;

                if (filterNestedRewardsInLottery && reward.type == PropertyRewardType.lottery &&
                    reward.lotteryPrizes != null)
                {
                    foreach (var prize in reward.lotteryPrizes)
                    {
                        if (prize.rewards == null) continue;
                        foreach (var prizeReward in prize.rewards)
                        {
                            yield return prizeReward;
                        }
                    }
                }
            }
        }
    }
}
