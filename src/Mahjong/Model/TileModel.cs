using GameBase;
using Mahjong.Messages;

namespace Mahjong.Model
{
    /// <summary>
    /// What the room controller pushes to the tile view: one command, or a reset of the view.
    /// </summary>
    [EventQueueMessage("", MahjongChannels.csChannelView)]
    public class TileModel
    {
        public TileCmd cmd;
        public bool isHistory;
        public bool isReset;
    }
}
