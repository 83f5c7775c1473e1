using System.Collections.Generic;
using GameBase;

namespace NCGZ.Comm.Resp
{
    /// <summary>
    /// 出完牌：the seat that has played out its hand and the place it finished in (WinGrade).
    /// </summary>
    [EventQueueMessage("", NCGZRoomComm.Channel)]
    [CommHeader("<sg_CardCount_Hint>")]
    public struct CardCountHint : IResponse
    {
        public int seatIndex;
        public WinGrade grade;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            grade = (WinGrade)int.Parse(strList[3]);
        }
    }
}
