using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// The money each view seat won or lost: the views count the deltas up, fly coins from the
    /// losers to the winners and add the deltas to the balances.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class MoneyChangeModel
    {
        [Serializable]
        public struct Change
        {
            /// <summary>
            /// The view seat.
            /// </summary>
            public int index;
            public long delta;
        }

        public Change[] changes;
        public Action onStartFlyHeart;
        public Action onComplete;

        public MoneyChangeModel()
        {
        }

        public MoneyChangeModel(Change[] changes, Action onStartFlyHeart)
        {
            this.changes = changes;
            this.onStartFlyHeart = onStartFlyHeart;
        }
    }
}
