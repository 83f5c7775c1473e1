/*
 * Extends Property with seed data: id, store product id, price and price type, sale flag, validity
 * bounds and time types. AllKeysToPull and PropertyReward.AllKeysToPull call each other to build
 * nested patterns. Compare orders seeds, and PropOrSeedId reports seedId.
 */
using System;
using Nornerio.Bamboo.Extension;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data.Stored;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class PropertySeed : Property
    {
        [CommField("seed/id")] public string seedId;

        [CommField("seed/apple-product-id")]
        public string seedAppleProductId;

        [CommField("seed/price")] public long seedPrice;

        [CommField("seed/price-type", SeedPriceType.Wuxing)]
        public SeedPriceType seedPriceType;

        [CommField("seed/sale?")] public bool seedSale;

        [CommField("seed/valid-start", long.MinValue)]
        public long seedValidStart;

        [CommField("seed/valid-stop", long.MaxValue)]
        public long seedValidStop;
        [CommField("seed/start-type")] public TimeType startType;
        [CommField("seed/stop-type")] public TimeType stopType;

        /// <summary>
        /// At level 0 or below, returns only the id, appearance, color, appearance-level and name
        /// keys, which ends the recursion. Otherwise it pulls the simple fields of Property and
        /// PropertySeed plus nested category, types, rewards, appearance and after-use patterns.
        /// Its level passes unchanged to PropertyReward, which subtracts one before calling back.
        /// </summary>
        public static Edn.EVector AllKeysToPull(int seedNestedLevel = 1)
        {
            if (seedNestedLevel <= 0)
            {
                return (Edn.EVector) EdnHelper.KwVector("seed/id", "prop/appr", "prop/color",
                    "prop/appearance-level", "prop/name");
            }

            return (Edn.EVector) EdnHelper.Vector(EdnHelper.UnpackVec(EdnHelper.GeneratePullStrForSimpleFields<Property>(),
                EdnHelper.GeneratePullStrForSimpleFields<PropertySeed>(),
                EdnHelper.KwMap("prop/category", PropertyCategory.AllKeysToPull()),
                EdnHelper.KwMap("prop/types", PropType.AllKeysToPull()),
                EdnHelper.KwMap("prop/rewards", PropertyReward.AllKeysToPull(seedNestedLevel)),
                EdnHelper.KwMap("prop/appearance", EdnHelper.GeneratePullStr<PropertyAppearance>(false)),
                EdnHelper.KwMap("prop/after-use", EdnHelper.GeneratePullStr<IHyperlink>(false))
            ));
        }

        public override string PropOrSeedId()
        {
            return seedId;
        }

        /// <summary>
        /// Works in long: sortIdx descending, then seedPrice ascending, then seedId by ordinal
        /// comparison. With equal sortIdx, x priced 100 and y priced 50 give 50, so y sorts first.
        /// </summary>
        public static int Compare(PropertySeed x, PropertySeed y)
        {
            long ret = y.sortIdx - x.sortIdx;
            if (ret == 0)
            {
                ret = x.seedPrice - y.seedPrice;
            }

            if (ret == 0)
            {
                ret = String.CompareOrdinal(x.seedId, y.seedId);
            }

            return (int) ret;
        }

        public override string ToString()
        {
            return $"[seed: id = {seedId}, {base.ToString()}";
        }
    }
}
