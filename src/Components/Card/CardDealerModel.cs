using GameBase;

namespace Components.Card
{
    /// <summary>
    /// Tells the view that a deal of cardCount cards starts.
    /// </summary>
    [EventQueueMessage(Channel = "game")]
    public struct CardDealerModel
    {
        public int cardCount;
        public bool isHistory;

        public CardDealerModel(int cardCount, bool isHistory)
        {
            this.cardCount = cardCount;
            this.isHistory = isHistory;
        }
    }
}
