using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 问话确认：the server took this player's question; the room reads nothing from it.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Pop_Question_Select>")]
    public struct PopQuestionSelect : IResponse
    {
        public void Parse(List<string> strList, long ticks = 0)
        {
            // 只是确认，无需读取字段
        }
    }
}
