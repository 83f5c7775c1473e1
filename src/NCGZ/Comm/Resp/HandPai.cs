using System.Collections.Generic;
using ChinesePokerAI;
using GameBase;

namespace NCGZ.Comm.Resp
{
    /// <summary>
    /// 剩下的手牌：at the end of a game, a seat's cards left in hand, the score they hold and the
    /// scoring cards among them.
    /// </summary>
    [EventQueueMessage("", NCGZRoomComm.Channel)]
    [CommHeader("<sg_Hand_Pai>")]
    public struct HandPai : IResponse
    {
        public int seatIndex;
        public TCardNo[] handCards;
        public int score;
        public TCardNo[] scoreCards;

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            handCards = GameImport.stringToCardNoArray(strList[3]);
            score = int.Parse(strList[4]);
            scoreCards = strList.Count > 5 ? GameImport.stringToCardNoArray(strList[5]) : new TCardNo[0];
        }
    }
}
