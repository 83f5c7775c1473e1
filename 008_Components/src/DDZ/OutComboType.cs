namespace DDZ
{
    /// <summary>
    /// 斗地主服务器出牌消息里的牌型编号（sg_Da_Pai 的第 5 项）。
    /// </summary>
    public enum OutComboType
    {
        Invalid = 0,
        Single = 1,            // 单张
        Pair = 2,              // 对子
        Triple = 3,            // 三条
        Straight = 4,          // 单顺子
        PairStraight = 5,      // 双顺
        TripleStraight = 6,    // 三顺
        TriplesWithWings = 7,  // 飞机带翅膀
        TriplesWithPairs = 8,  // 飞机带对子
        Bomb = 9,              // 炸弹
        Rocket = 10,           // 火箭
    }
}
