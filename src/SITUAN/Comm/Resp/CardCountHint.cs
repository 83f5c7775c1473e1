using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 报牌：the cards a seat has left; at 0 also the place it finished in (youLevel, from 0).
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_CardCount_Hint>")]
    public struct CardCountHint : IResponse
    {
        public int seatIndex;
        public int lastCardCount;
        public int youLevel;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            lastCardCount = int.Parse(strList[3]);
            youLevel = strList.Count > 4 ? int.Parse(strList[4]) : -1;
        }
    }
}
