/*
 * Game.phz event-queue message: a seat index and whether that seat is offline.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TRunAway
    {
        public int SeatIndex;
        public bool IsOffLine;
    }
}
