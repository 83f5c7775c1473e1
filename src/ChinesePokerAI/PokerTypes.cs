/*
 * Card numbering for the poker AI. TCardNo gives every physical card a number and TCardColor names
 * the suits. TCardCombination holds hand kinds as bit flags. The two rank enums number cards from
 * 3 (1) up to 2 (13) and then the jokers, unlike TCardNo, which puts A at 1. The Advisor delegate
 * takes TCardNo values.
 */
namespace ChinesePokerAI
{
    /// <summary>
    /// Receives the cards picked so far and one moved card, and returns an AdvisorResult.
    /// </summary>
    public delegate AdvisorResult Advisor(TCardNo[] pickedCards, TCardNo movedCard);

    public enum TCardColor
    {
        ccBack = 0,
        ccDiamond = 1,
        ccClub = 2,
        ccHeart = 3,
        ccSpade = 4,
        ccBlackJoker = 5,
        ccRedJoker = 6,
        /// <summary>
        /// ccSize is 7, one past the last real value ccRedJoker (6), so it can size an array
        /// indexed by colour.
        /// </summary>
        ccSize = 7,
        // 无主花色（只有王和常主）时的主花色
        ccJoker = ccBlackJoker,
    }

    /// <summary>
    /// Every real member is a distinct power of two, so kinds combine with | and are tested with
    /// &amp;; for example, cbPair | cbTriple is 6. There is no Flags attribute, so a combined value
    /// prints as a plain number. cbAll is -1 with all bits set, so it contains every kind.
    /// </summary>
    public enum TCardCombination
    {
        cbUnknown = 0,
        cbSingle = 1,
        cbPair = 2,
        cbTriple = 4,
        cbBomb = 8,
        cbRocket = 16,
        cbStraight = 32,
        cbChopsticks = 64,
        cbTriples = 128,
        cbTripleOfSingle = 256,
        cbTripleOfPair = 512,
        cbFourOfTowSingle = 1024,
        cbFourOfTowPair = 2048,
        cbTriplesOfSingle = 4096,
        cbTriplesOfPair = 8192,
        cbFourOfThree = 16384,
        cbTriplesOfWing = 32768,
        cbAll = -1,
        /// <summary>
        /// cbSize counts the sixteen flag members and shares its value with cbRocket.
        /// </summary>
        cbSize = 16,
    }

    /// <summary>
    /// Cards run in suit blocks of 13 in the order Club, Diamond, Heart, Spade, with A as 1 and K
    /// as 13 inside a block. The number is block*13 + rank, so crHeart_5 is 2*13 + 5 = 31. This
    /// suit order differs from TCardColor, where Diamond is 1 and Club is 2.
    /// </summary>
    public enum TCardNo
    {
        crBack = 0,
        crClub_A = 1,
        crClub_2 = 2,
        crClub_3 = 3,
        crClub_4 = 4,
        crClub_5 = 5,
        crClub_6 = 6,
        crClub_7 = 7,
        crClub_8 = 8,
        crClub_9 = 9,
        crClub_T = 10,
        crClub_J = 11,
        crClub_Q = 12,
        crClub_K = 13,
        crDiamond_A = 14,
        crDiamond_2 = 15,
        crDiamond_3 = 16,
        crDiamond_4 = 17,
        crDiamond_5 = 18,
        crDiamond_6 = 19,
        crDiamond_7 = 20,
        crDiamond_8 = 21,
        crDiamond_9 = 22,
        crDiamond_T = 23,
        crDiamond_J = 24,
        crDiamond_Q = 25,
        crDiamond_K = 26,
        crHeart_A = 27,
        crHeart_2 = 28,
        crHeart_3 = 29,
        crHeart_4 = 30,
        crHeart_5 = 31,
        crHeart_6 = 32,
        crHeart_7 = 33,
        crHeart_8 = 34,
        crHeart_9 = 35,
        crHeart_T = 36,
        crHeart_J = 37,
        crHeart_Q = 38,
        crHeart_K = 39,
        crSpade_A = 40,
        crSpade_2 = 41,
        crSpade_3 = 42,
        crSpade_4 = 43,
        crSpade_5 = 44,
        crSpade_6 = 45,
        crSpade_7 = 46,
        crSpade_8 = 47,
        crSpade_9 = 48,
        crSpade_T = 49,
        crSpade_J = 50,
        crSpade_Q = 51,
        crSpade_K = 52,
        crBlackJoker = 53,
        crRedJoker = 54,
        // 0 也表示“没有牌”（没有移动的牌、无效的选择、空牌面）
        CardNo_None = crBack,
        crNone = crBack,
        crInvalid = crBack,
        Joker1 = crBlackJoker,
        Joker2 = crRedJoker,
    }

    public enum TPDKUCardNo
    {
        ucError = 0,
        uc3 = 1,
        uc4 = 2,
        uc5 = 3,
        uc6 = 4,
        uc7 = 5,
        uc8 = 6,
        uc9 = 7,
        ucT = 8,
        ucJ = 9,
        ucQ = 10,
        ucK = 11,
        ucA = 12,
        uc2 = 13,
        ucY = 14,
        ucZ = 15,
        ucSingle = 16,
        ucButt = 17,
        ucButt3 = 18,
        ucButt4 = 19,
        ucSeriate = 20,
        ucSize = 21,
    }

    /// <summary>
    /// Ranks climb in value order from uc3 (1) to uc2 (13), then ucB 14 and ucR 15; ucSize 16 is
    /// one past the last.
    /// </summary>
    public enum TUCardNo
    {
        ucError = 0,
        uc3 = 1,
        uc4 = 2,
        uc5 = 3,
        uc6 = 4,
        uc7 = 5,
        uc8 = 6,
        uc9 = 7,
        ucT = 8,
        ucJ = 9,
        ucQ = 10,
        ucK = 11,
        ucA = 12,
        uc2 = 13,
        ucB = 14,
        ucR = 15,
        ucSize = 16,
    }
}
