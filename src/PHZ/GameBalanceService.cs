/*
 * Defines the balance message received under the "game.balance" event name and the per-player
 * record it carries; GameBalanceScene reads the tax and the player list from it. Each reset method
 * sets the fields to zero, false, empty or null.
 */
using GameBase;
using GameBase.EngineImport;
using GameBase.NetImport;

using PHZ;

namespace PHZ
{
    [EventQueueMessage("","game.balance")]
    public struct TBalanceInfo
    {
        /// <summary>
        /// One entry per player; GameBalanceScene matches entries to panels by index.
        /// </summary>
        public TBalancePlayerInfo[] PlayerInfoList;
        public int Tax;
        public string ServerID;
        public void reset()
        {
            this.Tax = 0;
            this.ServerID = "";
            this.PlayerInfoList = null;
        }
    }
    public struct TBalancePlayerInfo
    {
        public TGameRoomCharacter Character;
        public bool isWon;
        public int winCount;
        public bool isBigWin;
        public void reset()
        {
            Character = null;
            this.isWon = false;
            this.winCount = 0;
            this.isBigWin = false;
        }
    }
}
