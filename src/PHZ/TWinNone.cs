/*
 * Game.phz event-queue message: a Count and a CanLeaveFree flag, with no seat index.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TWinNone
    {
        public int Count;
        public bool CanLeaveFree;
    }
}
