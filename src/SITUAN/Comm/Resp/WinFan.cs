using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 赢分：whether this result settles the game (isBalance), whether it was a shuang-guan and the seat
    /// that made it, then from index 5 every seat's score, one field a seat.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Win_Fan>")]
    public struct WinFan : IResponse
    {
        public bool isBalance;
        public bool isShuangGuan;
        public int winnerSeatIndex;
        public int[] scores;

        public void Parse(List<string> strList, long ticks = 0)
        {
            isBalance = SysImport.strToBool(strList[2]);
            isShuangGuan = SysImport.strToBool(strList[3]);
            winnerSeatIndex = int.Parse(strList[4]);
            scores = new int[strList.Count - 5];
            for (int i = 0; i < scores.Length; i++)
            {
                scores[i] = int.Parse(strList[i + 5]);
            }
        }
    }
}
