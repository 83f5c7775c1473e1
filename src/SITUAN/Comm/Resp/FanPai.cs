using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace SITUAN.Comm.Resp
{
    /// <summary>
    /// 翻牌：the card turned up before the deal; the seat that is dealt it is marked in its hand.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<sg_Fan_Pai>")]
    public struct FanPai : IResponse
    {
        public TCardNo card;

        public void Parse(List<string> strList, long ticks = 0)
        {
            card = (TCardNo)int.Parse(strList[2]);
        }
    }
}
