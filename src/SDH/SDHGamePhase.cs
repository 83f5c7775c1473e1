/*
 * The phases of one game; each value also indexes the stage tips view's array of tips.
 */
namespace SDH
{
    /// <summary>
    /// 一局三打哈的阶段，按进行的先后排列（代码用 &gt;= 比较阶段）。
    /// </summary>
    public enum SDHGamePhase
    {
        /// <summary>
        /// Zero, the default of an unset phase field.
        /// </summary>
        NotStarted = 0,
        Queueing,
        Joined,
        Started,
        DealCards,
        AskingScore,
        AskScoreEnd,
        ChooseHostBegin,
        ChooseHostEnd,
        PickBaseCardsBegin,
        PickBaseCardsEnd,
        Playing,
        DigBaseCards,
        GameOver,
        ShowGameResult,
        ShowBalance,
    }
}
