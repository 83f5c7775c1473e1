namespace Components.User
{
    public enum UserActivityType
    {
        /// <summary>
        /// Kind of event carried in LatestActivity.
        /// </summary>
        EnterServer, LeaveServer, BigWin
    }
}
