namespace GameBase
{
    /// <summary>
    /// The countdowns of every seat that has one (&lt;sg_CountDown&gt;).
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdateAllPlayerCountdownMsg
    {
        public TUpdatePlayerCountdownMsg[] Countdowns;
    }
}
