namespace SDH
{
    /// <summary>
    /// 一局的得分等级。Player 以下都是庄家赢（DealerWin3 最大），Player 以上是闲家赢
    /// （PlayerWin3 最大）；Invalid 在配置里表示只按等级匹配。Three 与 Player 同值：
    /// 从这一级起才按等级区分。
    /// </summary>
    public enum ScoreRank
    {
        Invalid = -1,
        DealerWin3 = 0,
        DealerWin2 = 1,
        DealerWin1 = 2,
        Player = 3,
        Three = Player,
        PlayerWin1 = 4,
        PlayerWin2 = 5,
        PlayerWin3 = 6,
    }
}
