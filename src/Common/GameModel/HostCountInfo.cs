using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// How many trumps (and trump pairs) a view seat has left, shown in its bubble.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class HostCountInfo
    {
        public int index;
        public int totalCount;
        public int pairCount;

        public HostCountInfo(int index, int totalCount, int pairCount)
        {
            this.index = index;
            this.totalCount = totalCount;
            this.pairCount = pairCount;
        }
    }
}
