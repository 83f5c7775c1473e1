/*
 * Pairs a user item seed with its creation time in milliseconds; GetSafeItems drops instances
 * whose Seed is null.
 */
using System;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    [Serializable]
    public class UserItem
    {
        [CommField("reward/store")]
        public IUserItemSeed Seed;

        [CommField("entity/created-at", long.MinValue)]
        public long CreatedMs;
    }
}
