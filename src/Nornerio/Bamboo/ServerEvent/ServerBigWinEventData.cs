/*
 * Server event payload that adds the money and score won, read from their event keys.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.ServerEvent
{
    public class ServerBigWinEventData : ServerEventData
    {
        [CommField("event/money")]
        public long winMoney { get; set; }
        [CommField("event/score")]
        public long winScore { get; set; }
    }
}
