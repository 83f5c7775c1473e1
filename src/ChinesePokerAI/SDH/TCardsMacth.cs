/*
 * Validates picks and builds hints for a two-deck game described by HostInfo. Every check first
 * groups cards by host.GetHostTypeOfCard, and tractors also need OrderOf, which gives each card
 * one rank inside its group. The leader and follower validators are closures built from the
 * server's requirements. The follower validator counts the cards of the led type still held when
 * it is built. GetAdvisor only ever adds cards and never removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HostInfo = global::SDH.HostInfo;

namespace ChinesePokerAI.SDH
{
    /// <summary>
    /// 三打哈（两副牌）出牌的牌型判断：对子是两张一模一样的牌，拖拉机是同一门（同花色副牌或主牌）
    /// 里点数相连的两个以上对子。主牌从小到大：主花色的 3..A，副 2、主 2、副 7、主 7、小王、大王
    /// （常主按 HostInfo.hostPoints 的顺序，从后往前由小到大）。
    /// </summary>
    public class TCardsMacth
    {
        // 副牌里 2 和 7 是常主，不在副牌的点数序列里
        static readonly TUCardNo[] csSuitOrder = {
            TUCardNo.uc3, TUCardNo.uc4, TUCardNo.uc5, TUCardNo.uc6, TUCardNo.uc8, TUCardNo.uc9,
            TUCardNo.ucT, TUCardNo.ucJ, TUCardNo.ucQ, TUCardNo.ucK, TUCardNo.ucA,
        };

        /// <summary>
        /// Two decks hold two copies of each card number, so a pair is two equal TCardNo values: 5♠
        /// with 5♠, not 5♠ with 5♥.
        /// </summary>
        public static bool IsPair(TCardNo[] cards)
        {
            return cards != null && cards.Length == 2 && cards[0] == cards[1];
        }

        public static bool IsAllHost(TCardNo[] cards, HostInfo host)
        {
            // host.IsHost decides each card; a null or empty pick is never all trumps.
            return cards != null && cards.Length > 0 && cards.All(c => host.IsHost(c));
        }

        public static bool isTractor(TCardNo[] cards, HostInfo host)
        {
            // A tractor needs at least two pairs, so four or more cards, an even count and a
            // single type.
            if (cards == null || cards.Length < 4 || cards.Length % 2 != 0 || !IsSameType(cards, host))
            {
                return false;
            }
            // Sorting by OrderOf and then by card number puts the two copies of each card side by
            // side, so each step of two looks at one pair.
            var sorted = cards.OrderBy(c => OrderOf(c, host)).ThenBy(c => c).ToArray();
            for (int i = 0; i < sorted.Length; i += 2)
            {
                if (sorted[i] != sorted[i + 1])
                {
                    return false;
                }
                // Each pair must be exactly one rank above the previous one. Side-suit 6 (rank 3)
                // and 8 (rank 4) are adjacent because csSuitOrder skips 7, so two 6♠ and two 8♠
                // make a tractor.
                if (i > 0 && OrderOf(sorted[i], host) != OrderOf(sorted[i - 2], host) + 1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 首出：同一门的牌就可以出（单张、对子、拖拉机或甩牌）；甩不甩得成由服务器判定。
        /// </summary>
        public static Func<TCardNo[], bool> GetLeaderValidator(HostInfo host)
        {
            // The null and length checks come first because IsSameType reads cards[0].
            return cards => cards != null && cards.Length > 0 && IsSameType(cards, host);
        }

        /// <summary>
        /// 跟牌：张数与首出相同；有首出那门的牌就要尽量跟那门；服务器指定的牌必须在内；
        /// 服务器给出可跟的对子时，至少要出其中一对。
        /// </summary>
        public static Func<TCardNo[], bool> GetFollowerValidator(HostInfo host, TCardNo[] remainCards,
            TCardHostType requiredType, int requiredCount, TCardNo[] requiredCards, TCardNo[][] legalPairs)
        {
            // have is counted once, when the validator is built, and mustFollow caps it at the
            // trick size. Example: four cards led, two of the led type held, so every pick must
            // include at least two of that type.
            int have = remainCards == null ? 0 : remainCards.Count(c => host.GetHostTypeOfCard(c) == requiredType);
            int mustFollow = Math.Min(have, requiredCount);
            return delegate (TCardNo[] cards)
            {
                if (cards == null || cards.Length != requiredCount)
                {
                    return false;
                }
                if (cards.Count(c => host.GetHostTypeOfCard(c) == requiredType) < mustFollow)
                {
                    return false;
                }
                if (!Contains(cards, requiredCards))
                {
                    return false;
                }
                // When the server lists pairs, at least one whole pair must be in the pick; a null
                // or empty list skips this rule.
                return legalPairs == null || legalPairs.Length == 0 || legalPairs.Any(p => Contains(cards, p));
            };
        }

        /// <summary>
        /// 提示：补上服务器指定必须出的牌；点到某个可跟对子里的牌时，把这一对补齐。
        /// </summary>
        public static Advisor GetAdvisor(TCardNo[] requiredCards, TCardNo[][] legalPairs)
        {
            return delegate (TCardNo[] picked, TCardNo movedCard)
            {
                // Required cards that are not yet picked are always suggested, with each picked
                // copy removed once.
                var add = CardsAI.UnsetExcept(requiredCards, picked).ToList();
                if (movedCard != TCardNo.CardNo_None && legalPairs != null)
                {
                    // Array.Find takes the first listed pair that holds the moved card.
                    var pair = Array.Find(legalPairs, p => p != null && Array.IndexOf(p, movedCard) >= 0);
                    if (pair != null)
                    {
                        // The pair's cards are added unless already picked or already in add.
                        // Example: required {K♠}, pair {9♥,9♥}, picked {9♥}, moved 9♥: add starts
                        // as {K♠} and becomes {K♠,9♥}.
                        foreach (var c in CardsAI.UnsetExcept(CardsAI.UnsetExcept(pair, picked), add.ToArray()))
                        {
                            add.Add(c);
                        }
                    }
                }
                return add.Count == 0 ? AdvisorResult.Empty : new AdvisorResult(add.ToArray());
            };
        }

        static bool IsSameType(TCardNo[] cards, HostInfo host)
        {
            // Callers pass a non-empty array; the first card's type is the one every card must
            // share.
            var type = host.GetHostTypeOfCard(cards[0]);
            return cards.All(c => host.GetHostTypeOfCard(c) == type);
        }

        // cards 按张数包含 part
        static bool Contains(TCardNo[] cards, TCardNo[] part)
        {
            // UnsetExcept removes one copy per card of part, so the length drops by part.Length
            // only if every card was found. Example: cards {5,5,6} with part {5,5} leave {6}, so
            // the result is true; part {5,7} leaves {5,6}, so it is false. A null part always
            // passes.
            return part == null || CardsAI.UnsetExcept(cards, part).Length == cards.Length - part.Length;
        }

        // 同一门里的大小顺序，相连的牌相差 1
        static int OrderOf(TCardNo card, HostInfo host)
        {
            var point = CardsCommon.no2uno(card);
            var color = CardsCommon.no2color(card);
            var hostPoints = host.hostPoints ?? new TUCardNo[0];
            if (Array.IndexOf(hostPoints, point) < 0)
            {
                // Points outside hostPoints rank by csSuitOrder, from 3 as 0 up to A as 10, for
                // side suits and the trump suit alike. A null hostPoints sends every card here.
                return Array.IndexOf(csSuitOrder, point);
            }
            // When hostColor is outside ccDiamond..ccSpade, a trump point gets one rank for all
            // suits. Otherwise the cards of that point in other suits rank one below its
            // trump-suit cards.
            bool hasHostSuit = host.hostColor >= TCardColor.ccDiamond && host.hostColor <= TCardColor.ccSpade;
            int value = csSuitOrder.Length;
            // Ranks start at 11, just above A, and grow while hostPoints is walked from its end.
            // With hostPoints {ucR, ucB, uc7, uc2} and a trump suit: side 2 is 11, trump 2 is 12,
            // side 7 is 13, trump 7 is 14, ucB is 15 and ucR is 16. Without a trump suit they are
            // 11 to 14.
            for (int k = hostPoints.Length - 1; k >= 0; k--)
            {
                var p = hostPoints[k];
                if (p == TUCardNo.ucB || p == TUCardNo.ucR)
                {
                    // Jokers have no suit, so each takes a single rank.
                    if (point == p) return value;
                    value++;
                    continue;
                }
                if (point == p && color != host.hostColor) return value;
                value++;
                if (hasHostSuit)
                {
                    if (point == p) return value;
                    value++;
                }
            }
            return value;
        }
    }
}
