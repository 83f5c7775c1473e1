/*
 * Card bundle that keeps only point values, sorted ascending so that Equals in the generic base
 * compares bundles regardless of the order the cards were given in.
 */
using System;
using ChinesePokerAI;

namespace SDH
{
    // 牌只关注点数
    public class CardPointBundle : CardsBundleGeneric<TUCardNo>
    {
        public CardPointBundle(params TUCardNo[] cards) : base()
        {
            this.cards = GameBase.SysImport.ArrayCopy(cards);
            Array.Sort(this.cards);
        }

        public CardPointBundle(params TCardNo[] cards) : base()
        {
            // Each full card number indexes the lookup table by its integer value, and the
            // resulting point values are then sorted.
            this.cards = Array.ConvertAll(cards, c => { return CardsCommon.cardNoToUCardNo[(int)c]; });
            Array.Sort(this.cards);
        }

        public override string ToString()
        {
            return string.Join(" ", Array.ConvertAll(cards, (x) => x.ToString()));
        }
    }
}
