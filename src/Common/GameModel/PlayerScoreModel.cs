using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// The score shown at one view seat.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class PlayerScoreModel
    {
        public int index;
        public int score;

        public PlayerScoreModel(int index, int score)
        {
            this.index = index;
            this.score = score;
        }
    }
}
