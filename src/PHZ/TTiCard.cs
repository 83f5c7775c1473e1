/*
 * Game.phz event-queue message: a seat, one card number and the TTiType it carries.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TTiCard
    {
        public int SeatIndex;
        public TScripCardNo CardNo;
        public TTiType TiType;
    }
}
