using System;
using System.Collections.Generic;
using GameBase;

namespace NCGZ
{
    /// <summary>
    /// The game data of some seats (one seat's change, or every seat's) for the player data views;
    /// isReset clears them for the next game.
    /// </summary>
    [Serializable]
    [EventQueueMessage("", "game.ncgz.view")]
    public class PlayerGameDataViewModel
    {
        public List<SinglePlayerGameData> singlePlayerGameDatas;
        public bool isReset;
    }
}
