/*
 * View-channel message giving one seat's tile codes, with a history flag.
 */
using GameBase;

namespace Mahjong.Messages
{
    [EventQueueMessage("", MahjongChannels.csChannelView)]
    public struct g2vHiddenPai
    {
        public int seatIndex;
        public int[] tileCodes;
        public bool isHistory;
    }
}
