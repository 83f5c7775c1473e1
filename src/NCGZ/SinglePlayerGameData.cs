using System;
using GameBase;

namespace NCGZ
{
    /// <summary>
    /// One seat's game data (cards left, dun, jokers, grade and scores) for the player data views.
    /// </summary>
    [Serializable]
    public struct SinglePlayerGameData
    {
        public TSeatType seatType;
        public PlayerGameData playerGameData;
    }
}
