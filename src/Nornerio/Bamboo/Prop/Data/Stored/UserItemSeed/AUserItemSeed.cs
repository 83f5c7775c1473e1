/*
 * Holds the type and usage limits shared by user item seeds, mapped from store/ and entity/ keys.
 * These are exposed through explicit IUserItemSeed and IUserItemLimitation implementations.
 * Callers holding the interfaces read Type, BetRange, Games, Platforms and DurationMs, while the
 * public fields serve parsing and object initializers.
 */
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed
{
    public abstract class AUserItemSeed : IUserItemSeed, IUserItemLimitation
    {
        [CommField("store/type")] public StoredItemType RawType;

        [CommField("store/bet-range")] public string[] LimitBetRange;

        [CommField("store/games")] public ServerGameType[] LimitGames;

        [CommField("store/platforms")] public string[] LimitPlatforms;

        [CommField("entity/duration", -1)] public long LimitDurationMs;

        StoredItemType IUserItemSeed.Type => RawType;
        
        string[] IUserItemLimitation.BetRange => LimitBetRange;

        ServerGameType[] IUserItemLimitation.Games => LimitGames;

        string[] IUserItemLimitation.Platforms => LimitPlatforms;

        long IUserItemLimitation.DurationMs => LimitDurationMs;
    }
}
