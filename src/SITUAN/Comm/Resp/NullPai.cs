/*
 * Reads which seat passed, taking the seat from index 2, after the header and room name; later
 * fields are ignored.
 */
using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 不要：the seat that passed.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Null_Pai>")]
    public struct NullPai : IResponse
    {
        public int seatIndex;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
        }
    }
}
