/*
 * Shared card checks that the game-specific AI classes call as static helpers. Point comparisons
 * here go through CardsCommon.no2uno, so suits are ignored and the two jokers count as different
 * points.
 */
using System.Collections.Generic;

namespace ChinesePokerAI
{
    /// <summary>
    /// 各玩法出牌 AI 的公共判断：牌数、同点、大小王计数，以及两手牌的差集。
    /// </summary>
    public class CardsAI
    {
        public static bool IsEmpty<T>(T[] cards)
        {
            return cards == null || cards.Length == 0;
        }

        /// <summary>
        /// a 去掉 b 中的牌，b 中每张牌只抵消 a 中的一张：{5,5,6} 去掉 {5} 得 {5,6}。
        /// </summary>
        public static T[] UnsetExcept<T>(T[] a, T[] b)
        {
            if (a == null)
            {
                return new T[0];
            }
            // List.Remove takes out only the first match, so each card of b cancels one copy and
            // cards of b missing from a are ignored. A new array is returned either way.
            var list = new List<T>(a);
            if (b != null)
            {
                foreach (var c in b)
                {
                    list.Remove(c);
                }
            }
            return list.ToArray();
        }

        public static void CountJoker(TCardNo[] cards, out int smallJoker, out int largeJoker)
        {
            smallJoker = 0;
            largeJoker = 0;
            if (cards == null)
            {
                return;
            }
            foreach (var c in cards)
            {
                // The black joker counts as small and the red joker as large; every other card,
                // the back included, counts as neither.
                if (c == TCardNo.crBlackJoker)
                {
                    smallJoker++;
                }
                else if (c == TCardNo.crRedJoker)
                {
                    largeJoker++;
                }
            }
        }

        public static int CountJoker(TCardNo[] cards)
        {
            int sj, lj;
            CountJoker(cards, out sj, out lj);
            return sj + lj;
        }

        /// <summary>
        /// 至少一张，且所有牌点数相同（花色不论）。
        /// </summary>
        public static bool IsSamePoint(TCardNo[] cards)
        {
            if (IsEmpty(cards))
            {
                return false;
            }
            // Compares TUCardNo points, so 5♣ and 5♠ match, while a black and a red joker do not.
            var point = CardsCommon.no2uno(cards[0]);
            for (int i = 1; i < cards.Length; i++)
            {
                if (CardsCommon.no2uno(cards[i]) != point)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool IsSamePoint(TCardNo[] cards, int count)
        {
            return cards != null && cards.Length == count && IsSamePoint(cards);
        }

        public static bool IsSingle(TCardNo[] cards)
        {
            // Any one card passes, whatever its point.
            return cards != null && cards.Length == 1;
        }

        public static bool IsPair(TCardNo[] cards)
        {
            // Two cards of the same point in any suits. TCardsMacth.IsPair is stricter and wants
            // two equal card numbers.
            return IsSamePoint(cards, 2);
        }
    }
}
