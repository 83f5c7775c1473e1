/*
 * Reads the seat that shows its hand; the seat number sits at index 2, after the header and room
 * name, and nothing else is read.
 */
using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 亮牌：the seat that shows its hand.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_LiangPai>")]
    public struct LiangPai : IResponse
    {
        public int seatIndex;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
        }
    }
}
