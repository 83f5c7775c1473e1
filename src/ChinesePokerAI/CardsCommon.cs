/*
 * Two parallel lookup tables, both indexed by (int)TCardNo, give each card number its point and
 * its suit. no2uno and no2color are direct lookups into them.
 */
namespace ChinesePokerAI
{
    /// <summary>
    /// 牌编号（TCardNo）到点数（TUCardNo）和花色（TCardColor）的换算表。
    /// TCardNo 每 13 张一种花色，依次为梅花、方块、红桃、黑桃，每种花色从 A 到 K；
    /// 53、54 是小王、大王，0 是牌背。
    /// </summary>
    public class CardsCommon
    {
        /// <summary>
        /// Positions 1 to 13, 14 to 26, 27 to 39 and 40 to 52 each run A to K, so card 27 is the
        /// heart ace and card 40 the spade ace. 53 and 54 map to ucB and ucR, and 0, the back, maps
        /// to ucError.
        /// </summary>
        public static readonly TUCardNo[] cardNoToUCardNo = {
            TUCardNo.ucError, //牌背
            TUCardNo.ucA,TUCardNo.uc2,TUCardNo.uc3,TUCardNo.uc4,TUCardNo.uc5,TUCardNo.uc6,TUCardNo.uc7,TUCardNo.uc8,TUCardNo.uc9,TUCardNo.ucT,TUCardNo.ucJ,TUCardNo.ucQ,TUCardNo.ucK,
            TUCardNo.ucA,TUCardNo.uc2,TUCardNo.uc3,TUCardNo.uc4,TUCardNo.uc5,TUCardNo.uc6,TUCardNo.uc7,TUCardNo.uc8,TUCardNo.uc9,TUCardNo.ucT,TUCardNo.ucJ,TUCardNo.ucQ,TUCardNo.ucK,
            TUCardNo.ucA,TUCardNo.uc2,TUCardNo.uc3,TUCardNo.uc4,TUCardNo.uc5,TUCardNo.uc6,TUCardNo.uc7,TUCardNo.uc8,TUCardNo.uc9,TUCardNo.ucT,TUCardNo.ucJ,TUCardNo.ucQ,TUCardNo.ucK,
            TUCardNo.ucA,TUCardNo.uc2,TUCardNo.uc3,TUCardNo.uc4,TUCardNo.uc5,TUCardNo.uc6,TUCardNo.uc7,TUCardNo.uc8,TUCardNo.uc9,TUCardNo.ucT,TUCardNo.ucJ,TUCardNo.ucQ,TUCardNo.ucK,
            TUCardNo.ucB,TUCardNo.ucR,
        };

        /// <summary>
        /// Stays aligned with cardNoToUCardNo, index by index, so card 14 is ucA there and
        /// ccDiamond here.
        /// </summary>
        public static readonly TCardColor[] cardNoToCardColor = {
            TCardColor.ccBack, //牌背
            TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,TCardColor.ccClub,
            TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,TCardColor.ccDiamond,
            TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,TCardColor.ccHeart,
            TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,TCardColor.ccSpade,
            TCardColor.ccBlackJoker,TCardColor.ccRedJoker,
        };

        public static TUCardNo no2uno(TCardNo no)
        {
            // An index below 0 or above 54 makes the array lookup throw IndexOutOfRangeException.
            // The back (0) gives ucError instead of failing.
            return cardNoToUCardNo[(int)no];
        }

        public static TCardColor no2color(TCardNo no)
        {
            return cardNoToCardColor[(int)no];
        }
    }
}
