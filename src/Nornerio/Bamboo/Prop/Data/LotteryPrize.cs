/*
 * One lottery prize: a double weight and the rewards it grants, keyed under prize/.
 */
using Nornerio.Bamboo.Parsers;
using System;
using Nornerio.Bamboo.Pull;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class LotteryPrize
    {
        [CommField("prize/weight")] public double weight;
        [CommField("prize/rewards")] public PropertyReward[] rewards;
    }
}
