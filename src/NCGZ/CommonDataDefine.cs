/*
 * Classifies NCGZ card sets as single, pair, triple, bomb or dun, and builds advisor delegates
 * that suggest which cards to raise or lower while a player picks cards. DunBoombSetting holds
 * four card-count thresholds and the static tests that read them. NCGZAI fixes one shared setting
 * of 4, 7, 4 and 5, and wraps those tests for Recognize and IsBoomb. Each Get...Advisor call
 * captures the hand (and, for the timid and negative ones, the valid bundles) and returns a
 * closure called with the current picks and the card just moved. The negative advisor falls back
 * to the timid one, which falls back to the basic one.
 */
using System;
using System.Collections.Generic;
using ChinesePokerAI;
using SDH;
using UniRx;
using UnityEngine;

namespace NCGZ
{
    /// <summary>
    /// Holds the thresholds the static tests below compare against; the tests take the setting as a
    /// parameter instead of reading instance fields.
    /// </summary>
    [Serializable]
    public class DunBoombSetting
    {
        /// <summary>
        /// 4张以上相同点牌炸
        /// </summary>
        [SerializeField]
        public int kBoombCount;
        /// <summary>
        /// 7张以上相同点牌为敦
        /// </summary>
        [SerializeField]
        public int kNormalDunCount;
        /// <summary>
        /// 4张混合大小王为敦
        /// </summary>
        [SerializeField]
        public int kSingleJokerDunCount;
        /// <summary>
        /// 5张大小王混合为敦
        /// </summary>
        [SerializeField]
        public int kSumJokerDunCount;
        public DunBoombSetting(int _kBoombCount, int _kNormalDunCount, int _kSingleJokerDunCount, int _kSumJokerDunCount)
        {
            kBoombCount = _kBoombCount;
            kNormalDunCount = _kNormalDunCount;
            kSingleJokerDunCount = _kSingleJokerDunCount;
            kSumJokerDunCount = _kSumJokerDunCount;

        }
        /// <summary>
        /// Copies all four thresholds from another setting; a null set throws
        /// NullReferenceException when its fields are read.
        /// </summary>
        public DunBoombSetting(DunBoombSetting set) : this(set.kBoombCount, set.kNormalDunCount, set.kSingleJokerDunCount, set.kSumJokerDunCount) { }
        /// 混合王为敦,王+王+无牌，王+王+王+无牌,王+王+王+王+无牌,王+王+王+王+王
        public static bool IsJokerDun(TCardNo[] cards, DunBoombSetting set)
        {
            // CountJoker writes two separate joker counts into sj and lj; a joker dun needs every
            // card to be counted in one of them.
            CardsAI.CountJoker(cards, out var sj, out var lj);
            if (sj + lj != cards.Length)
                return false;
            // With the shared setting (4,7,4,5), five jokers in any mix make a dun, and so do four
            // counted in sj alone or in lj alone. Two of each gives a total of 4 and neither count
            // reaches 4, so that set is not a dun. An empty array passes the all-jokers check but
            // fails every threshold above zero.
            return sj + lj >= set.kSumJokerDunCount || (sj >= set.kSingleJokerDunCount || lj >= set.kSingleJokerDunCount);
        }
        /// 相同点为敦
        public static bool IsNomalDun(TCardNo[] cards, DunBoombSetting set)
        {
            // Under the shared setting this means seven or more cards, all of one point.
            return cards.Length >= set.kNormalDunCount && CardsAI.IsSamePoint(cards);
        }
        public static bool IsDun(TCardNo[] cards, DunBoombSetting set)
        {
            return IsNomalDun(cards, set) || IsJokerDun(cards, set);
        }
        /// 相同点为炸
        public static bool IsNomalBoomb(TCardNo[] cards, DunBoombSetting set)
        {
            var length = cards.Length;
            // A bomb is kBoombCount up to but not including kNormalDunCount cards (4 to 6 here)
            // that share a point or are all jokers, excluding joker duns. So sj=2 with lj=2 is a
            // bomb, while sj=4 is a dun instead.
            return length >= set.kBoombCount && length < set.kNormalDunCount &&
                (CardsAI.IsSamePoint(cards) || CardsAI.CountJoker(cards) == cards.Length) && !IsJokerDun(cards, set);
        }

    }
    public class NCGZAI : CardsAI
    {
        /// <summary>
        /// Shared thresholds: a bomb from 4 cards, a normal dun from 7, and a joker dun from 4 of
        /// one kind or 5 in total. Every one-argument test and HasJokerBoombOrDun reads these
        /// values.
        /// </summary>
        public static readonly DunBoombSetting dunBoombSetting = new DunBoombSetting(4, 7, 4, 5);

