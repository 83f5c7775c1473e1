/*
 * Carries one seat's show-hand choice to the server as room, seat, and the bool as text.
 */
using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Req
{
    /// <summary>
    /// 亮牌选择：whether this player shows its own hand.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<cg_LiangPai_Select>")]
    public struct LiangPaiSelect : IRequest
    {
        public string roomId;
        public int seatIndex;
        public bool showSelf;

        public List<string> Assemble(long ticks)
        {
            // showSelf goes through SysImport.boolToStr, not as a number.
            return CommHelper.Assemble(this, roomId, seatIndex, SysImport.boolToStr(showSelf));
        }
    }
}
