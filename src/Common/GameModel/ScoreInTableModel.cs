using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// The score lying on the table.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class ScoreInTableModel
    {
        public int score;

        public ScoreInTableModel(int score)
        {
            this.score = score;
        }
    }
}
