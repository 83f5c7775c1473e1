/*
 * Provides LINQ extensions over the user's stored items. They filter seeds or items by seed type
 * and StoredItemType, and pick one item per group by newest creation time or by latest expiry.
 * They also decide whether an item can be used now. An item's expiry is CreatedMs plus DurationMs,
 * with -1 meaning it never expires, which covers a negative duration and seeds without
 * IUserItemLimitation. IsValid runs the duration, platform, game and bet-range checks against the
 * data center's server time and the current scene.
 */
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using System.Linq;
using UniRx;
using System;
using Components.DataCenter;
using System.Collections.Generic;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using Common;

namespace Components.UserStoreInfo
{
    public static class ExtendUserItem
    {
        #region UserItemSeed

        public static IEnumerable<T> WhereSeedTypeOf<T>(this IEnumerable<IUserItemSeed> source)
            where T : class, IUserItemSeed
        {
            // The filter runs lazily and gives the same result as OfType<T>: matching seeds cast
            // to T.
            return source.Where(seed => seed is T).Cast<T>();
        }

        public static IEnumerable<T> WhereSeedTypeOf<T>(this IEnumerable<IUserItemSeed> source, StoredItemType type)
            where T : class, IUserItemSeed
        {
            // Filters by the declared Type property first, then keeps only seeds whose runtime
            // type is T.
            return source.Where(seed => seed.Type == type).WhereSeedTypeOf<T>();
        }

        #endregion

        #region UserItem

        /// <summary>
        /// An item is kept only if its Seed is a T and passes seedFilter; with no filter, every
        /// item of that seed type is kept, and a null Seed never matches.
        /// </summary>
        public static IEnumerable<UserItem> WhereSeedTypeOf<T>(this IEnumerable<UserItem> source, Func<T, bool> seedFilter = null)
        {
            return source.Where(item => {
                T seed;
                if (item.Seed is T typedSeed) {
                    seed = typedSeed;
                    return seedFilter == null || seedFilter(seed);
                }
                return false;
            });
        }

        public static IEnumerable<UserItem> WhereSeedTypeOf<T>(this IEnumerable<UserItem> source, StoredItemType type, Func<T, bool> seedFilter = null)
        {
            // Seed.Type is read before the type test, so every item here needs a non-null Seed.
            return source.Where(item => item.Seed.Type == type).WhereSeedTypeOf(seedFilter);
        }

        public static IEnumerable<UserItem> FindNewestItemForEachType(this IEnumerable<UserItem> source)
        {
            // Groups items by seed type, and the result selector reduces each group to its newest
            // item.
            return source.GroupBy(item => item.Seed.Type, (type, items) => FindNewestItem(items));
        }

        public static IEnumerable<UserItem> FindNewestItemForEachKey<T>(this IEnumerable<UserItem> source, Func<UserItem, T> keySelector)
        {
            return source.GroupBy(keySelector, (key, items) => FindNewestItem(items));
        }

        public static IEnumerable<UserItem> FindLongestItemForEachKey<T>(this IEnumerable<UserItem> source, Func<UserItem, T> keySelector)
        {
            return source.GroupBy(keySelector, (key, items) => FindLongestItem(items));
        }

        public static IEnumerable<UserItem> FindNewestItemForEachId<T>(this IEnumerable<UserItem> source, Func<UserItem, T> keySelector) {
            // Groups with a null key pass through whole, while other groups shrink to their newest
            // item; keys {null, null, "a", "a"} give both null-key items plus the newer "a".
            return source.GroupBy(keySelector).SelectMany(hs => {
                // For the null keys, we just select even if there's no key
                if (hs.Key == null) {
                    return hs;
                }
                return Enumerable.Repeat(hs.FindNewestItem(), 1);
            });
        }

        public static UserItem FindNewestItem(this IEnumerable<UserItem> source)
        {
            // Seeding with null makes an empty source return null, and null items are skipped; the
            // strict > keeps the earlier item on a tie, so CreatedMs 5, 9, 9 yields the first 9.
            return source.Aggregate((UserItem)null, (agg, item) => agg == null ? item : (item == null ? agg : (item.CreatedMs > agg.CreatedMs ? item : agg)));
        }

