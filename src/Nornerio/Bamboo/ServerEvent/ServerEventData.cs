/*
 * Common payload of a server event, mapped from keyed fields by CommField: type, message, source
 * and location links, display and interaction settings, and lists of ids. The prop, big-win and
 * task events derive from it, and ServerEventParser falls back to it for every other event type.
 */
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.ServerEvent
{
    public class ServerEventData : IServerEvent
    {
        [CommField("event/type")]
        public ServerEventType Type;

        [CommField("event/message")]
        public string Message;

        [CommField("event/from")]
        public IHyperlink From;

        [CommField("event/location")]
        public IHyperlink Location;

        [CommField("event/show")]
        public ServerEventShowData Show;

        [CommField("event/interaction")]
        public ServerEventInteractionData Interaction;

        [CommField("event/prop-ids")]
        public string[] PropIds;

        [CommField("event/seed-ids")]
        public string[] SeedIds;

        /// <summary>
        /// 任务ID
        /// </summary>
        [CommField("event/task-ids")]
        public string[] TaskIds;

        /// <summary>
        /// 检查是否有待领取奖励的统计数据Id
        /// </summary>
        [CommField("event/statistic-id")]
        public string StatisticId;
    }
}
