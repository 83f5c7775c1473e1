/*
 * Room data that adds the table's round and remaining scores and per-seat game-data access.
 * remainingScore starts at TableTotalScore and is set back to it, with roundScore zeroed, on every
 * restartGame. Reads go through the character getter, which clears change markers, and writes
 * merge as deltas.
 */
using Common;
using GameBase;
using UnityEngine;

namespace NCGZ
{
    public class NCGZRoomData : PokerRoomData<NCGZRoomCharacter>
    {
        public int roundScore;
        public int remainingScore = TableTotalScore; 
        
        private const int TableTotalScore = 500;

        public override void restartGame()
        {
            base.restartGame();
            this.remainingScore = TableTotalScore;
            roundScore = 0;
        }

        public PlayerGameData[] MakeEmptyPlayerGameDataArray()
        {
            // The array's length follows PlayerCount at the time of the call, and every entry is
            // set to PlayerGameData.Empty.
            var arr = new PlayerGameData[PlayerCount];
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = PlayerGameData.Empty;
            }
            return arr;
        }
        
        public PlayerGameData GetPlayerGameDataByIndex(int seatIndex)
        {
            return getPlayerInfoBySeatIdx(seatIndex).gameData;
        }

        public void ChangePlayerGameDataByIndex(int seatIndex, PlayerGameData deltaGameData)
        {
            // This always uses the default delta mode, so only the changed fields of deltaGameData
            // are merged.
            this.getPlayerInfoBySeatIdx(seatIndex).UpdateGameData(deltaGameData);
        }
    }
}
