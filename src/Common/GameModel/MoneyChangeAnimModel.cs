using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// The heart flying into the local player's money; the first change is added to the shown money
    /// at the end. No changes hides the animation.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class MoneyChangeAnimModel
    {
        public MoneyChangeModel.Change[] changes;
        public Action onStartFlyHeart;
        public Action onComplete;
    }
}
