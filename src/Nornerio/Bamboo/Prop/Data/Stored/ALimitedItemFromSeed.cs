/*
 * Base for an item made from a seed. Its creation time is its own, while duration, bet range,
 * games and platforms are read from the seed. The seed starts as new T(), so it is non-null unless
 * reassigned.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    public abstract class ALimitedItemFromSeed<T> : ILimitation where T : ILimitation, new()
    {
        [CommField("entity/created-at", long.MinValue)]
        public long createdMs;

        public long CreationMs => createdMs;

        public long DurationMs => seed.DurationMs;

        public string[] BetRange => seed.BetRange;

        public ServerGameType[] Games => seed.Games;

        public string[] Platforms => seed.Platforms;

        [CommField("reward/store")] public T seed = new T();
    }
}
