/*
 * Converts the legacy layout of stored-item hubs into the uniform user item model: fixed per-type
 * slots, numbered halo slots and per-kind arrays each become IUserItemSeed or UserItem values. The
 * two entry points, GetOldItemSeeds and GetOldItems, chain lazy LINQ sequences, so no conversion
 * runs until the caller enumerates, and each enumeration builds fresh objects. Missing arrays are
 * skipped by SafeConcat rather than failing. Output order follows the chain: typed slots first,
 * then cameras, game actions, halos and honors. ExtendStoredItemTypeHelper calls both entry points
 * when it merges legacy data with the newer item lists.
 */
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo.Extensions;
using Nornerio.Bamboo.Prop.Data.Extensions;
using Nornerio.Bamboo.Prop.Data.Stored.Camera;
using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
using Nornerio.Bamboo.Prop.Data.Stored.Halo;
using Nornerio.Bamboo.Prop.Data.Stored.Honor;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    static class ExtendOldStoredItemTypeHelper
    {
        /// <summary>
        /// Each ?.Select yields null when its array is absent, and SafeConcat then leaves the
        /// sequence unchanged. Honors go through the HonorItemSeed overload of
        /// ConvertGameActionItemSeed, which builds a UserHonorItemSeed.
        /// </summary>
        internal static IEnumerable<IUserItemSeed> GetOldItemSeeds(this StoredItemSeedHub reward)
        {
            return (reward.GetStoredItemTypeItems()
                    .Select(ConvertStoredItemSeed))
                .SafeConcat(reward.Cameras?
                    .Select(ConvertCameraItemSeed))
                .SafeConcat(reward.GameActions?
                    .Select(ConvertGameActionItemSeed))
                .SafeConcat(reward.Halos?
                    .Select(ConvertHaloItemSeed))
                .SafeConcat(reward.Honors?
                    .Select(ConvertGameActionItemSeed));
        }

        /// <summary>
        /// Unlike the seed version, halos are read from two places: the Halos array and the ten
        /// numbered slots. Both are appended with no de-duplication, so a halo present in both
        /// shows up twice. Honors use ConvertHonorItem here.
        /// </summary>
        internal static IEnumerable<UserItem> GetOldItems(this StoredItemHub reward)
        {
            return (reward.GetStoredItemTypeItems()
                    .Select(ConvertStoredItem))
                .SafeConcat(reward.Cameras?
                    .Select(ConvertCameraItem))
                .SafeConcat(reward.GameActions?
                    .Select(ConvertGameActionItem))
                .SafeConcat(reward.Halos?
                    .Select(ConvertHaloItem))
                .SafeConcat(reward.GetOldHalos()
                    .Select(ConvertHaloItem))
                .SafeConcat(reward.Honors?
                    .Select(ConvertHonorItem));
        }

        #region Utils

        /// <summary>
        /// Walks the fixed per-type slots of a hub in a set order, skipping empty ones. Each filled
        /// slot is passed through AppendType with the StoredItemType matching that slot. As an
        /// iterator it never returns null, which SafeConcat needs for its source. Example: a hub
        /// with only avatarHair and roomTheme set yields two items, hair first.
        /// </summary>
        static IEnumerable<T> GetStoredItemTypeItems<T>(this AStoredItemHub<T> hub) where T : class, IStoredItem
        {
            if (hub.tableTopMat != null) yield return hub.tableTopMat.AppendType(StoredItemType.tableTopMat);
            if (hub.tableTopImg != null) yield return hub.tableTopImg.AppendType(StoredItemType.tableTopImg);
            if (hub.tableEdgeMat != null) yield return hub.tableEdgeMat.AppendType(StoredItemType.tableEdgeMat);
            if (hub.tableEdgeImg != null) yield return hub.tableEdgeImg.AppendType(StoredItemType.tableEdgeImg);
            if (hub.tableAtmosphere != null)
                yield return hub.tableAtmosphere.AppendType(StoredItemType.tableAtmosphere);
            if (hub.clothesUpper != null) yield return hub.clothesUpper.AppendType(StoredItemType.clothesUpper);
            if (hub.clothesLower != null) yield return hub.clothesLower.AppendType(StoredItemType.clothesLower);
            if (hub.avatarHair != null) yield return hub.avatarHair.AppendType(StoredItemType.avatarHair);
            if (hub.avatarFace != null) yield return hub.avatarFace.AppendType(StoredItemType.avatarFace);
            if (hub.roomTheme != null) yield return hub.roomTheme.AppendType(StoredItemType.roomTheme);
            if (hub.countdownTimer != null) yield return hub.countdownTimer.AppendType(StoredItemType.countdownTimer);
        }

        /// <summary>
        /// Collects halo1 to halo10, drops null slots and tags the rest as halo. With halo2 and
        /// halo7 set, two items come out in slot order.
        /// </summary>
        static IEnumerable<HaloItem> GetOldHalos(this StoredItemHub hub)
        {
            return new[]
                {
                    hub.halo1,
                    hub.halo2,
                    hub.halo3,
                    hub.halo4,
                    hub.halo5,
                    hub.halo6,
                    hub.halo7,
                    hub.halo8,
                    hub.halo9,
                    hub.halo10
                }.Where(h => h != null)
                .Select(h => h.AppendType(StoredItemType.halo));
        }

        /// <summary>
        /// Only the appended sequence may be null, and a null one is ignored. A null source would
        /// reach Concat, which rejects null.
        /// </summary>
        static IEnumerable<T> SafeConcat<T>(this IEnumerable<T> source, IEnumerable<T> newItemsOrNull)
        {
            return newItemsOrNull == null ? source : source.Concat(newItemsOrNull);
        }

        static IUserItemSeed ConvertStoredItemSeed(StoredItemSeed seed)
        {
            return new UserSimpleItemSeed
            {
                RawType = seed.Type,
                LimitGames = seed.Games,
                LimitBetRange = seed.BetRange,
                LimitPlatforms = seed.Platforms,
                LimitDurationMs = seed.DurationMs,
                Id = seed.Id,
                Name = seed.Name
            };
        }

        /// <summary>
        /// Halo, honor, game-action and camera seeds get a fixed RawType whatever their source.
        /// Only halo seeds carry AppearanceLevel. Halo and honor seeds take Desc from the
        /// lower-case desc member.
        /// </summary>
        static IUserItemSeed ConvertHaloItemSeed(HaloItemSeed seed)
        {
            return new UserHaloItemSeed
            {
                RawType = StoredItemType.halo,
                LimitGames = seed.Games,
                LimitBetRange = seed.BetRange,
                LimitPlatforms = seed.Platforms,
                LimitDurationMs = seed.DurationMs,
                Id = seed.Id,
                Name = seed.Name,
                AppearanceLevel = seed.AppearanceLevel,
                Desc = seed.desc
            };
        }

        static IUserItemSeed ConvertGameActionItemSeed(HonorItemSeed seed)
        {
            return new UserHonorItemSeed
            {
                RawType = StoredItemType.honor,
                LimitGames = seed.Games,
                LimitBetRange = seed.BetRange,
                LimitPlatforms = seed.Platforms,
                LimitDurationMs = seed.DurationMs,
                Id = seed.Id,
                Name = seed.Name,
                Desc = seed.desc
            };
        }

        /// <summary>
        /// Game-action and camera seeds carry no Id or Name; they are identified by the scene and
        /// action ids, or by the camera id and type.
        /// </summary>
        static IUserItemSeed ConvertGameActionItemSeed(GameActionItemSeed seed)
        {
            return new UserGameActionItemSeed
            {
                RawType = StoredItemType.gameAction,
                LimitGames = seed.Games,
                LimitBetRange = seed.BetRange,
                LimitPlatforms = seed.Platforms,
                LimitDurationMs = seed.DurationMs,
                GameActionSceneId = seed.GameActionSceneId,
                GameActionActionId = seed.GameActionActionId
            };
        }

        static IUserItemSeed ConvertCameraItemSeed(CameraItemSeed seed)
        {
            return new UserCameraItemSeed
            {
                RawType = StoredItemType.camera,
                LimitGames = seed.Games,
                LimitBetRange = seed.BetRange,
                LimitPlatforms = seed.Platforms,
                LimitDurationMs = seed.DurationMs,
                CameraId = seed.CameraId,
                CameraType = seed.CameraType
            };
        }

        /// <summary>
        /// RawType comes from the item's own Type, not from its seed. The item's seed must be
        /// non-null, or reading its members throws.
        /// </summary>
        static UserItem ConvertStoredItem(StoredItem item)
        {
            var itemSeed = item.seed;

            var seed = new UserSimpleItemSeed
            {
                RawType = item.Type,
                LimitGames = itemSeed.Games,
                LimitBetRange = itemSeed.BetRange,
                LimitPlatforms = itemSeed.Platforms,
                LimitDurationMs = itemSeed.DurationMs,
                Id = itemSeed.Id,
                Name = itemSeed.Name
            };

            return new UserItem {Seed = seed, CreatedMs = item.CreationMs};
        }

        /// <summary>
        /// These wrappers reuse the seed converters and copy CreationMs into CreatedMs; each item's
        /// seed must be non-null.
        /// </summary>
        static UserItem ConvertHaloItem(HaloItem item)
        {
            return new UserItem {Seed = ConvertHaloItemSeed(item.seed), CreatedMs = item.CreationMs};
        }

        static UserItem ConvertHonorItem(HonorItem item)
        {
            return new UserItem {Seed = ConvertGameActionItemSeed(item.seed), CreatedMs = item.CreationMs};
        }

        static UserItem ConvertGameActionItem(GameActionItem item)
        {
            return new UserItem {Seed = ConvertGameActionItemSeed(item.seed), CreatedMs = item.CreationMs};
        }

        static UserItem ConvertCameraItem(CameraItem item)
        {
            return new UserItem {Seed = ConvertCameraItemSeed(item.seed), CreatedMs = item.CreationMs};
        }

        #endregion
    }
}
