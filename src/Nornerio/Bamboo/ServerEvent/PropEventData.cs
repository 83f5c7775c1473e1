/*
 * Payload for prop events. It adds a prop id, a seed id and a nested prop record to the common
 * server event fields, and each member is mapped by its CommField key.
 */
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.ServerEvent
{
    public class ServerPropEventData : ServerEventData
    {
        [CommField("event/prop-id")]
        public string propId { get; set; }
        [CommField("event/seed-id")]
        public string seedId { get; set; }

        [CommField("event/prop")]
        public PropData Prop { get; set; }
    }


    public class PropData
    {
        [CommField("prop/id")]
        public string PropId { get; set; }

        [CommField("prop/seed-id")]
        public string SeedId { get; set; }

        [CommField("prop/op.type")]
        public PropOperationType OperationType { get; set; }
    }
}
