/*
 * Event-queue message carrying a parsed time-limit notice: whether a limit applies, whether it is
 * forced, and the round count.
 */
using GameBase;

namespace Common.GameModel.ServerLimit
{
    [EventQueueMessage("", "game", Channel = "game.serverlimit")]
    public class TimeLimitMsg
    {
        public bool IsLimit;
        public bool Force;
        public int Round;
    }
}
