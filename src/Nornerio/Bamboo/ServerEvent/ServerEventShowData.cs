/*
 * Display settings of a server event: three long values read from their show keys.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.ServerEvent
{
    public class ServerEventShowData
    {
        [CommField("show/duration")]
        public long Duration;
        [CommField("show/times")]
        public long Times;
        [CommField("show/effect-level")]
        public long EffectLevel;
    }
}
