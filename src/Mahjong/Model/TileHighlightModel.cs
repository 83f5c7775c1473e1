using GameBase;
using Mahjong.Messages;

namespace Mahjong.Model
{
    /// <summary>
    /// Asks the view to light the tiles of one hand (by wind) that the highlight type marks,
    /// e.g. the wildcards (Laizi) in the own hand; None takes the highlight away.
    /// </summary>
    [EventQueueMessage("", MahjongChannels.csChannelView)]
    public class TileHighlightModel
    {
        public TileHighlightType type;
        public WindDirection wind;

        public TileHighlightModel(TileHighlightType type, WindDirection wind)
        {
            this.type = type;
            this.wind = wind;
        }
    }
}
