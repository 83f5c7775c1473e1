/*
 * Game.phz event-queue message: a seat, one card number and the TPaoType it carries.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TPaoCard
    {
        public int SeatIndex;
        public TScripCardNo CardNo;
        public TPaoType PaoType;
    }
}
