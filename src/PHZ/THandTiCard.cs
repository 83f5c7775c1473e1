/*
 * Game.phz event-queue message: a seat index and an array of that seat's card numbers.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct THandTiCard
    {
        public int SeatIndex;
        public TScripCardNo[] CardNos;
    }
}
