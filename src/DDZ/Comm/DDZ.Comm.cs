/*
 * Defines the requests the client sends for a dou dizhu room: calling a score, playing cards,
 * passing and the DaoFan action. Each request is a struct with a queue attribute and a header tag.
 * Its Assemble method passes the struct and its fields, in a fixed order, to
 * GameBase.CommHelper.Assemble, which builds the list of strings. The order of those arguments
 * sets the order of the assembled list, so reordering them changes the message.
 */
using System.Linq;
using ChinesePokerAI;

namespace DDZ.Comm
{
    //叫分请求--操作一次这个请求就会触发一次cg_Update_Jiao_Fen
    public class Req
    {
        /// <summary>
        /// Has no constructor, so callers set roomId, seatIndex and score directly. A struct left
        /// at its defaults assembles seat 0 with score 0.
        /// </summary>
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [GameBase.CommHeader("<cg_JiaoFen_Select>")]
        public struct JiaoFenSelect : GameBase.IRequest
        {
            public string roomId;
            public int seatIndex;
            public int score; //-1不叫分  0不叫 1,2,3叫分

            public System.Collections.Generic.List<string> Assemble(long ticks) {
                return GameBase.CommHelper.Assemble(this,roomId, seatIndex, score);
            }
        }
        
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [GameBase.CommHeader("<cg_Da_Pai>")]
        public struct DaPai : GameBase.IRequest
        {
            public string roomId;
            public int seatIndex;

            public TCardNo[] cards;

            /// <summary>
            /// The card sequence is copied into an array with ToArray here, so the request keeps
            /// the cards as they were at construction. A null sequence throws at this point.
            /// </summary>
            public DaPai(string roomId, int seatIndex, System.Collections.Generic.IEnumerable<TCardNo> cards)
            {
                this.roomId = roomId;
                this.seatIndex = seatIndex;
                this.cards = cards.ToArray();
            }

            public System.Collections.Generic.List<string> Assemble(long ticks) {
                // GameImport.cardNoArrayToString turns the cards into one string, so the list
                // receives roomId, seatIndex and that string.
                return GameBase.CommHelper.Assemble(this,roomId, seatIndex, GameImport.cardNoArrayToString(cards));
            }
        }
        
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [GameBase.CommHeader("<cg_Null_Pai>")]
        public struct NullPai : GameBase.IRequest
        {
            public string roomId;
            public int seatIndex;

            public NullPai(string roomId, int seatIndex)
            {
                this.roomId = roomId;
                this.seatIndex = seatIndex;
            }

            public System.Collections.Generic.List<string> Assemble(long ticks) {
                return GameBase.CommHelper.Assemble(this,roomId, seatIndex);
            }
        }
        
        [GameBase.EventQueueMessage("", "game.ddz.comm")]
        [GameBase.CommHeader("<cg_DaoFan>")]
        public struct DaoFan : GameBase.IRequest
        {
            public string roomId;
            public int seatIndex;

            public DaoFan(string roomId, int seatIndex)
            {
                this.roomId = roomId;
                this.seatIndex = seatIndex;
            }

            public System.Collections.Generic.List<string> Assemble(long ticks) {
                return GameBase.CommHelper.Assemble(this, roomId, seatIndex);
            }
        }
    }
}
