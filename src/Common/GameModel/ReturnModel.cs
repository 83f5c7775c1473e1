using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// The return button: what it does and whether it can be pressed.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class ReturnModel
    {
        public Action onReturn;
        public bool canReturn;

        public ReturnModel(Action onReturn, bool canReturn)
        {
            this.onReturn = onReturn;
            this.canReturn = canReturn;
        }
    }
}
