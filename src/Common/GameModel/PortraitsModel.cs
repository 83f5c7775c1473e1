using System;
using Components.Avatar;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// Shows the big portraits of the seats in acts, or (isShow false) hides them all. A model
    /// replayed from the game history shows nothing.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class PortraitsModel
    {
        public class Act
        {
            public TSeatType seat;
            public AvatarAnimMix animMix;
            /// <summary>
            /// Null plays the view's default time.
            /// </summary>
            public float? playTime;
            /// <summary>
            /// Called when the portrait has come in.
            /// </summary>
            public Action onPlay;
        }

        public bool isShow;
        public bool isHistory;
        public Act[] acts;

        public PortraitsModel(bool isShow, params Act[] acts)
        {
            this.isShow = isShow;
            this.acts = acts;
        }
    }
}
