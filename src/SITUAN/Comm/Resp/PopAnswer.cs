/*
 * Reads a seat's quick answer from the server: the seat at index 2 and the answer id at index 3.
 */
using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 答话：the seat that answered and the answer.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Pop_Answer>")]
    public struct PopAnswer : IResponse
    {
        public int seatIndex;
        public PopAnswerType type;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            // The id maps back by value, so 7 reads as 好的.
            type = (PopAnswerType)int.Parse(strList[3]);
        }
    }
}
