namespace Components.User
{
    /// <summary>
    /// Kinds of user activity. Values run from 0 in declaration order.
    /// </summary>
    public enum UserActivityType
    {
        EnterServer, LeaveServer, BigWin,
        Entering, Leaving, Winning, Playing, Online, InGame, Add, Join,
        GAME_ROOM_WEREWOLF, GAME_ROOM_WEREWOLF_BABY,
        SurviveSuccess, SaRechargeSuccess, NSaRechargeSuccess
    }
}
