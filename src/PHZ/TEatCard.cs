using ScripCardType;
using GameBase;

namespace PHZ
{
    /// <summary>
    /// EatTypeTree holds the way of each eaten group, in order.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TEatCard
    {
        public int SeatIndex;
        public TScripCardNo CardNo;
        public TEatType[] EatTypeTree;
    }
}
