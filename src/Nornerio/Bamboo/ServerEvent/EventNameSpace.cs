/*
 * Holds the event/ keys of a server event and the bare strings that event/type takes.
 */
namespace Nornerio.Bamboo.ServerEvent
{
    public static class EventNameSpace
    {
        public const string Type = "event/type";
        public const string From = "event/from";
        public const string Location = "event/location";
        public const string Message = "event/message";
        public const string Show = "event/show";
        public const string Interaction = "event/interaction";
        /// <summary>
        /// PropIds, SeedIds and TaskIds are plural keys, distinct from the event/prop-id and
        /// event/seed-id keys in PropEventNameSpace.
        /// </summary>
        public const string PropIds = "event/prop-ids";
        public const string SeedIds = "event/seed-ids";
        public const string TaskIds = "event/task-ids";
        public const string StatisticId = "event/statistic-id";

        /// <summary>
        /// ServerEventType tags EnterServer 1 through TaskProgress 8 with the first eight of these;
        /// EventTypeMatchThreeOutData is tagged on no member there.
        /// </summary>
        public const string EventTypeEnterServer = "enter-server";
        public const string EventTypeLeaveServer = "leave-server";
        public const string EventTypeBigWin = "big-win";
        public const string EventTypePropNew = "prop-new";
        public const string EventTypePropUse = "prop-use";
        public const string EventTypeProp = "prop";
        public const string EventTypeBroadcast = "broadcast";
        public const string EventTypeTaskProgress = "task-progress";
        public const string EventTypeMatchThreeOutData = "match-three";
    }
}
