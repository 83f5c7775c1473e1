/*
 * Recycling settings for a prop: an enable flag and the rewards granted, plus the pull pattern
 * that fetches both.
 */
using System;
using Nornerio.Bamboo.Parsers;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public class PropertyRecycle
    {
        [CommField("recycle/enable?")] public bool enable;
        [CommField("recycle/rewards")] public PropertyReward[] _rewards;

        /// <summary>
        /// Swaps a null array for a stored empty one, so the Any calls in Property never see null
        /// here.
        /// </summary>
        public PropertyReward[] rewards
        {
            get
            {
                if (_rewards == null)
                {
                    _rewards = Array.Empty<PropertyReward>();
                }
                return _rewards;
            }
            set => _rewards = value;
        }
        
        public static Edn AllKeysToPull()
        {
            return EdnHelper.Vector("recycle/enable?".ToKw(),
                EdnHelper.KwMap("recycle/rewards", PropertyReward.AllKeysToPull(1, true, true)));
        }
    }
}
