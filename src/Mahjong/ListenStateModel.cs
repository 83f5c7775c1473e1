using GameBase;
using Mahjong.Messages;

namespace Mahjong
{
    /// <summary>
    /// A seat is (or no longer is) ready to win; playSound is off for history replays.
    /// </summary>
    [EventQueueMessage("", MahjongChannels.csChannelView)]
    public class ListenStateModel
    {
        public TSeatType seat;
        public bool isListen;
        public bool playSound;
    }
}
