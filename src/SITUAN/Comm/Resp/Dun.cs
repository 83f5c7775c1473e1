using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 墩：how many dun a seat holds and the cards that make them, shown when the seat wins the xia-yu.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Dun>")]
    public struct Dun : IResponse
    {
        public int seatIndex;
        public int count;
        public TCardNo[] cards;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            count = int.Parse(strList[3]);
            cards = strList.Count > 4 ? GameImport.stringToCardNoArray(strList[4]) : new TCardNo[0];
        }
    }
}
