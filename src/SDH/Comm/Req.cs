/*
 * Builds the client's requests for the SDH room channel. Each struct stores the room id, the
 * acting seat and its own data in fields. Its Assemble passes the struct itself first, then those
 * values in declaration order, to CommHelper.Assemble. No Assemble here reads its ticks argument.
 * Card arrays are copied from the caller's sequence when the struct is built and are turned into
 * text by GameImport.cardNoArrayToString only when assembled.
 */
using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;
using ChinesePokerAI.SDH;
using GameBase;

namespace SDH.Comm
{
    /// <summary>
    /// Client requests of the game server. Each carries the room and the seat acting first, in
    /// the same order as the other poker games' requests.
    /// </summary>
    public class Req
    {
        //叫分：score为叫的分，不叫时为服务器给的不叫分
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<cg_JiaoFen_Select>")]
        public struct JiaoFenSelect : IRequest
        {
            public string roomId;
            public int seatIndex;
            public int score;

            /// <summary>
            /// Only stores the three values; the score is not checked against any range here.
            /// </summary>
            public JiaoFenSelect(string roomId, int seatIndex, int score)
            {
                this.roomId = roomId;
                this.seatIndex = seatIndex;
                this.score = score;
            }

            public List<string> Assemble(long ticks)
            {
                // The score goes out as an int after the room and seat, in that order.
                return CommHelper.Assemble(this, roomId, seatIndex, score);
            }
        }

        //叫主：花色按TCardHostType的值上行
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<cg_JiaoZhu_Select>")]
        public struct JiaoZhuSelect : IRequest
        {
            public string roomId;
            public int seatIndex;
            public TCardHostType host;

            /// <summary>
            /// The suit is kept as the enum value until it is assembled.
            /// </summary>
            public JiaoZhuSelect(string roomId, int seatIndex, TCardHostType host)
            {
                this.roomId = roomId;
                this.seatIndex = seatIndex;
                this.host = host;
            }

            public List<string> Assemble(long ticks)
            {
                // The suit travels as the integer value of TCardHostType, the same numbering the
                // JiaoZhu response casts back from.
                return CommHelper.Assemble(this, roomId, seatIndex, (int)host);
            }
        }

        //扣底
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<cg_Base_Pai>")]
        public struct BasePai : IRequest
        {
            public string roomId;
            public int seatIndex;
            public TCardNo[] cards;

            /// <summary>
            /// ToArray copies the cards at construction, so changing the source collection later
            /// does not alter the request; a null sequence throws ArgumentNullException here rather
            /// than at send time.
            /// </summary>
            public BasePai(string roomId, int seatIndex, IEnumerable<TCardNo> cards)
            {
                this.roomId = roomId;
                this.seatIndex = seatIndex;
                this.cards = cards.ToArray();
            }

            public List<string> Assemble(long ticks)
            {
                // The cards are joined into one text field by GameImport, so the request always
                // has exactly three values after the struct.
                return CommHelper.Assemble(this, roomId, seatIndex, GameImport.cardNoArrayToString(cards));
            }
        }

        //投降
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<cg_Give_Up>")]
        public struct GiveUp : IRequest
        {
            public string roomId;
            public int seatIndex;

            /// <summary>
            /// Carries no data beyond the room and seat.
            /// </summary>
            public GiveUp(string roomId, int seatIndex)
            {
                this.roomId = roomId;
                this.seatIndex = seatIndex;
            }

            public List<string> Assemble(long ticks)
            {
                return CommHelper.Assemble(this, roomId, seatIndex);
            }
        }

        //出牌：带上服务器给的轮次
        [EventQueueMessage("", SDHRoomComm.Channel)]
        [CommHeader("<cg_Da_Pai>")]
        public struct DaPai : IRequest
        {
            public string roomId;
            public int seatIndex;
            public int round;
            public TCardNo[] cards;

            /// <summary>
            /// As in BasePai, the card sequence is copied now and must not be null.
            /// </summary>
            public DaPai(string roomId, int seatIndex, int round, IEnumerable<TCardNo> cards)
            {
                this.roomId = roomId;
                this.seatIndex = seatIndex;
                this.round = round;
                this.cards = cards.ToArray();
            }

            public List<string> Assemble(long ticks)
            {
                // The round goes before the cards, so the server sees room, seat, round, then the
                // joined card field.
                return CommHelper.Assemble(this, roomId, seatIndex, round, GameImport.cardNoArrayToString(cards));
            }
        }
    }
}
