using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// The scores of the last game on the scoreboard, or (isReset) a cleared, hidden board.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class LastGameScoreModel
    {
        public int[] scores;
        public bool isReset;

        public LastGameScoreModel(int[] scores, bool isReset)
        {
            this.scores = scores;
            this.isReset = isReset;
        }
    }
}
