/*
 * Models one prop as fetched by pull patterns: identity, typing, display, status, validity window,
 * transfer flags and rewards. AllKeysToPull and NewInfoKeysToPull build those patterns with
 * EdnHelper. After a use or recycle, the matching UpdateNewInfo method copies the refreshed fields
 * from the newly pulled copy into this one, so each pattern and its copied fields must stay in
 * step. The validity helpers treat long.MinValue and long.MaxValue as an open start and an open
 * end.
 */
using Nornerio.Bamboo.Parsers;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Pull;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    using Nornerio.Bamboo.Utils;

    [Serializable]
    public class Property
    {
        [CommField("prop/id")] public string propId;
        [CommField("prop/name")] public string name;
        [CommField("prop/description")] public string description;

        [CommField("prop/types")] public PropType[] types;
        [CommField("prop/color")] public string color;
        [CommField("prop/appr")][Obsolete("using Appearance.Body instead")] public string appr;
        [CommField("prop/appearance-level")][Obsolete("using Appearance.Level instead")] public long appearanceLevel;
        [CommField("prop/appearance")] public PropertyAppearance _appearance;
        [CommField("prop/effect-level", 5)] public long effectLevel;
        [CommField("prop/auto-use")] public bool autoUse;
        [CommField("prop/owner")] public PropertyOwner owner;
        [CommField("prop/status")] public PropertyStatus status;
        [CommField("prop/created-at")] public long createdAt;
        [CommField("prop/category")] public PropertyCategory category;
        [CommField("prop/rewards")] public PropertyReward[] _rewards;
        [CommField("prop/used-at")] public long usedAt;
        /// <summary>
        /// long.MinValue means no start bound; the same sentinel goes to CommField and is checked
        /// by IsPropWaiting, CanUsed and WillBeExpiredQuickly.
        /// </summary>
        [CommField("prop/valid-from", long.MinValue)] public long validFrom = long.MinValue;
        /// <summary>
        /// long.MaxValue means it never expires; IsNeverExpired, IsPropExpired and
        /// WillBeExpiredQuickly test for exactly this value.
        /// </summary>
        [CommField("prop/valid-to", long.MaxValue)] public long validTo = long.MaxValue;
        [CommField("prop/transferring")] public bool transferring;
        [CommField("prop/sort-index")] public long sortIdx;
        [CommField("prop/use-description")] public string useDescription;
        [CommField("prop/trans-description")] public string transDescription;
        [CommField("prop/use-conds")] public string useConds;
        [CommField("prop/transfer-conds")] public string transConds;
        [CommField("prop/accept-transfer-conds")] public string acceptTransConds;
        [CommField("lottery/rewards")] public PropertyReward[] lotteryRewards;
        [CommField("prop/red-pack-receiver")] public RedPacketReceiver redPacketReceiver;
        [CommField("prop/can-transfer?")] public bool canTransfer = true;
        [CommField("prop/can-accept-transfer?")] public bool canAcceptTransfer = true;
        [CommField("prop/after-use")] public IHyperlink afterUse;

        /// <summary>
        /// Prefers the loaded _appearance; otherwise it builds one from the obsolete appr and
        /// appearanceLevel and caches it, so later changes to those fields are not reflected.
        /// </summary>
        public PropertyAppearance Appearance 
        {
            get
            {
                if (_appearance != null) return _appearance;
                var appearance = new PropertyAppearance
                {
                    Body = appr,
                    Level = appearanceLevel
                };
                _appearance = appearance;
                return appearance;
            }
        }

        /// <summary>
        /// Never returns null: a null backing field is replaced by a stored empty array, which lets
        /// the Any calls below skip null checks.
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

        [CommField("prop/children")] [field: NonSerialized] public Property[] propChildren { get; set; }
        [CommField("prop/seed")] [field: NonSerialized] public PropertySeed propSeed { get; set; }
        [CommField("prop/recycle")] [field: NonSerialized] public PropertyRecycle propRecycle { get; set; }
        [CommField("prop/former-owners")] public string[] formerOwners { get; set; }

        /// <summary>
        /// Flat pattern: UnpackVec spreads the generated simple fields into the same vector as the
        /// join maps for seed, after-use, category, types, owner, rewards, recycle and appearance.
        /// The cast relies on Vector producing a vector.
        /// </summary>
        public static Edn.EVector AllKeysToPull()
        {
            return (Edn.EVector)EdnHelper.Vector(
                EdnHelper.UnpackVec(
                    EdnHelper.GeneratePullStrForSimpleFields<Property>(),
                    EdnHelper.KwMap("prop/seed", EdnHelper.KwVector("seed/id")),
                    EdnHelper.KwMap("prop/after-use", EdnHelper.GeneratePullStr<IHyperlink>(false)),
                    EdnHelper.KwMap("prop/category", PropertyCategory.AllKeysToPull()),
                    EdnHelper.KwMap("prop/types", PropType.AllKeysToPull()),
                    EdnHelper.KwMap("prop/owner", PropertyOwner.AllKeysToPull()),
                    EdnHelper.KwMap("prop/rewards", PropertyReward.AllKeysToPull(1, true, true)),
                    EdnHelper.KwMap("prop/recycle", PropertyRecycle.AllKeysToPull()),
                    EdnHelper.KwMap("prop/appearance", EdnHelper.GeneratePullStr<PropertyAppearance>(false))));
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a reward counts if it is a red packet itself, or a
        /// lottery with some prize containing one. A lottery whose prizes hold only seeds sets
        /// hasLottery and hasSeed but not hasRedPacket.
        /// </summary>
        public static Edn NewInfoKeysToPullWhenUse(Property prop)
        {
            var hasLottery = prop.rewards.Any(r => r.type == PropertyRewardType.lottery);
            var hasSeed = HasSeedReward(prop.rewards);
            var hasRedPacket = prop.rewards.Any(r =>
                r.type == PropertyRewardType.redPacket || r.type == PropertyRewardType.lottery &&
                r.lotteryPrizes.Any(p => p.rewards.Any(pr => pr.type == PropertyRewardType.redPacket)));
            return NewInfoKeysToPull(hasSeed, hasLottery, hasRedPacket);
        }

        /// <summary>
        /// Always pulls id, status, name, former owners and owner. Each optional part becomes null
        /// when its flag is off and is then dropped by EdnHelper.Vector. When seeds are present,
        /// children get the full AllKeysToPull pattern and lottery rewards are pulled with first
        /// argument 2 instead of 1.
        /// </summary>
        private static Edn NewInfoKeysToPull(bool hasSeed, bool hasLottery, bool hasRedPacket,
            bool pullPropRewards = true)
        {
            var rewardPull = EdnHelper.Map(EdnHelper.KwPair("prop/rewards", EdnHelper.Vector(
                "reward/type".ToKw(),
                EdnHelper.KwMap("reward/seed", EdnHelper.KwVector("seed/id", "prop/name")))));
            return EdnHelper.KwVector(new[] {"prop/id", "prop/status", "prop/name", "prop/former-owners"},
                EdnHelper.Map(EdnHelper.KwPair("prop/owner", PropertyOwner.AllKeysToPull())),
                pullPropRewards ? rewardPull : null,
                hasSeed
                    ? Edn.MapOf(new[]
                    {
                        Tuple.Create<Edn, Edn>("prop/children".ToKw(), AllKeysToPull())
                    })
                    : null,
                hasLottery ? EdnHelper.KwMap("lottery/rewards", PropertyReward.AllKeysToPull(hasSeed ? 2 : 1, false, true)) : null,
                hasRedPacket ? EdnHelper.KwMap("prop/red-pack-receiver", RedPacketReceiver.AllKeysToPull()) : null
            );
        }

        /// <summary>
        /// Copies only what NewInfoKeysToPullWhenUse can refresh: status, lottery results, children
        /// and red-packet receiver. A null newData leaves this object unchanged, and the method
        /// returns this for chaining.
        /// </summary>
        public Property UpdateNewInfoWhenUse(Property newData)
        {
            if (newData != null)
            {
                status = newData.status;
                lotteryRewards = newData.lotteryRewards;
                propChildren = newData.propChildren;
                redPacketReceiver = newData.redPacketReceiver;
            }

            return this;
        }

        /// <summary>
        /// Same precedence as above: a direct seed reward, or a lottery with a seed in some prize.
        /// rewards must not be null, since Any throws on null.
        /// </summary>
        public static bool HasSeedReward(PropertyReward[] rewards)
        {
            return rewards.Any(r =>
                r.type == PropertyRewardType.seed || r.type == PropertyRewardType.lottery &&
                r.lotteryPrizes.Any(p => p.rewards.Any(pr => pr.type == PropertyRewardType.seed)));
        }

        /// <summary>
        /// Requires propRecycle to be set. The flags come from propRecycle.rewards, and neither red
        /// packets nor prop/rewards are requested.
        /// </summary>
        public static Edn NewInfoKeysToPullWhenRecycle(Property prop)
        {
            var hasLottery = prop.propRecycle.rewards.Any(r => r.type == PropertyRewardType.lottery);
            return NewInfoKeysToPull(HasSeedReward(prop.propRecycle.rewards), hasLottery, false,
                pullPropRewards: false);
        }

        /// <summary>
        /// Like UpdateNewInfoWhenUse, but leaves redPacketReceiver alone, matching the recycle
        /// pattern that does not pull it.
        /// </summary>
        public Property UpdateNewInfoWhenRecycle(Property newData)
        {
            if (newData != null)
            {
                status = newData.status;
                lotteryRewards = newData.lotteryRewards;
                propChildren = newData.propChildren;
            }

            return this;
        }

        /// <summary>
        /// Returns true once now passes the point 90% through the window plus deltaMs. For example,
        /// validFrom 1000 and validTo 11000 give duration 10000 and threshold 10000, so with
        /// deltaMs 500 it returns true after 10500. With an open start the threshold is validTo
        /// itself, and duration, which wraps for long.MinValue, is not used.
        /// </summary>
        public bool WillBeExpiredQuickly(long deltaMs)
        {
            if (validTo == long.MaxValue)
            {
                return false;
            }

            var duration = validTo - validFrom;
            var tenPercentToTo = validFrom == long.MinValue ? validTo : (long) (validTo - duration * 0.1);
            return EpochTime.ToEpochTime(DateTime.UtcNow) > tenPercentToTo + deltaMs;
        }

        public bool isCanUse => status == PropertyStatus.ok;

        /// <summary>
        /// True once now is past validTo + deltaMs, so a positive deltaMs gives grace time; never
        /// true for an open end.
        /// </summary>
        public bool IsPropExpired(long deltaMs)
        {
            if (validTo == long.MaxValue)
            {
                return false;
            }

            return EpochTime.ToEpochTime(DateTime.UtcNow) > validTo + deltaMs;
        }

        public bool IsNeverExpired()
        {
            return validTo == long.MaxValue;
        }

        /// <summary>
        /// True while now is at or before validFrom + deltaMs; false for an open start.
        /// </summary>
        public bool IsPropWaiting(long deltaMs)
        {
            if (validFrom == long.MinValue)
            {
                return false;
            }

            return EpochTime.ToEpochTime(DateTime.UtcNow) <= validFrom + deltaMs;
        }

        /// <summary>
        /// Blocked by any reward matching PropertyReward.NeedUserAction, including rewards nested
        /// in lotteries, because AnyReward asks GetRewards for both kinds.
        /// </summary>
        public bool CanBeUsedDirectly(long nowMsInPropSvr)
        {
            return !AnyReward(PropertyReward.NeedUserAction) && CanUsed(nowMsInPropSvr);
        }

        public bool CanBeAutoUse(long nowMsInPropSvr)
        {
            return autoUse && CanBeUsedDirectly(nowMsInPropSvr);
        }

        /// <summary>
        /// Uses the caller's server time, not the local clock. An ok status is usable regardless of
        /// the window; waiting is usable only inside [validFrom, validTo) and only with a bounded
        /// start. A transfer in progress, or any other status, blocks use.
        /// </summary>
        public bool CanUsed(long nowMsInPropSvr)
        {
            if (transferring)
            {
                return false;
            }

            switch (status)
            {
                case PropertyStatus.ok:
                    return true;
                case PropertyStatus.waiting:
                    if (validFrom == long.MinValue)
                    {
                        return false;
                    }

                    return validFrom <= nowMsInPropSvr && nowMsInPropSvr < validTo;
                default:
                    return false;
            }
        }
        

        public bool AnyReward(Func<PropertyReward, bool> finder)
        {
            return GetRewards(true, true).Any(finder);
        }

        /// <summary>
        /// Reads _rewards directly rather than through the rewards getter, and leaves the filtering
        /// to PropertyReward.FilterRewards.
        /// </summary>
        public IEnumerable<PropertyReward> GetRewards(bool propRewards = true, bool nestedRewardsInLottery = false)
        {
            return PropertyReward.FilterRewards(_rewards, propRewards, nestedRewardsInLottery);
        }


        /// <summary>
        /// Combines the direct rewards other than lottery and select, the lottery results pulled
        /// after use and, when a name is given, the rewards of that option of the first select
        /// reward. First throws InvalidOperationException if there is no select reward or no option
        /// with that name.
        /// </summary>
        public List<PropertyReward> GetPropRealRewards(string selectedOptionName = null)
        {
            var rewardsList = new List<PropertyReward>();
            if (rewards != null)
            {
                rewardsList.AddRange(rewards.Where(x =>
                    x.type != PropertyRewardType.lottery && x.type != PropertyRewardType.select));
            }

            if (lotteryRewards != null)
            {
                rewardsList.AddRange(lotteryRewards);
            }
            
            if (selectedOptionName != null)
            {
                var selectedRewards = rewards.First(x => x.type == PropertyRewardType.select).rewardSelectOptions
                    .First(x => x.name == selectedOptionName).rewards;
                rewardsList.AddRange(selectedRewards);
            }

            return rewardsList;
        }

        /// <summary>
        /// Same shape for recycling, drawing direct rewards from propRecycle, which must be set; no
        /// select option is applied.
        /// </summary>
        public List<PropertyReward> GetPropRecycleRealRewards()
        {
            var recycleRewardsList = new List<PropertyReward>();
            if (rewards != null)
            {
                recycleRewardsList.AddRange(propRecycle.rewards.Where(x =>
                    x.type != PropertyRewardType.lottery && x.type != PropertyRewardType.select));
            }

            if (lotteryRewards != null)
            {
                recycleRewardsList.AddRange(lotteryRewards);
            }

            return recycleRewardsList;
        }
        
        public virtual string PropOrSeedId()
        {
            return propId;
        }
        
        
        #region utility
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public static void FormatTypes(Property prop)
        {
            prop.types = PropType.FormatTypes(prop.types);
        }


        /// <summary>
        /// Compares types position by position by ordinal typeName over the longer length, using
        /// PropType.Empty for missing positions; for example, [a] against [a, b] compares Empty's
        /// name with b at position 1. The first difference decides.
        /// </summary>
        public static int CompareTypes(Property a, Property b)
        {
            var length = Math.Max(a.types.SafeLength(), b.types.SafeLength());
            for (var i = 0; i < length; i++)
            {
                var result = string.CompareOrdinal(a.types.SafeGetWithDefault(i, PropType.Empty).typeName,
                    b.types.SafeGetWithDefault(i, PropType.Empty).typeName);
                if (result != 0)
                {
                    return result;
                }
            }

            return 0;
        }

        /// <summary>
        /// Comparing order: sortIdx, Available?, validTo, PropId
        /// </summary>
        public static int Compare(Property a, Property b)
        {
            // Subtracting b from a puts higher sortIdx first. Ties go usable before unusable (-1
            // when only a is usable), then earlier validTo, then ordinal propId. Math.Sign folds
            // the long difference into -1, 0 or 1.
            var result = b.sortIdx - a.sortIdx;
            if (result == 0)
            {
                if (a.isCanUse ^ b.isCanUse)
                {
                    return b.isCanUse ? 1 : -1;
                }
                result = a.validTo - b.validTo;
            }

            if (result == 0)
            {
                result = string.CompareOrdinal(a.propId, b.propId);
            }

            return Math.Sign(result);
        }

        public override string ToString()
        {
            return
                $"prop-> id:{propId}, name:{name}, desc:{description}, appr:{Appearance.Body}, status:{status}, category:{category}, types:{(types == null ? null : Formatter.Format(types, ", "))}, rewards:{Formatter.Format(rewards, ", ")}";
        }

        #endregion utility
    }
}
