using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Req
{
    /// <summary>
    /// 亮牌问答：asks the partner to show (request), or answers the partner's asking (accept or reject).
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<cg_LiangPai_Question_Select>")]
    public struct LiangPaiQuestionSelect : IRequest
    {
        public string roomId;
        public int seatIndex;
        public ShowHandCardType type;

        public List<string> Assemble(long ticks)
        {
            return CommHelper.Assemble(this, roomId, seatIndex, (int)type);
        }
    }
}
