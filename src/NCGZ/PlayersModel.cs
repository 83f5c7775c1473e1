/*
 * Serializable per-seat view message. The constructor sizes gameDataList from playerCount (5
 * unless given), fills it with Empty data, and sets the dealer and pass seats to stInvalid with
 * player info shown.
 */
using System;
using GameBase;

namespace NCGZ
{
    [Serializable]
    [EventQueueMessage("", "game.ncgz.view")]
    public class PlayersModel
    {
        public PlayersModel(int playerCount = 5)
        {
            dealerSeat = TSeatType.stInvalid;
            gameDataList = new PlayerGameData[playerCount];
            for (int i = 0; i < gameDataList.Length; i++)
            {
                gameDataList[i] = PlayerGameData.Empty;
            }
            passSeatIndex = TSeatType.stInvalid;
            showPlayerInfos = true;
        }
        
        public bool resetView;
        public TSeatType dealerSeat;

        public PlayerGameData[] gameDataList;

        public TSeatType passSeatIndex;

        /// <summary>
        /// 显示玩家信息栏吗
        /// </summary>
        public bool showPlayerInfos = true;
    }
}
