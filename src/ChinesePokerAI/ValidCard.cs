/*
 * One play the server permits; Valid checks a pick against it, reading points through
 * AIUtils.no2stuno.
 */
using System;

namespace ChinesePokerAI
{
    /// <summary>
    /// 服务器给出的一种合法出牌：Count 张点数为 Card 的牌。Card 为 ucAnySame 时任意点数的
    /// Count 张同点牌都行，ucAnyMore 时任意点数的至少 Count 张同点牌，ucYYYZ 是三小王一大王。
    /// </summary>
    [Serializable]
    public struct ValidCard
    {
        public TSITUANUCardNo Card;
        public int Count;

        public ValidCard(TSITUANUCardNo card, int count)
        {
            Card = card;
            Count = count;
        }

        public bool Valid(TCardNo[] cards)
        {
            if (cards == null || cards.Length == 0)
            {
                return false;
            }
            if (Card == TSITUANUCardNo.ucYYYZ)
            {
                int sj, lj;
                CardsAI.CountJoker(cards, out sj, out lj);
                // Only an exact four-card pick of three black jokers and one red joker passes.
                return cards.Length == 4 && sj == 3 && lj == 1;
            }
            var point = AIUtils.no2stuno(cards[0]);
            // Every other class needs all cards to share one point.
            if (Array.Exists(cards, c => AIUtils.no2stuno(c) != point))
            {
                return false;
            }
            switch (Card)
            {
                case TSITUANUCardNo.ucAnyMore:
                    // With Count 4, ucAnyMore accepts four or five Ks, while ucAnySame accepts
                    // exactly four.
                    return cards.Length >= Count;
                case TSITUANUCardNo.ucAnySame:
                    return cards.Length == Count;
                default:
                    // A named point, say uc5 with Count 3, needs exactly three 5s.
                    return point == Card && cards.Length == Count;
            }
        }
    }
}
