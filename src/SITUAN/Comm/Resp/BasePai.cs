using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 底牌：the base cards, turned up at the end of the game.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Base_Pai>")]
    public struct BasePai : IResponse
    {
        public TCardNo[] cards;

        public void Parse(List<string> strList, long ticks = 0)
        {
            cards = GameImport.stringToCardNoArray(strList[2]);
        }
    }
}
