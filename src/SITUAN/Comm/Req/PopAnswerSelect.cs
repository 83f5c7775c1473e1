/*
 * Sends this seat's quick answer to the server as room, seat and answer id.
 */
using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Req
{
    /// <summary>
    /// 答话：the answer this player gives the table.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<cg_Pop_Answer_Select>")]
    public struct PopAnswerSelect : IRequest
    {
        public string roomId;
        public int seatIndex;
        public PopAnswerType type;

        public List<string> Assemble(long ticks)
        {
            // The enum's int value is the id, so 好的 goes out as 7.
            return CommHelper.Assemble(this, roomId, seatIndex, (int)type);
        }
    }
}
