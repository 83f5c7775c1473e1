using System.Collections.Generic;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 得分：a seat's points won so far in this game.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Achievement>")]
    public struct Achievement : IResponse
    {
        public int seatIndex;
        public int score;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            score = int.Parse(strList[3]);
        }
    }
}
