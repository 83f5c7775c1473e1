using System;
using GameBase;

namespace Common.GameModel.ServerLimit
{
    /// <summary>
    /// The offer to move to another server after a round limit: forced or not, the round, the two
    /// server names, and what accepting does.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class ServerLimitModel
    {
        public bool Force;
        public int Round;
        public string CurrentServer;
        public string SuggestServer;
        public Action callback;
    }
}
