using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 手牌：a seat's hand, and whether it is shown because the seat chose to show it (liang-pai).
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Hand_Pai>")]
    public struct HandPai : IResponse
    {
        public int seatIndex;
        public bool showCard;
        public TCardNo[] cards;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            showCard = SysImport.strToBool(strList[3]);
            cards = strList.Count > 4 ? GameImport.stringToCardNoArray(strList[4]) : null;
        }
    }
}
