/*
 * Suggests how a player can cover a missing amount of wuxing or gems: usable props whose rewards
 * give enough, and store seeds that do, preferring seeds payable with current balances. The result
 * holds deferred LINQ queries that are evaluated against the data center each time they are
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.DataCenter;
using Components.Prop.Extension;
using Nornerio.Bamboo.Prop.Data;

namespace Components.GlobalScene
{
    public struct GuidePropResult
    {
        public PropertyRewardType NeedResource;
        public IEnumerable<Property> SuggestProps;
        public IEnumerable<PropertySeed> SuggestSeeds;

        /// <summary>
        /// Picks the first message when any suggested prop exists, otherwise the second, inserting
        /// the reward name; it enumerates SuggestProps and so re-runs that query.
        /// </summary>
        public string Tips => string.Format(SuggestProps.Any() ? "{0}不足，请使用已拥有的悟性道具": "您的{0}不足，请前往购买", NeedResource.GetRewardName());
    }

    public class GuideCtrler
    {
        private readonly GlobalDataCenter _database;
        
        public GuideCtrler(GlobalDataCenter database)
        {
            _database = database;
        }


        /// <summary>
        /// A single reward must reach needAmount on its own: for 100 gems, a prop granting 120 gems
        /// qualifies and one granting 80 does not. If no helpful seed is affordable, the seeds
        /// priced by recharge amount are offered instead.
        /// </summary>
        public GuidePropResult GuideProp(PropertyRewardType needReward, long needAmount)
        {
            var propit = _database.UseableProps.Where(GetIsHelpfulProp<Property>(needReward, needAmount));
            var sees = _database.SeedsForSale.Where(GetIsHelpfulProp<PropertySeed>(needReward, needAmount));
            var finalSeeds = sees.Where(IsAffordSeed);

            if (!finalSeeds.Any())
            {
                finalSeeds = sees.Where(s => s.seedPriceType == SeedPriceType.RechargeAmount);
            }
            return new GuidePropResult()
            {
                NeedResource = needReward,
                SuggestProps = propit,
                SuggestSeeds = finalSeeds
            };
        }


        /// <summary>
        /// Only WUXING and GEM have a predicate; any other type returns null, and Enumerable.Where
        /// then throws ArgumentNullException.
        /// </summary>
        private Func<T, bool> GetIsHelpfulProp<T>(PropertyRewardType needResource, long rewardAmount) where T: Property
        {
            switch (needResource)
            {
                case PropertyRewardType.WUXING:
                    return (s) => { return s.GetRewards(true, false).Any(r => r.type == PropertyRewardType.WUXING && r.wuxingAmount >= rewardAmount); };
                case PropertyRewardType.GEM:
                    return (s) => { return s.GetRewards(true, false).Any(r => r.type == PropertyRewardType.GEM && r.gemAmount >= rewardAmount); };
            }
            return null;
        }
        /// <summary>
        /// Recharge-priced seeds never count as affordable. With 50 gems, a seed costing 60 gems is
        /// excluded.
        /// </summary>
        private bool IsAffordSeed (PropertySeed seed)
        {
            switch (seed.seedPriceType)
            {
                case SeedPriceType.Wuxing:
                    return _database.Wuxing >= seed.seedPrice;
                case SeedPriceType.Gem:
                    return _database.Gem >= seed.seedPrice;
                case SeedPriceType.RechargeAmount:
                    return false;
            }
            return false;
        }

    }
}
