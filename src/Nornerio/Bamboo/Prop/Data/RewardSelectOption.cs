/*
 * A named option of a select reward, holding its own PropertyReward array.
 */
using System;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class RewardSelectOption
    {
        [CommField("option/name")]
        public string name;

        [CommField("option/rewards")]
        public PropertyReward[] rewards;
    }
}
