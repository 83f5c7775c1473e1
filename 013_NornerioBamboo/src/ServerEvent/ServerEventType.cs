using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.ServerEvent
{
    /// <summary>
    /// Event types by keyword, with fixed numbers. Unknown (0) catches unmapped types.
    /// </summary>
    public enum ServerEventType
    {
        Unknown = 0,
        [CommField(EventNameSpace.EventTypeEnterServer)] EnterServer = 1,
        [CommField(EventNameSpace.EventTypeLeaveServer)] LeaveServer = 2,
        [CommField(EventNameSpace.EventTypeBigWin)] BigWin = 3,
        [CommField(EventNameSpace.EventTypePropNew)] PropNew = 4,
        [CommField(EventNameSpace.EventTypePropUse)] PropUse = 5,
        [CommField(EventNameSpace.EventTypeProp)] Prop = 6,
        [CommField(EventNameSpace.EventTypeBroadcast)] Broadcast = 7,
        [CommField(EventNameSpace.EventTypeTaskProgress)] TaskProgress = 8,
    }
}