        private static bool HasJokerBoombOrDun(TCardNo[] cards)
        {
            // True when the hand holds at least 4 jokers, the smaller of the bomb and single-kind
            // dun thresholds.
            return CountJoker(cards) >= Math.Min(dunBoombSetting.kBoombCount, dunBoombSetting.kSingleJokerDunCount);
        }

        /// <summary>
        /// Returns the key the basic and cancel advisors use to group cards; cards with equal keys
        /// are offered or released together.
        /// </summary>
        private static Converter<TCardNo, int> GetCardNoToGroupId(TCardNo[] cards)
        {
            // Only when the hand has enough jokers for a bomb or dun is ucR remapped to 14, so it
            // shares a group with any card whose point converts to 14. Otherwise each point is its
            // own group.
            if (HasJokerBoombOrDun(cards))
            {
                return delegate (TCardNo c)
                {
                    var value = CardsCommon.no2uno(c);
                    if (value == TUCardNo.ucR)
                    {
                        return 14;
                    }

                    return (int)value;
                };
            }

            return delegate (TCardNo c)
            {
                return (int)CardsCommon.no2uno(c);
            };
        }

        /// <summary>
        /// Keeps the cards of dataA whose points can be matched in dataB, using each entry of dataB
        /// once, and keeps dataA's order. For points [5,5,7] against [5,7,7], the first 5 and the 7
        /// are kept, and the second 5 is dropped because the only 5 is already used.
        /// </summary>
        protected static TCardNo[] UnsetIntersect(TCardNo[] dataA, TUCardNo[] dataB)
        {
            var keptCards = new List<TCardNo>(dataA);
            var availablePoints = new List<TUCardNo>(dataB);
            foreach (var cardNo in dataA)
            {
                var item = CardsCommon.no2uno(cardNo);
                if (availablePoints.Contains(item))
                {
                    availablePoints.Remove(item);
                    continue;
                }

                keptCards.Remove(cardNo);
            }

            return keptCards.ToArray();
        }

