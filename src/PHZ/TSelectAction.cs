using ScripCardType;
using GameBase;

namespace PHZ
{
    /// <summary>
    /// The actions the server offers a seat on a card; EatTypeTree[n] lists the ways to eat with card n.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TSelectAction
    {
        public int SeatIndex;
        public TScripCardNo CardNo;
        public bool CanButt;
        public bool CanWin;
        public bool CanEat;
        public System.Collections.Generic.List<TEatType>[] EatTypeTree;
        public int ActionKey;
        public bool CanCancel;
        public bool AlwaysCanAction;
        /// <summary>
        /// Milliseconds the seat has to choose; the room controller sets it from the round's play time.
        /// </summary>
        public int ActionTime;
        /// <summary>
        /// When the message arrived (DateTime ticks), for the time left to choose.
        /// </summary>
        public long ReceiveTimeTicks;
    }
}
