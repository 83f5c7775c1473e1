using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Req
{
    /// <summary>
    /// 不要：the acting seat passes for the seat whose hand it plays, with the turn key the server gave
    /// in Resp.DaPaiSelect.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<cg_Null_Pai>")]
    public struct NullPai : IRequest
    {
        public string roomId;
        public int controlSeatIndex;
        public int seatIndex;
        public int key;

        public NullPai(string roomId, int controlSeatIndex, int seatIndex, int key)
        {
            this.roomId = roomId;
            this.controlSeatIndex = controlSeatIndex;
            this.seatIndex = seatIndex;
            this.key = key;
        }

        public List<string> Assemble(long ticks)
        {
            return CommHelper.Assemble(this, roomId, controlSeatIndex, seatIndex, key);
        }
    }
}
