/*
 * Maps a reward's item seeds: fixed per-type slots from AStoredItemHub, legacy per-kind seed
 * arrays and the newer itemSeeds list under user/items. GetSafeItemSeeds merges itemSeeds with the
 * legacy members converted by GetOldItemSeeds.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data.Stored.Camera;
using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
using Nornerio.Bamboo.Prop.Data.Stored.Halo;
using Nornerio.Bamboo.Prop.Data.Stored.Honor;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    [Serializable]
    public class StoredItemSeedHub : AStoredItemHub<StoredItemSeed>
    {
        /// <summary>
        /// GetOldItemSeeds still reads these legacy arrays. Unlike StoredItemHub, this hub has no
        /// numbered halo slots.
        /// </summary>
        [Obsolete("即将废弃，请用GetSafeItemSeeds")]
        [CommField("user/halos")]
        public HaloItemSeed[] Halos;

        [Obsolete("即将废弃，请用GetSafeItemSeeds")] [CommField("user/honors")]
        public HonorItemSeed[] Honors;

        [Obsolete("即将废弃，请用GetSafeItemSeeds")]
        [CommField("user/game-actions")]
        public GameActionItemSeed[] GameActions { get; set; }

        [Obsolete("即将废弃，请用GetSafeItemSeeds")]
        [CommField("user/cameras")]
        public CameraItemSeed[] Cameras;

        [CommField("user/items")]
        public IUserItemSeed[] itemSeeds;

        public static Edn AllKeysToPull()
        {
            return EdnHelper.GeneratePullStr<StoredItemSeedHub>(true);
        }
    }
}
