/*
 * Checks a pick against the server's list of playable combinations, and builds the hint function.
 * Both paths turn cards into sorted points through AiCommon.cardNoToUCardNo and compare them as
 * multisets, so suits never matter. GetAdvisor filters and ranks the combinations once, when the
 * hint function is created. Each call of that function picks a target from the ranking, and Fill
 * then works out which picked cards to drop and which hand cards to add.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ChinesePokerAI
{
    /// <summary>
    /// 跑得快的出牌判断与提示。服务器给出本手可出的牌型（每组是一串 TPDKUCardNo 点数），
    /// 玩家选的牌的点数与其中一组完全相同才能出。
    /// </summary>
    public class AIDelegate : CardsAI
    {
        /// <summary>
        /// canPass 为 true 时，什么都不选（过）也算合法。
        /// </summary>
        public static Func<TCardNo[], bool> GetValidator(bool canPass, List<List<TPDKUCardNo>> combinations)
        {
            return delegate (TCardNo[] cards)
            {
                // An empty or null pick counts as a pass, so the result is canPass whatever the
                // combinations are.
                if (IsEmpty(cards))
                {
                    return canPass;
                }
                if (combinations == null)
                {
                    return false;
                }
                var points = ToSortedPoints(cards);
                // Each combination is sorted before comparing, so the server may list points in
                // any order. Picking 5♣ and 5♥ gives {5,5}, which matches [5,5] but not [5,5,5].
                return combinations.Exists(comb => comb != null && comb.OrderBy(p => p).SequenceEqual(points));
            };
        }

        /// <summary>
        /// 什么都没选时，提示最小的一手可出的牌；点了一张牌时，提示含有这张牌点数的最小一手，
        /// 尽量保留已选的牌。mustHitCards（如首出必带的黑桃3）总是放在提示里。
        /// 没有可出的牌型（只能过）时不提示。
        /// </summary>
        public static Advisor GetAdvisor(TCardNo[] hand, List<List<TPDKUCardNo>> combinations, TCardNo[] mustHitCards)
        {
            // options is built once here from the hand as it is now. Combinations are ordered by
            // size, then highest point, then lowest point, so [4], [3] and [3,3] rank as [3], [4],
            // [3,3].
            var handPoints = ToSortedPoints(hand);
            // 手里凑得出、且带上必出牌的牌型，从小到大
            var options = (combinations ?? new List<List<TPDKUCardNo>>())
                .Where(comb => comb != null && comb.Count > 0 && IsSubset(comb, handPoints) &&
                    IsSubset(ToSortedPoints(mustHitCards), comb))
                .Select(comb => comb.OrderBy(p => p).ToList())
                .OrderBy(comb => comb.Count)
                .ThenBy(comb => comb[comb.Count - 1])
                .ThenBy(comb => comb[0])
                .ToList();

            return delegate (TCardNo[] picked, TCardNo movedCard)
            {
                picked = picked ?? new TCardNo[0];
                List<TPDKUCardNo> target = null;
                if (movedCard == TCardNo.CardNo_None)
                {
                    // With no moved card, a hint is given only when nothing is picked. A partial
                    // pick with no moved card returns Empty.
                    if (IsEmpty(picked) && options.Count > 0)
                    {
                        target = options[0];
                    }
                }
                else
                {
                    var point = AiCommon.cardNoToUCardNo[(int)movedCard];
                    var pickedPoints = ToSortedPoints(picked);
                    var withMoved = options.Where(o => o.Contains(point)).ToList();
                    // Prefers the smallest combination that holds the moved card's point and also
                    // keeps every picked point. If none does, it takes the smallest one with that
                    // point, and Fill then drops the picked cards that don't fit.
                    target = withMoved.FirstOrDefault(o => IsSubset(pickedPoints, o)) ?? withMoved.FirstOrDefault();
                }
                if (target == null)
                {
                    return AdvisorResult.Empty;
                }
                return Fill(hand, picked, movedCard, mustHitCards, target);
            };
        }

        /// <summary>
        /// need starts as the target's points, and each picked card uses up one matching point. A
        /// picked card whose point is no longer needed goes to remove. Example: target [5,5,5] with
        /// 5♣ and 9♦ picked leaves need [5,5] and removes 9♦.
        /// </summary>
        private static AdvisorResult Fill(TCardNo[] hand, TCardNo[] picked, TCardNo movedCard, TCardNo[] mustHitCards, List<TPDKUCardNo> target)
        {
            var need = new List<TPDKUCardNo>(target);
            var remove = new List<TCardNo>();
            foreach (var c in picked)
            {
                if (!need.Remove(AiCommon.cardNoToUCardNo[(int)c]))
                {
                    remove.Add(c);
                }
            }
            // 先放必出的牌，再放点的那张，其余按手牌顺序
            var free = UnsetExcept(hand, picked).ToList();
            var order = new List<TCardNo>();
            // Must-hit cards, then the moved card, are put at the front of the order. When several
            // hand cards share a needed point, these are chosen first.
            foreach (var c in UnsetExcept(mustHitCards, picked))
            {
                if (free.Remove(c))
                {
                    order.Add(c);
                }
            }
            if (movedCard != TCardNo.CardNo_None && free.Remove(movedCard))
            {
                order.Add(movedCard);
            }
            order.AddRange(free);
            var add = new List<TCardNo>();
            foreach (var c in order)
            {
                // Each card whose point is still in need is added and uses up that point. In the
                // example above, the first two unpicked 5s in this order are added.
                if (need.Remove(AiCommon.cardNoToUCardNo[(int)c]))
                {
                    add.Add(c);
                }
            }
            return new AdvisorResult(add.ToArray(), remove.ToArray());
        }

        private static List<TPDKUCardNo> ToSortedPoints(TCardNo[] cards)
        {
            if (cards == null)
            {
                // A null array gives an empty list, so a null mustHitCards filters no combination
                // out.
                return new List<TPDKUCardNo>();
            }
            return cards.Select(c => AiCommon.cardNoToUCardNo[(int)c]).OrderBy(p => p).ToList();
        }

        // a 的每个点数在 b 里都有（按张数计）
        private static bool IsSubset(List<TPDKUCardNo> a, List<TPDKUCardNo> b)
        {
            // Duplicates count: [5,5] is a subset of [3,5,5] but not of [3,5]. An empty a is
            // always a subset.
            var rest = new List<TPDKUCardNo>(b);
            foreach (var p in a)
            {
                if (!rest.Remove(p))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
