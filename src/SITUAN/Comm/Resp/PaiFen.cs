using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 牌分：the points on the table in the current round.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Pai_Fen>")]
    public struct PaiFen : IResponse
    {
        public int score;

        public void Parse(List<string> strList, long ticks = 0)
        {
            score = int.Parse(strList[2]);
        }
    }
}
