using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 亮牌选择：the seat that may now choose whether to show its own hand, and the time in ms.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_LiangPai_Select>")]
    public struct LiangPaiSelect : IResponse
    {
        public int acceptSeatIndex;
        public int actionTimeMs;

        public void Parse(List<string> strList, long ticks = 0)
        {
            acceptSeatIndex = int.Parse(strList[2]);
            actionTimeMs = strList.Count > 3 ? int.Parse(strList[3]) : 0;
        }
    }
}
