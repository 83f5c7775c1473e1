/*
 * Reads the seat that won the round from index 2, after the header and room name.
 */
using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 一轮结束：the seat that won the round.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Da_Pai_Result>")]
    public struct DaPaiResult : IResponse
    {
        public int winnerSeatIndex;

        public void Parse(List<string> strList, long ticks = 0)
        {
            // A missing or non-numeric field throws from int.Parse.
            winnerSeatIndex = int.Parse(strList[2]);
        }
    }
}
