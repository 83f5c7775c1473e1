/*
 * Game.phz event-queue message: a seat, a card number and an IsChouWei flag.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TWeiCard
    {
        public int SeatIndex;
        public TScripCardNo CardNo;
        public bool IsChouWei;
    }
}
