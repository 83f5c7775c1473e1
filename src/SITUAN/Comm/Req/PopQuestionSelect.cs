/*
 * Sends this seat's quick question to the server as room, seat and question id.
 */
using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Req
{
    /// <summary>
    /// 问话：the question this player asks the table.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<cg_Pop_Question_Select>")]
    public struct PopQuestionSelect : IRequest
    {
        public string roomId;
        public int seatIndex;
        public PopQuestionType type;

        public List<string> Assemble(long ticks)
        {
            // Sent as the enum's int value, so 别出 goes out as 8.
            return CommHelper.Assemble(this, roomId, seatIndex, (int)type);
        }
    }
}
