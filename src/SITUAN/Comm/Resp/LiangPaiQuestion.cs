using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 亮牌问答：what a seat said about showing the hand (request, accept or deny).
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_LiangPai_Question>")]
    public struct LiangPaiQuestion : IResponse
    {
        public int seatIndex;
        public ShowHandCardType type;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            type = (ShowHandCardType)int.Parse(strList[3]);
        }
    }
}
