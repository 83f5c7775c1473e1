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

        // The same values under the names other callers use.
        BroadcastEvent = Broadcast,
        PropGetCost = PropNew,
        PropGetCommute = PropUse,

        // Types no member above matches. The server's keywords and numbers for them are not
        // known: they take the next free values and have no keyword, so parsing never yields them.
        UserActivityTypeReliefSuccessActivityMissionComplete = 9,
        UserActivityTypeReliefSuccessAccumulatePayTotalMoney = 10,
        UserActivityTypeReliefSuccessNOAccumulatePayTotalMoney = 11,
        BestGpLoginCheerNavigator = 12,
        BestGpLoginUserNavigator = 13,
        DirectEvent = 14,
        FriendRecharge = 15,
    }
}
