namespace GameBase
{
    /// <summary>
    /// The gold-chest state (&lt;sg_Chest_Info&gt;): how much gold has been returned so far and
    /// the text that describes it.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TBindingReturnGoldInfo
    {
        public long currentReturnGold;
        public string message;

        public void Clear()
        {
            currentReturnGold = 0;
            message = string.Empty;
        }
    }
}
