/*
 * Builds a new list holding every card number from crClub_A to crRedJoker in ascending order, by
 * casting each integer in that range.
 */
using System.Collections.Generic;

namespace ChinesePokerAI
{
    /// <summary>
    /// 整副牌：牌号 1 到 54（四种花色的 A 到 K，再加大小王）。
    /// </summary>
    public static class AiUnits
    {
        public static List<TCardNo> getAllCards()
        {
            var cards = new List<TCardNo>();
            for (int no = (int)TCardNo.crClub_A; no <= (int)TCardNo.crRedJoker; no++)
            {
                cards.Add((TCardNo)no);
            }
            return cards;
        }
    }
}