        public static UserItem FindLongestItem(this IEnumerable<UserItem> source)
        {
            // An expiry of -1 counts as never expiring and beats any finite expiry; equal expiries
            // fall back to the newer CreatedMs, keeping the earlier item on a tie.
            return source.Aggregate((UserItem)null, (agg, item) => {
                if (agg == null) return item;
                if (item == null) return agg;
                var aggEx = GetExpireTime(agg);
                var itemEx = GetExpireTime(item);
                if (aggEx == itemEx)
                {
                    // If expire time are the same, we choose the NEWER.
                    if (item.CreatedMs <= agg.CreatedMs)
                    {
                        return agg;
                    }
                    else
                    {
                        return item;
                    }
                }
                else if (aggEx < 0L)
                {
                    return agg;
                }
                else if (itemEx < 0L)
                {
                    return item;
                }
                else if (itemEx > aggEx)
                {
                    return item;
                }
                else
                {
                    return agg;
                }
            });
        }

        public static T FindNewestItemSeed<T>(this IEnumerable<UserItem> source)
        {
            // An empty source gives null here, which is then cast to T.
            return (T)FindNewestItem(source)?.Seed;
        }
        #endregion

        #region IsValid

        /// <summary>
        /// CreatedMs 1000 with DurationMs 500 gives 1500; a negative duration or a seed without
        /// limits gives -1.
        /// </summary>
        public static long GetExpireTime(this UserItem item)
        {
            if (item.Seed is IUserItemLimitation item2)
            {
                if (item2.DurationMs < 0)
                {
                    return -1L;
                }
                return item.CreatedMs + item2.DurationMs;
            }
            return -1L;
        }

        /// <summary>
        /// Inclusive: now equal to expiredTime still counts as not expired, while IsValidDuration
        /// treats that same instant as expired.
        /// </summary>
        public static bool IsNotExpired(this long expiredTime, long now)
        {
            if (expiredTime < 0)
            {
                return true;
            }
            return now <= expiredTime;
        }

        /// <summary>
        /// Null for items that never expire, negative once the expiry has passed.
        /// </summary>
        public static long? GetRemainTime(this long expiredTime, long now)
        {
            if (expiredTime < 0)
            {
                return null;
            }
            return expiredTime - now;
        }

        /// <summary>
        /// The checks run in order and stop at the first failure; the game and bet-range checks
        /// apply only while the user is in a game.
        /// </summary>
        public static bool IsValid(this UserItem rawItem, GlobalDataCenter database)
        {
            if (!(rawItem.Seed is IUserItemLimitation item)) {
                return true;
            }
            // With no data center there is no server time or scene to check against, so the item
            // counts as valid.
            if (database == null) {
                return true;
            }
            if (!IsValidDuration(item, rawItem.CreatedMs, database.NowMsInPropSvr)) {
                return false;
            }
            if (!IsValidPlatform(item)) {
                return false;
            }
            if (database.NowUserScene.IsInGame) {
                // The scene's game type is converted by name into a ServerGameType for comparison
                // with the item's game list.
                if (!IsValidGame(item, GameSigns.ParseServerGameType(database.NowUserScene.GameType.ToString()))) {
                    return false;
                }
                // With no server name, the bet range is not checked.
                var serverName = database.NowUserScene.ServerGameName;
                if (serverName != null && !IsValidBetRange(item, serverName)) {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region IsValid
        private static bool IsValidDuration(this IUserItemLimitation storedItem, long creationMs, long svrSystemNow)
        {
            // A creation time of long.MinValue is treated as valid whatever the duration.
            if (creationMs == long.MinValue) {
                return true;
            }
            // With CreatedMs 1000 and DurationMs 500, the item is valid at server time 1499 and
            // invalid from 1500.
            return storedItem.DurationMs < 0 || svrSystemNow < creationMs + storedItem.DurationMs;
        }

        private static bool IsValidBetRange(this IUserItemLimitation item, string betName) {
            // A null or empty range allows every bet level.
            if (item.BetRange.IsNullOrEmpty()) return true;
            foreach (var r in item.BetRange) {
                if (betName.Contains(r)) {
                    // "超级高手" also contains "高手", but does not count as a match for it
                    if (r == "高手" && betName.Contains("超级高手")) {
                        // Skipping only this entry lets an item that also lists "超级高手" still
                        // match.
                        continue;
                    }
                    return true;
                }
            }
            return false;
        }

        private static bool IsValidGame(this IUserItemLimitation item, ServerGameType gameType) {
            // A null or empty game list allows every game.
            if (item.Games.IsNullOrEmpty()) return true;
            return item.Games.Contains(gameType);
        }
        private static bool IsValidPlatform(this IUserItemLimitation item)
        {
            return FeatureConfig.IsInPlatformRange(item.Platforms);
        }
        #endregion
    }
}
