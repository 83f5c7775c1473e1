/*
 * Declares the three outgoing piao requests: support query, join and exit. None of them carries
 * fields. Each Assemble passes the struct to CommHelper.Assemble and returns its string list,
 * which the CommHeader and EventQueueMessage attributes tag. The ticks argument is not read.
 */
using CSMJ.Messages;
using GameBase;

namespace CSMJ.Messages
{
    public class CSMJReq
    {
        [EventQueueMessage("", "game.mahjong.comm")]
        [CommHeader("<c_Piao_Support>")]
        public struct PiaoSupport : IRequest
        {
            public System.Collections.Generic.List<string> Assemble(long ticks)
            {
                return CommHelper.Assemble(this);
            }
        }

        [EventQueueMessage("", "game.mahjong.comm")]
        [CommHeader("<c_Piao_Join>")]
        public struct PiaoJoin : IRequest
        {
            public System.Collections.Generic.List<string> Assemble(long ticks)
            {
                return CommHelper.Assemble(this);
            }
        }

        [EventQueueMessage("", "game.mahjong.comm")]
        [CommHeader("<c_Piao_Exit>")]
        public struct PiaoExit : IRequest
        {
            public System.Collections.Generic.List<string> Assemble(long ticks)
            {
                return CommHelper.Assemble(this);
            }
        }
    }
}
