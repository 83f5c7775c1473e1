/*
 * Table-wide view message; the defaults of -1 and stInvalid are what ResetGameViews pushes.
 */
using System;
using GameBase;

namespace NCGZ
{
    [Serializable]
    [EventQueueMessage("", "game.ncgz.view")]
    public class GameDataModel
    {
        public int remainingScore = -1;
        public int roundScore = -1;
        public TSeatType roundWinnerSeat = TSeatType.stInvalid;
    }
}
