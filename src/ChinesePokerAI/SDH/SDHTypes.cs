/*
 * Enums for SDH: a smaller combination set and a rank numbering that match the ChinesePokerAI ones
 * but lack their later members.
 */
namespace ChinesePokerAI.SDH
{
    /// <summary>
    /// Fourteen power-of-two kinds up to cbTriplesOfPair; cbSize 14 is their count.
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
        cbAll = -1,
        cbSize = 14,
    }

    /// <summary>
    /// Suit values 1 to 4 equal TCardColor's (chtDiamond 1 through chtSpade 4), with chtHost taking
    /// 0.
    /// </summary>
    public enum TCardHostType
    {
        chtHost = 0,
        chtDiamond = 1,
        chtClub = 2,
        chtHeart = 3,
        chtSpade = 4,
    }

    public enum TSDHUCardNo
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
        ucSize = 20,
    }
}
