/*
 * Game.phz event-queue message pairing a seat index with an array of card numbers.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct THandWeiCard
    {
        public int SeatIndex;
        public TScripCardNo[] CardNos;
    }
}
