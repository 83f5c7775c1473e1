using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 亮牌询问：this player may now ask the partner to show (request) or answer the partner's asking
    /// (waitingResp); the time to decide in ms.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_LiangPai_Question_Select>")]
    public struct LiangPaiQuestionSelect : IResponse
    {
        public ShowHandCardType question;
        public int actionTimeMs;

        public void Parse(List<string> strList, long ticks = 0)
        {
            question = (ShowHandCardType)int.Parse(strList[2]);
            actionTimeMs = strList.Count > 3 ? int.Parse(strList[3]) : 0;
        }
    }
}
