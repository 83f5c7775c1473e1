using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// The start button: shown or not, what it does, whether the start sounds play, and how long
    /// to wait before showing it.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class StartModel
    {
        public bool canStart;
        public Action onStart;
        public bool useStartAudio;
        public float delayShow;

        public StartModel(bool canStart, Action onStart, bool useStartAudio = false, float delayShow = 0)
        {
            this.canStart = canStart;
            this.onStart = onStart;
            this.useStartAudio = useStartAudio;
            this.delayShow = delayShow;
        }
    }
}
