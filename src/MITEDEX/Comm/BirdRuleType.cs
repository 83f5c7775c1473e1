namespace MITEDEX.Comm
{
    /// <summary>
    /// The bird (zha-niao) rule a room plays, as the server's BirdRule message gives it by number: six birds turned over
    /// (Fan6Niao), one bird turned over (Fan1Niao) or one bird drawn (Mo1Niao). The logo view picks its sprite by this number.
    /// </summary>
    public enum BirdRuleType
    {
        Fan6Niao = 0,
        Fan1Niao = 1,
        Mo1Niao = 2,
    }
}
