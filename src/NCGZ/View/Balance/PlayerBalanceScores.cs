/*
 * Serializable per-player score breakdown: normal, dun, king and total, as ints.
 */
using System;

namespace NCGZ.View.Balance
{
    [Serializable]
    public struct PlayerBalanceScores
    {
        public int normalScore;
        public int dunScore;
        public int kingScore;
        public int totalScore;
    }
}
