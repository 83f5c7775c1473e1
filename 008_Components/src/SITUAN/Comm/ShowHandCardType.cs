namespace SITUAN.Comm
{
    /// <summary>
    /// The steps of showing the hand (liang-pai): asking a partner (request), the partner's answer (accept or deny).
    /// The audio manager plays a clip for each of these three.
    /// </summary>
    public enum ShowHandCardType
    {
        request = 1,
        accept = 2,
        deny = 4,
    }
}
