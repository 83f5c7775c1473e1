/*
 * A server event announcing a prop broadcast. Its prop id, effect level and message are filled
 * from the "broadcast/…" fields, and ToString prints them after the base text.
 */
using Nornerio.Bamboo.Parsers;

namespace Components.ServerEvent
{
    [System.Serializable]
    public class PropBroadcastEvent : ServerEvent
    {
        [CommField("broadcast/prop-id")]
        public string propId;
        
        [CommField("broadcast/effect-level")]
        public int effectLevel;
        [CommField("broadcast/msg")]
        public string msg;

        public override string ToString()
        {
            return $"{base.ToString()}-[propId:{propId}, effectLevel:{effectLevel}, msg:{msg}]";
        }
    }
}
