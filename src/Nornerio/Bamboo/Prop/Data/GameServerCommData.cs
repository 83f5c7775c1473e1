/*
 * Describes one game server: name, game type, host and port, plus bet and player counts and player
 * and room limits. Each field is tagged with a server/ key, and host reads the server/address key.
 */
using Nornerio.Bamboo.Parsers;
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Pull;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data
{
    [Serializable]
    public sealed class GameServerCommData
    {
        [CommField("server/name")] public string name;
        [CommField("server/game-type")] public ServerGameType type;
        [CommField("server/address")] public string host;
        [CommField("server/port")] public int port;
        [CommField("server/bet-count")] public long betCount;
        [CommField("server/player-count")] public long playerCount;
        [CommField("server/max-player")] public long playerMax;
        [CommField("server/max-room")] public long roomMax;
    }
}
