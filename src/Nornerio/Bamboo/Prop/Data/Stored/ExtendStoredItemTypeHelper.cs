/*
 * Classifies StoredItemType values and merges the newer item lists with legacy data converted by
 * ExtendOldStoredItemTypeHelper, dropping null entries so callers enumerate a single sequence.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    public static class ExtendStoredItemTypeHelper
    {
        /// <summary>
        /// Reads every field of the enum by reflection and skips index 0. The rest are read with
        /// GetValue(null), which works only on static fields, so the first field returned must be
        /// the enum's instance value field.
        /// </summary>
        public static IEnumerable<StoredItemType> GetAllStoredItemTypes()
        {
            var fields = typeof(StoredItemType).GetFields();
            return Enumerable.Range(0, fields.Length)
                .Skip(1)
                .Select(i => (StoredItemType) fields[i].GetValue(null));
        }

        public static bool IsHostRoomItem(this StoredItemType type)
        {
            return type.IsTableItem() || type == StoredItemType.roomTheme || type == StoredItemType.countdownTimer;
        }

        /// <summary>
        /// Membership rests on numeric order: any value declared between tableTopMat and
        /// tableAtmosphere counts, so reordering the enum changes the result. IsAvatarItem works
        /// the same way.
        /// </summary>
        public static bool IsTableItem(this StoredItemType type)
        {
            return type >= StoredItemType.tableTopMat && type <= StoredItemType.tableAtmosphere;
        }

        public static bool IsAvatarItem(this StoredItemType type)
        {
            return type >= StoredItemType.clothesUpper && type <= StoredItemType.avatarFace;
        }


        /// <summary>
        /// New-format entries come first, then legacy ones. A null itemSeeds array counts as empty,
        /// and null seeds are dropped.
        /// </summary>
        public static IEnumerable<IUserItemSeed> GetSafeItemSeeds(this StoredItemSeedHub reward)
        {
            return ((reward.itemSeeds ?? Enumerable.Empty<IUserItemSeed>())
                    .Concat(reward.GetOldItemSeeds()))
                .Where(seed => seed != null);
        }

        /// <summary>
        /// Drops null items and items without a Seed.
        /// </summary>
        public static IEnumerable<UserItem> GetSafeItems(this StoredItemHub info)
        {
            return ((info.items ?? Enumerable.Empty<UserItem>())
                    .Concat(info.GetOldItems()))
                .Where(item => item?.Seed != null);
        }
    }
}
