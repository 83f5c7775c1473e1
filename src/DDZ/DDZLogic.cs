using System;
using JetBrains.Annotations;

namespace DDZ
{
    /// <summary>
    /// 斗地主游戏阶段
    /// </summary>
    public enum DDZGamePhase
    {
        /// <summary>
        /// 游戏尚未开始，退出房间后也是这个阶段
        /// </summary>
        NotStarted,
        /// <summary>
        /// 根据选择的比赛场匹配玩家
        /// </summary>
        Queueing,
        /// <summary>
        /// 玩家已加入房间，等待发牌
        /// </summary>
        Joined,
        /// <summary>
        /// 游戏开始
        /// </summary>
        Started,

        /// <summary>
        /// 发牌动画
        /// </summary>
        DealCards,

        /// <summary>
        /// 叫分阶段
        /// </summary>
        AskingScore,
        /// <summary>
        /// 叫分结束
        /// </summary>
        AskScoreEnd,
        /// <summary>
        /// 出牌阶段
        /// </summary>
        Playing,
        /// <summary>
        /// 游戏结束
        /// </summary>
        GameOver,
        /// <summary>
        /// 结算阶段
        /// </summary>
        ShowBalance,
    }

    /// <summary>
    /// 道、跟、反类型
    /// </summary>
    public enum DaoFanType
    {
        /// <summary>
        /// 未上加倍
        /// </summary>
        Disabled,

        /// <summary>
        /// 道
        /// </summary>
        Dao,

        /// <summary>
        /// 跟
        /// </summary>
        Gen,

        /// <summary>
        /// 反
        /// </summary>
        Fan,
    }

    /// <summary>
    /// 出牌类型
    /// </summary>
    public enum OutComboType
    {
        /// <summary>
        /// Invalid is -1 so that zero and the positive values can stay as the combination indices.
        /// </summary>
        Invalid            = -1,
        /// <summary>
        /// The numeric values are given explicitly because other code may store or compare them as
        /// integers; renumbering would change their meaning.
        /// </summary>
        Single             = 0,
        Pair               = 1,
        Triple             = 2,
        Bomb               = 3,
        /// <summary>
        /// Rocket sits next to Bomb among the combination kinds; its value is fixed at 4.
        /// </summary>
        Rocket             = 4,
        Straight           = 5,
        PairStraight       = 6,
        TripleStraight     = 7,
        TripleWithSingle   = 8,
        TripleWithPair     = 9,
        FourWithTwo        = 10,
        FourWithTwoPairs   = 11,
        TriplesWithWings   = 12,
        TriplesWithPairs   = 13,
    }
}
