/*
 * Carries the server's current time as a long and the list of game servers, under the system/now
 * and system/game-servers keys.
 */
using System;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data.Stored;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public sealed class SystemInfo
    {
        [CommField("system/now")] public long systemNow;

        [CommField("system/game-servers")]
        public GameServerCommData[] gameServers;
    }
}
