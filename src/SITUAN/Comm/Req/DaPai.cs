using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;
using GameBase;

namespace SITUAN.Comm.Req
{
    /// <summary>
    /// 出牌：the acting seat plays cards from the hand of seatIndex (its own, or the partner's it
    /// controls), with the turn key the server gave in Resp.DaPaiSelect.
    /// </summary>
    [EventQueueMessage("", SITUANRoomComm.Channel)]
    [CommHeader("<cg_Da_Pai>")]
    public struct DaPai : IRequest
    {
        public string roomId;
        public int controlSeatIndex;
        public int seatIndex;
        public int key;
        public TCardNo[] cards;

        public DaPai(string roomId, int controlSeatIndex, int seatIndex, int key, IEnumerable<TCardNo> cards)
        {
            this.roomId = roomId;
            this.controlSeatIndex = controlSeatIndex;
            this.seatIndex = seatIndex;
            this.key = key;
            this.cards = cards.ToArray();
        }

        public List<string> Assemble(long ticks)
        {
            return CommHelper.Assemble(this, roomId, controlSeatIndex, seatIndex, key, GameImport.cardNoArrayToString(cards));
        }
    }
}
