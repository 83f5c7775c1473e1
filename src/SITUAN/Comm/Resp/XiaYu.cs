using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 下雨：from index 2 a seat and its money change a pair of fields; the first seat is the one that
    /// showed its dun and won.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Xia_Yu>")]
    public struct XiaYu : IResponse
    {
        public int[] seatIndex;
        public int[] moneyChange;

        public void Parse(List<string> strList, long ticks = 0)
        {
            int count = (strList.Count - 2) / 2;
            seatIndex = new int[count];
            moneyChange = new int[count];
            for (int i = 0; i < count; i++)
            {
                seatIndex[i] = int.Parse(strList[2 + i * 2]);
                moneyChange[i] = int.Parse(strList[3 + i * 2]);
            }
        }
    }
}
