/*
 * IGangBuGameRequest and IGangBuGameMessage share seatIndex and GangInfo; the request also carries
 * roomName and actionKey. Every property is read-write.
 */
using GameBase;
using Logger = DebugWrapper.Logger;

namespace Mahjong.Messages

{
    public interface IGangBuGameRequest
    {
        string roomName { get; set; }
        int seatIndex { get; set; }
        int actionKey { get; set; }
        GangInfo info { get; set; }
    }

    public interface IGangBuGameMessage
    {
        int seatIndex { get; set; }
        GangInfo info { get; set; }
    }
}
