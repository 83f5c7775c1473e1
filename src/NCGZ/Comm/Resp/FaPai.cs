using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace NCGZ.Comm.Resp
{
    /// <summary>
    /// 发牌：one message a seat; index 2 is the seat, every field after it one card.
    /// </summary>
    [EventQueueMessage("", NCGZRoomComm.Channel)]
    [CommHeader("<sg_Fa_Pai>")]
    public struct FaPai : IResponse
    {
        public int seatIndex;
        public TCardNo[] cards;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            cards = GameImport.stringListToCardNoArray(strList, 3);
        }
    }
}
