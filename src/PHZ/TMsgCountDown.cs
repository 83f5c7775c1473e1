using ScripCardType;
using GameBase;

namespace PHZ
{
    /// <summary>
    /// The countdowns of the seats, with the time (ticks) the message arrived.
    /// </summary>
    [EventQueueMessage("", "game", Channel = "game.phz")]
    public struct TMsgCountDown
    {
        public System.Collections.Generic.List<TCountDown> ListCountDown;
        public long ReceiveTime;
    }
}
