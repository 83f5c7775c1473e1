using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;
using GameBase;

namespace NCGZ.Comm.Req
{
    /// <summary>
    /// 出牌。The room sends it as &lt;cg_Da_Pai&gt; (room, seat, cards) and the server echoes every
    /// accepted play in the same shape as &lt;sg_Da_Pai&gt;: seat, cards, the table's round score
    /// and the score still in play.
    /// </summary>
    [EventQueueMessage("", NCGZRoomComm.Channel)]
    [CommHeader("<sg_Da_Pai>")]
    public struct DaPai : IRequest, IResponse
    {
        const string RequestHeader = "<cg_Da_Pai>";

        public string roomId;
        public int seatIndex;
        public TCardNo[] cards;
        public int roundScore;
        public int remainingScore;

        public DaPai(string roomId, int seatIndex, IEnumerable<TCardNo> cards)
        {
            this.roomId = roomId;
            this.seatIndex = seatIndex;
            this.cards = cards.ToArray();
            roundScore = 0;
            remainingScore = 0;
        }

        public List<string> Assemble(long ticks)
        {
            return CommHelper.Assemble(RequestHeader, roomId, seatIndex, GameImport.cardNoArrayToString(cards));
        }

        public void Parse(List<string> strList, long ticks = 0)
        {
            seatIndex = int.Parse(strList[2]);
            cards = GameImport.stringToCardNoArray(strList[3]);
            roundScore = int.Parse(strList[4]);
            remainingScore = int.Parse(strList[5]);
        }
    }
}
