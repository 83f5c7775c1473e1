/*
 * Game.phz event-queue message: one seat's card numbers plus a single win card number.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct THandCard
    {
        public int SeatIndex;
        public TScripCardNo[] CardNos;
        public TScripCardNo WinCardNo;
    }
}
