/*
 * Extension helpers for stored items. They check limitations on time window, bet name and game
 * type, and merge server item data into local items. In each check, an empty constraint means no
 * constraint.
 */
using System;

namespace Nornerio.Bamboo.Prop.Data.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using Nornerio.Bamboo.Extensions.ListExtension;
    using Nornerio.Bamboo.Prop.Data.Stored;
    using Nornerio.Bamboo.Utils;

    public static class PropDataExtensions
    {
        // ReSharper disable once CyclomaticComplexity
        public static bool InDuration(this ILimitation storedItem, long svrSystemNow)
        {
            if (storedItem == null)
            {
                throw new ArgumentNullException(nameof(storedItem));
            }

            // A creation time of long.MinValue marks an item with no time limit. It is tested
            // before the sum below is computed.
            if (storedItem.CreationMs == long.MinValue)
            {
                return true;
            }

            // A negative duration means unlimited. Otherwise the window excludes its end, and a
            // time before creation also passes. E.g. creation 1000 and duration 500 pass at 1499
            // and fail at 1500.
            return storedItem.DurationMs < 0 || svrSystemNow < storedItem.CreationMs + storedItem.DurationMs;
        }

        public static bool InBetRange(this ILimitation item, string betName)
        {
            // A null or empty bet range lets every bet qualify.
            if (item.BetRange.IsNullOrEmpty())
            {
                return true;
            }

            foreach (var bet in item.BetRange)
            {
                // This is a substring match against the bet name. The next line stops the shorter
                // entry "高手" from matching names that contain "超级高手", so such names pass only if
                // another entry matches.
                if (betName.Contains(bet))
                {
                    if (bet == "高手" && betName.Contains("超级高手")) continue;
                    return true;
                }
            }

            return false;
        }

        public static bool ValidInGame(this ILimitation item, ServerGameType gameType)
        {
            // A null or empty game list makes the item valid in every game.
            if (item.Games.IsNullOrEmpty())
            {
                return true;
            }

            return item.Games.Contains(gameType);
        }

        /// <summary>
        /// Sets the type and returns the same item, so calls can be chained.
        /// </summary>
        public static T AppendType<T>(this T item, StoredItemType type) where T : IStoredItem
        {
            item.Type = type;
            return item;
        }

        /// <summary>
        /// 用另一个用户道具更新自身
        /// </summary>
        public static StoredItem UpdateWith<T>(this StoredItem srcItem, T newItem) where T : IStoredItem
        {
            // A full StoredItem replaces the source outright.
            if (newItem is StoredItem sItem)
            {
                return sItem ?? srcItem;
            }

            // A seed is placed into the source item, which is created if null, and the creation
            // time is stamped from the current local time. Any other item kind returns the source
            // unchanged.
            if (newItem is StoredItemSeed sItemSeed && sItemSeed != null)
            {
                srcItem = srcItem ?? new StoredItem();
                srcItem.seed = sItemSeed;
                srcItem.createdMs = EpochTime.ToEpochTime(DateTime.Now);
            }

            return srcItem;
        }

        /// <summary>
        /// 用服务端的道具信息更新本地的道具信息
        /// </summary>
        /// <param name="srcItems">本地的道具信息</param>
        /// <param name="newItems">服务端的道具信息</param>
        public static IEnumerable<StoredItemSeed> UpdateWith(this IEnumerable<StoredItem> srcItems, IEnumerable<StoredItemSeed> newItems)
        {
            // Server entries come first and are all kept. Local items are appended as seeds only
            // when no server entry shares their Type, e.g. server [halo] and local [halo, honor]
            // give [server halo, local honor seed].
            var combinedItems = new List<StoredItemSeed>(newItems);
            srcItems.ForEach(ownedItem =>
            {
                // newItems is enumerated again for each local item.
                if (!newItems.Any(newItem => newItem.Type == ownedItem.Type))
                {
                    combinedItems.Add(ownedItem.seed);
                }
            });
            return combinedItems;
        }
    }
}
