using GameBase;
using Mahjong.Messages;

namespace Mahjong.Model
{
    /// <summary>
    /// A speech bubble over a seat after an action ("peng", "chi", "gang", "bu", "pao", "hupao");
    /// tileCodes are the tiles a win shows in it. isReset takes all bubbles away.
    /// </summary>
    [EventQueueMessage("", MahjongChannels.csChannelView)]
    public class TileBubbleModel
    {
        public WindDirection wind;
        public string id;
        public int[] tileCodes;
        public bool isReset;
    }
}
