using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 流局：the game ended without a winner. No fields.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Win_None>")]
    public struct WinNone : IResponse
    {
        public void Parse(List<string> strList, long ticks = 0)
        {
            // 只有消息头与房间名
        }
    }
}
