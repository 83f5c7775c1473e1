/*
 * Serializable view-queue message holding the balance tax, each player's info with its game data,
 * and an afterBalance Action.
 */
using System;
using Components.PlayerInfo;
using GameBase;

namespace NCGZ
{
    [Serializable]
    [EventQueueMessage("", "game.ncgz.view")]
    public class BalanceModel
    {
        [Serializable]
        public class Player : PlayerInfoModel
        {
            public PlayerGameData gameData;
        }
        
        public long tax;
        public Player[] playerList;
        public Action afterBalance;
    }
}
