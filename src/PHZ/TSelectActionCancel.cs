/*
 * Game.phz event-queue message whose only field is a seat index.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TSelectActionCancel
    {
        public int SeatIndex;
    }
}
