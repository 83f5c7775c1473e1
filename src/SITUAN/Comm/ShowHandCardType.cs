namespace SITUAN.Comm
{
    /// <summary>
    /// The steps of showing the hand (liang-pai): asking a partner (request), the partner's answer (accept or deny).
    /// The audio manager plays a clip for each of these three.
    /// The room's show-hand menu also has its own stages: waitingResp (the partner asked, this player
    /// answers accept or reject) and waitingChoose (this player chooses whether to show its own hand).
    /// reject is the refusal the player sends, the same value as deny.
    /// </summary>
    public enum ShowHandCardType
    {
        waitingChoose = 0,
        request = 1,
        accept = 2,
        waitingResp = 3,
        deny = 4,
        reject = deny,
    }
}
