using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace NCGZ.Comm.Resp
{
    /// <summary>
    /// 一轮结束：the seat with the biggest play, which takes the round, and the scoring cards it
    /// picks up.
    /// </summary>
    [EventQueueMessage("", NCGZRoomComm.Channel)]
    [CommHeader("<sg_Da_Pai_Result>")]
    public struct DaPaiResult : IResponse
    {
        public int maxSeatIndex;
        public TCardNo[] pickedCards;

        public void Parse(List<string> strList, long ticks = 0)
        {
            maxSeatIndex = int.Parse(strList[2]);
            pickedCards = strList.Count > 3 ? GameImport.stringToCardNoArray(strList[3]) : new TCardNo[0];
        }
    }
}
