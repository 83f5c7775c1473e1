/*
 * Game.phz event-queue message naming a player by name together with a seat index.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TReturn
    {
        public string PlayerName;
        public int SeatIndex;
    }
}