        /// <summary>
        /// Builds an advisor that pulls the selection toward a valid bundle. With nothing picked,
        /// it offers the whole hand or the only bundle. When a card is moved, it completes the
        /// longest bundle containing that card's point. Otherwise it defers to the basic advisor.
        /// </summary>
        public static Advisor GetTimidAdvisor(TCardNo[] hand, CardPointBundle[] valid)
        {
            var fbasic = GetBasicAdvisor(hand);
            var cardPointBundles = Array.FindAll(valid, delegate (CardPointBundle v)
            {
                return v.cards.Length == hand.Length;
            });

            // Fixed when the advisor is built: true if some valid bundle uses as many cards as the
            // hand holds.
            var allOut = cardPointBundles.Length != 0;
            return delegate (TCardNo[] pickedCards, TCardNo movedCard)
            {
                TCardNo[] suggested = null;
                if (IsEmpty(pickedCards))
                {
                    if (allOut)
                    {
                        suggested = hand;
                    }
                    else if (valid.Length == 1)
                    {
                        // With nothing picked and exactly one valid bundle, that bundle is
                        // suggested. Otherwise suggested stays null and the result is empty.
                        suggested = UnsetIntersect(hand, valid[0].cards);
                    }

                    if (suggested != null)
                    {
                        suggested = UnsetExcept(suggested, pickedCards);
                    }

                    return new AdvisorResult(suggested);
                }

                if (!IsEmpty(valid))
                {
                    TUCardNo[] longestBundle = null;
                    var point = CardsCommon.no2uno(movedCard);
                    var bundlesWithPoint = Array.FindAll(valid, delegate (CardPointBundle v)
                    {
                        return Array.FindIndex(v.cards, delegate (TUCardNo p)
                        {
                            return p == point;
                        }) >= 0;
                    });

                    if (bundlesWithPoint.Length != 0)
                    {
                        longestBundle = bundlesWithPoint[0].cards;
                        // Strict > keeps the earliest bundle among equally long ones.
                        for (var i = 1; i < bundlesWithPoint.Length; i++)
                        {
                            if (bundlesWithPoint[i].cards.Length > longestBundle.Length)
                            {
                                longestBundle = bundlesWithPoint[i].cards;
                            }
                        }
                    }

                    if (longestBundle != null)
                    {
                        // pickedInBundle holds the picks that fit the bundle's points, and
                        // pointsStillNeeded is the bundle after UnsetExcept with those points. The
                        // first list offers unpicked hand cards matching pointsStillNeeded; the
                        // second lists picks outside the bundle.
                        var pickedInBundle = UnsetIntersect(pickedCards, longestBundle);
                        var toUnset = Array.ConvertAll(pickedInBundle, CardsCommon.no2uno);
                        var pointsStillNeeded = UnsetExcept(longestBundle, toUnset);
                        return new AdvisorResult(UnsetIntersect(UnsetExcept(hand, pickedCards), pointsStillNeeded), UnsetExcept(pickedCards, pickedInBundle));
                    }
                }

                // Reached when valid is empty or no bundle contains the moved card's point.
                return fbasic(pickedCards, movedCard);
            };
        }

        /// <summary>
        /// Builds an advisor that steers toward the smallest valid bundle. valid must hold at least
        /// one bundle because valid[0] is read, and it is sorted in place, so the caller's array
        /// order changes.
        /// </summary>
        public static Advisor GetNegativeAdvisor(TCardNo[] hand, CardPointBundle[] valid)
        {
            // Built before the sort; the timid advisor captures the same array and so sees the
            // sorted order on later calls.
            var fAdvisor = GetTimidAdvisor(hand, valid);
            // Orders by card count, then by the integer value of the first point. For example, a
            // one-card bundle of point 3 sorts before a one-card bundle of point 9, and both sort
            // before any pair.
            Array.Sort(valid, delegate (CardPointBundle a, CardPointBundle b)
            {
                var order = a.cards.Length - b.cards.Length;
                if (order == 0 && a.cards.Length > 0)
                {
                    order = (int)a.cards[0] - (int)b.cards[0];
                }

                return order;
            });

            var smallestBundle = valid[0].cards;
            var minCards = UnsetIntersect(hand, smallestBundle);
            return delegate (TCardNo[] upCards, TCardNo movedCard)
            {
                if (IsEmpty(upCards))
                {
                    return new AdvisorResult(minCards);
                }

                // With no specific moved card, a pick that already equals a valid bundle gets no
                // suggestion. Any other pick is offered the smallest bundle's cards, with the
                // current picks listed second.
                if (movedCard == TCardNo.CardNo_None)
                {
                    var picked = new CardPointBundle(upCards);
                    if (Array.FindIndex(valid, delegate (CardPointBundle v)
                    {
                        return v == picked;
                    }) >= 0)
                    {
                        return AdvisorResult.Empty;
                    }

                    return new AdvisorResult(minCards, upCards);
                }

                return fAdvisor(upCards, movedCard);
            };
        }

