/*
 * Game.phz event-queue message: a seat index paired with a single card number.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TSeizeCard
    {
        public int SeatIndex;
        public TScripCardNo CardNo;
    }
}
