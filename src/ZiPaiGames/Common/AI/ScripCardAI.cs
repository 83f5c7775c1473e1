/*
 * Splits a hand of card numbers into groups for a suggested arrangement. maxHuXi counts cards per
 * number in a 21-slot array, then removes groups from those counts in a fixed priority: numbers
 * held 3 or more times, big and then small 2-7-10 and 1-2-3 runs, other three-card runs and
 * pair-plus-twin groups, partial runs and pairs, two-card runs, and finally singles. Whether full
 * or partial runs go first depends on whether hx reaches minWinHuXi. Every helper mutates the
 * shared count array, so the call order shapes the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScripCardType;

namespace ZiPaiGames.Common.AI
{
    public class ScripCardAI
    {
        /// <summary>
        /// The b_ sets are the s_ sets plus 10, the same runs among the big cards 11-20.
        /// </summary>
        static int[] b_270 = new[] {12, 17, 20};
        static int[] b_123 = new[] {12, 11, 13};

        static int[] s_270 = new[] {2, 7, 10};
        static int[] s_123 = new[] {2, 1, 3};

        public static IEnumerable<TScripCardNo[]> maxHuXi(IEnumerable<TScripCardNo> cards, int minWinHuXi)
        {
            // Null or empty input returns an empty list.
            var result = new List<TScripCardNo[]>();
            if (null == cards || cards.Count() == 0)
            {
                return result;
            }

            int hx = 0;
            int[] countCards = getCardsWithCount(cards);
            //3个及以上相同的牌必有胡息，先取出
            for (int i = 0; i < countCards.Length; i++)
            {
                // Each number held 3 or 4 times is taken whole; hx gains 6 above 10 and 3
                // otherwise, so three 15s add 6.
                if (countCards[i] > 2)
                {
                    result.Add(Enumerable.Repeat((TScripCardNo) i, countCards[i]).ToArray());
                    countCards[i] = 0;
                    hx += i > 10 ? 6 : 3;
                }
            }

            // Each full big run found adds 6 to hx and each small run adds 3, counted from the
            // growth of result; two 12-17-20 runs and one 1-2-3 run add 12 and then 3.
            int bigHuxiCnt = result.Count;
            //大牌 能胡的顺子
            result.AddRange(find_cards(b_270, countCards));
            result.AddRange(find_cards(b_123, countCards));
            hx += (result.Count - bigHuxiCnt) * 6;

            var smallHuxiCnt = result.Count;
            //小牌 能胡的顺子
            result.AddRange(find_cards(s_270, countCards));
            result.AddRange(find_cards(s_123, countCards));
            hx += (result.Count - smallHuxiCnt) * 3;

            // When hx reaches minWinHuXi, full runs and pair-plus-twin groups are taken before
            // partial runs and pairs; otherwise partial runs and pairs come first.
            if (hx >= minWinHuXi)
            {
                // 0胡的顺子
                handle_zero_huxi_shunzi(result, countCards);
                // 非完整的顺子
                handle_unfinish_shunzi(result, countCards);
            }
            else
            {
                // 非完整的顺子
                handle_unfinish_shunzi(result, countCards);
                // 0胡的顺子
                handle_zero_huxi_shunzi(result, countCards);
            }


            // 处理所有两张相连的牌
            handle_shunzi_count(result, countCards, 2);

            // 最后处理单牌
            var iStartDaNo = 11; //大牌的起始牌

            // Every count is now 0 or 1, because counts above 2 were removed first and
            // handle_unfinish_shunzi removes all pairs, so one pass uses up the hand. A small card
            // i is grouped with i+10 if one remains: counts 4:1 and 14:1 give {4,14}.
            for (int i = 0; i < countCards.Length; i++)
            {
                if (countCards[i] == 0)
                {
                    continue;
                }

                countCards[i]--;
                if (i < iStartDaNo && countCards[i + 10] > 0)
                {
                    result.Add(new[] {(TScripCardNo) i, (TScripCardNo) (i + 10)});
                    countCards[i + 10]--;
                }
                else
                {
                    result.Add(new[] {(TScripCardNo) i});
                }
            }

            return result;
        }

        /// <summary>
        /// Takes runs of count consecutive numbers from starts 11 to 18, then 1 to 8, repeating at
        /// each start while cards last. With count 3, start 18 covers 18-20 and start 8 covers
        /// 8-10; with count 2 the last pairs are 18-19 and 8-9.
        /// </summary>
        static void handle_shunzi_count(List<TScripCardNo[]> result, int[] countCards, int count)
        {
            //大牌的起始牌
            int iStart = 11;
            int iEnd = 19;

            for (int i = iStart; i < iEnd; i++)
            {
                result.AddRange(find_cards(Enumerable.Range(i, count).ToArray(), countCards));
            }

            iStart = 1;
            iEnd = 9;
            for (int i = iStart; i < iEnd; i++)
            {
                result.AddRange(find_cards(Enumerable.Range(i, count).ToArray(), countCards));
            }
        }

        /// <summary>
        /// After full three-card runs, each number still held twice whose twin (plus or minus 10)
        /// is held once becomes i, i, twin, scanning from the highest number down: two 5s and one
        /// 15 give {5,5,15}.
        /// </summary>
        static void handle_zero_huxi_shunzi(List<TScripCardNo[]> result, int[] countCards)
        {
            handle_shunzi_count(result, countCards, 3);

            List<int> temp = new List<int>();
            for (int i = 0; i < countCards.Length; i++)
            {
                if (countCards[i] > 1)
                {
                    temp.Add(i);
                }
            }

            for (int j = temp.Count - 1; j > -1; j--)
            {
                int i = temp[j];
                int twin = i > 10 ? i - 10 : i + 10;
                if (countCards[twin] == 1)
                {
                    result.Add(new[] {(TScripCardNo) i, (TScripCardNo) i, (TScripCardNo) twin});
                    countCards[twin]--;
                    countCards[i] -= 2;
                    temp.RemoveAt(j);
                }
            }
        }

        /// <summary>
        /// For each of the four special sets, if at least two of its numbers are present, groups of
        /// just those numbers are taken: 12 and 13 without 11 give {12,13}. Every number still held
        /// twice then becomes a pair.
        /// </summary>
        static void handle_unfinish_shunzi(List<TScripCardNo[]> result, int[] countCards)
        {
            var s1 = b_123.Where(i => countCards[i] > 0).ToArray();
            if (s1.Count() > 1)
            {
                result.AddRange(find_cards(s1, countCards));
            }

            var s2 = b_270.Where(i => countCards[i] > 0).ToArray();
            if (s2.Count() > 1)
            {
                result.AddRange(find_cards(s2, countCards));
            }

            var s3 = s_123.Where(i => countCards[i] > 0).ToArray();
            if (s3.Count() > 1)
            {
                result.AddRange(find_cards(s3, countCards));
            }

            var s4 = s_270.Where(i => countCards[i] > 0).ToArray();
            if (s4.Count() > 1)
            {
                result.AddRange(find_cards(s4, countCards));
            }

            List<int> temp = new List<int>();
            for (int i = 0; i < countCards.Length; i++)
            {
                if (countCards[i] > 1)
                {
                    temp.Add(i);
                }
            }

            foreach (int i in temp)
            {
                result.Add(new[] {(TScripCardNo) i, (TScripCardNo) i});
                countCards[i] -= 2;
            }
        }

        /// <summary>
        /// While every listed number is available, removes one card of each and records a group:
        /// for {2,7,10} with counts 2:2, 7:2, 10:1, one group is taken and 2:1 and 7:1 remain.
        /// Mutates cards in place.
        /// </summary>
        static IEnumerable<TScripCardNo[]> find_cards(int[] find, int[] cards)
        {
            var result = new List<TScripCardNo[]>();
            while (find.All(i => cards[i] > 0))
            {
                find.ForEach(i => cards[i] -= 1);
                result.Add(find.Cast<TScripCardNo>().ToArray());
            }

            return result;
        }

        /// <summary>
        /// The index is the card number, so a number outside 0-20 throws IndexOutOfRangeException.
        /// </summary>
        static int[] getCardsWithCount(IEnumerable<TScripCardNo> cards)
        {
            var result = new int[21];
            foreach (TScripCardNo cardNo in cards)
            {
                result[(int) cardNo]++;
            }

            return result;
        }
    }
}
