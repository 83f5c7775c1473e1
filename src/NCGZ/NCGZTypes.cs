/*
 * Card-game enums: card count kinds, combination aliases, room colour themes and finishing place.
 */
namespace NCGZ
{
    /// <summary>
    /// 牌的张数类型
    /// </summary>
    public enum CardType
    {
        Single = 0,
        Double = 1,
        Triple = 2,
        /// <summary>
        /// Boom is 4, not 3, unlike the consecutive values above it.
        /// </summary>
        Boom   = 4,
    }

    /// <summary>
    /// 牌型别名
    /// </summary>
    public enum CardsAlias
    {
        Null,
        Single,
        Pair,
        Triple,
        Boomb,
        Dun,
    }

    /// <summary>
    /// 房间配色
    /// </summary>
    public enum RoomColor
    {
        Classical,
        Mysterious,
        Comfort,
        Quiet,
    }

    /// <summary>
    /// 名次
    /// </summary>
    public enum WinGrade
    {
        /// <summary>
        /// Invalid is int.MinValue so it cannot clash with places 0 to 4; an unset WinGrade still
        /// reads as First (0).
        /// </summary>
        Invalid = int.MinValue,
        First   = 0,
        Second  = 1,
        Third   = 2,
        Fourth  = 3,
        Last    = 4,
    }
}
