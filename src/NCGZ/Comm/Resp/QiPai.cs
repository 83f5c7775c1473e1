/*
 * Parses the pass message; the seat is at index 2, and int.Parse throws on a non-number field.
 */
using System.Collections.Generic;
using GameBase;

namespace NCGZ.Comm.Resp
{
    /// <summary>
    /// 要不起（或不出）：the seat that passed.
    /// </summary>
    [EventQueueMessage("", NCGZRoomComm.Channel)]
    [CommHeader("<sg_Qi_Pai>")]
    public struct QiPai : IResponse
    {
        public int seatIndex;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
        }
    }
}
