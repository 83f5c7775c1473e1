using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 流局扣税：the tax every seat pays for a game without a winner.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Win_None_Money>")]
    public struct WinNoneMoney : IResponse
    {
        public int tax;

        public void Parse(List<string> strList, long ticks = 0)
        {
            tax = int.Parse(strList[2]);
        }
    }
}
