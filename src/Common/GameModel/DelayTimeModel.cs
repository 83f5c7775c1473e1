using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// A pause in the table's view queue: the queue waits delayTime seconds, and onDelayEnd (may be
    /// null) runs when the pause is reached, so it comes after everything pushed before it.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class DelayTimeModel
    {
        public float delayTime;
        public Action onDelayEnd;

        public DelayTimeModel(float delayTime, Action onDelayEnd = null)
        {
            this.delayTime = delayTime;
            this.onDelayEnd = onDelayEnd;
        }
    }
}