        /// <summary>
        /// Groups by point: moving a card offers every hand card in its group, after UnsetExcept
        /// against the picks, and lists picks from other groups second. Without picks or without a
        /// moved card, nothing is suggested.
        /// </summary>
        public static Advisor GetBasicAdvisor(TCardNo[] hand)
        {
            var cardNoToGroupId = GetCardNoToGroupId(hand);
            return delegate (TCardNo[] cards, TCardNo movedCard)
            {
                if (IsEmpty(cards) || movedCard == TCardNo.CardNo_None)
                {
                    return AdvisorResult.Empty;
                }

                var groupId = cardNoToGroupId(movedCard);
                return new AdvisorResult(UnsetExcept(Array.FindAll(hand, delegate (TCardNo c)
                {
                    return cardNoToGroupId(c) == groupId;
                }), cards), Array.FindAll(cards, delegate (TCardNo c)
                {
                    return cardNoToGroupId(c) != groupId;
                }));
            };
        }

        /// <summary>
        /// Advisor for deselecting a card. If the hand holds at least kBoombCount (4) cards in the
        /// card's group, all picked cards of that group are listed second and nothing is offered.
        /// Smaller groups return Empty.
        /// </summary>
        public static Advisor GetAdvisorOfCancel(TCardNo[] hand)
        {
            var cardNoToGroupId = GetCardNoToGroupId(hand);
            return delegate (TCardNo[] cards, TCardNo card)
            {
                var groupId = cardNoToGroupId(card);
                var a = Array.FindAll(hand, delegate (TCardNo c)
                {
                    return cardNoToGroupId(c) == groupId;
                });
                if (a.Length < dunBoombSetting.kBoombCount)
                {
                    return AdvisorResult.Empty;
                }

                return new AdvisorResult(null, Array.FindAll(cards, delegate (TCardNo c)
                {
                    return cardNoToGroupId(c) == groupId;
                }));
            };
        }

        /// <summary>
        /// Accepts a pick only when its CardPointBundle compares == to one of the valid bundles;
        /// with an empty valid array, nothing is accepted.
        /// </summary>
        public static Func<TCardNo[], bool> GetValidator(CardPointBundle[] valid)
        {
            return delegate (TCardNo[] cards)
            {
                var cb = new CardPointBundle(cards);
                return Array.FindIndex(valid, delegate (CardPointBundle b)
                {
                    return b == cb;
                }) >= 0;
            };
        }

        /// 混合王为敦,王+王+无牌，王+王+王+无牌,王+王+王+王+无牌那间,王+王+王+王+王
        public static bool IsJokerDun(TCardNo[] cards)
        {
            return DunBoombSetting.IsJokerDun(cards, dunBoombSetting);
        }
        /// 相同点为敦
        public static bool IsNomalDun(TCardNo[] cards)
        {
            return DunBoombSetting.IsNomalDun(cards, dunBoombSetting);
        }
        public static bool IsDun(TCardNo[] cards)
        {
            return DunBoombSetting.IsDun(cards, dunBoombSetting);
        }
        /// 相同点为炸
        public static bool IsNomalBoomb(TCardNo[] cards)
        {
            return DunBoombSetting.IsNomalBoomb(cards, dunBoombSetting);
        }

        /// <summary>
        /// True for any dun, or for a 4 to 6 card bomb under the shared setting.
        /// </summary>
        public static bool IsBoomb(TCardNo[] cards)
        {
            ///混合王为敦
            return IsDun(cards) || IsNomalBoomb(cards);
        }

        /// <summary>
        /// 牌型识别
        /// </summary>
        public static CardsAlias Recognize(TCardNo[] cards)
        {
            ///单
            if (IsSingle(cards))
            {
                return CardsAlias.Single;
            }
            ///对
            if (IsPair(cards))
            {
                return CardsAlias.Pair;
            }
            ///三条
            if (IsSamePoint(cards, 3))
            {
                return CardsAlias.Triple;
            }
            ///敦
            if (IsDun(cards))
            {
                // Dun is tested before bomb, but IsNomalBoomb already rejects sets of 7 or more
                // and joker duns, so the two cases do not overlap.
                return CardsAlias.Dun;
            }
            ///炸
            if (IsNomalBoomb(cards))
            {
                return CardsAlias.Boomb;
            }
            // Sets that match none of the tests, such as four cards of mixed points, return Null.
            return CardsAlias.Null;
        }
    }
}
