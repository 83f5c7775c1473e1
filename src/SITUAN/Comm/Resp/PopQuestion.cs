/*
 * Reads a seat's quick question from the server: the seat at index 2 and the question id at index
 * 3.
 */
using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 问话：the seat that asked and the question.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Pop_Question>")]
    public struct PopQuestion : IResponse
    {
        public int seatIndex;
        public PopQuestionType type;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            // The id maps back by value, so 0 reads as 我出.
            type = (PopQuestionType)int.Parse(strList[3]);
        }
    }
}
