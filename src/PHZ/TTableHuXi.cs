/*
 * Game.phz event-queue message: a seat index and that seat's HuXi count.
 */
using ScripCardType;
using GameBase;

namespace PHZ
{
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TTableHuXi
    {
        public int SeatIndex;
        public int HuXiCount;
    }
}
