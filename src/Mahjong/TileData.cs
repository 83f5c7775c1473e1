/*
 * Enums that describe mahjong tiles and play: tile status, category, seat wind, group type, eat
 * flags, draw kind and action voice type.
 */
using System;
using Logger = DebugWrapper.Logger;

namespace Mahjong
{
    public enum TileStatus
    {
        Concealed,
        Stand,
        Laid,
        Shown,
    }

    /// <summary>
    /// 序数牌所属的花色，字牌所属的序列
    /// </summary>
    public enum TileCategory
    {
        None = 0,
        // 序数牌(当0..255某个数值表示有类别的牌时，表示数值牌)
        Tong = 1,
        /// <summary>
        /// Suit bases are 9 apart (1, 10, 19), which leaves nine values per suit; East starts at 28
        /// = 19 + 9.
        /// </summary>
        Tiao = 10,
        Wan  = 19,
        // 字牌(当0..255某个数值表示类别的牌时，表示字牌)
        East      = 28, // 东西南北中发白
        South     = 29,
        West      = 30,
        North     = 31,
        Zhong     = 32,
        Fa        = 33,
        Bai       = 34,
        Spring    = 35, // 春夏秋冬梅兰竹菊花牌
        Summer    = 36,
        Autumn    = 37,
        Winter    = 38,
        Mei       = 39,
        Lan       = 40,
        Zhu       = 41,
        Ju        = 42,
        /// <summary>
        /// Zi has the same value as Tong (1), so the two cannot be told apart by value.
        /// </summary>
        Zi        = Tong,

        /// <summary>
        /// COUNT is 43, one past Ju (42).
        /// </summary>
        COUNT = 43,
    }

    /// <summary>
    /// 风位
    /// </summary>
    public enum WindDirection
    {
        /// <summary>
        /// OnWall is -1, outside the seat range 0 to 3.
        /// </summary>
        OnWall  = -1,
        South   = 0,
        /// <summary>
        /// SELF is an alias of South, so the local seat is value 0.
        /// </summary>
        SELF    = South,
        East    = 1,
        North   = 2,
        West    = 3,

        /// <summary>
        /// COUNT (4) bounds the real seats; WINHAND (5) lies beyond it.
        /// </summary>
        COUNT   = 4,
        WINHAND = 5,
    }

    /// <summary>
    /// 牌组类型
    /// </summary>
    public enum GroupType
    {
        Unknown    = 0,
        Peng       = 1,
        Eat        = 2,
        GangShown  = 3,
        GangHidden = 4,
        /// <summary>
        /// Gang and Hidden are aliases of GangShown (3) and GangHidden (4).
        /// </summary>
        Gang       = GangShown,
        Hidden     = GangHidden,
    }

    /// <summary>
    /// 吃牌的方式
    /// </summary>
    [Flags]
    public enum EatFlag : byte
    {
        None        = 0,
        /// <summary>
        /// Seven bits fit in the byte base type; e.g. Head|Tail = 5.
        /// </summary>
        Head        = 1 << 0,
        Middle      = 1 << 1,
        Tail        = 1 << 2,
        WindNoEast  = 1 << 3,
        WindNoSouth = 1 << 4,
        WindNoWest  = 1 << 5,
        WindNoNorth = 1 << 6,
    }

    /// <summary>
    /// 摸牌的方式
    /// </summary>
    public enum SeizeType
    {
        Normal,
        Gang,
        Bu,
        Haidi,
        Zimo,
        Zimohua,
        GangShangHua,
        GangShangPao,
        GangPao,
    }

    /// <summary>
    /// 操作语音的类型
    /// </summary>
    public enum MahjongActionVocalType
    {
        Eat,
        Peng,
        Gang,
        Bu,
        Hu,
        Zimo,
        Hupao,
    }
}
