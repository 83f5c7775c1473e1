/*
 * Maps a user's stored items from keyed data. The data has four parts: fixed per-type slots
 * inherited from AStoredItemHub, legacy per-kind arrays, ten numbered halo slots and the newer
 * items list. GetSafeItems combines items with the legacy members converted by GetOldItems, so
 * code reading this hub should go through it rather than the fields.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Nornerio.Bamboo.Base;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data.Stored.Camera;
using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
using Nornerio.Bamboo.Prop.Data.Stored.Halo;
using Nornerio.Bamboo.Prop.Data.Stored.Honor;
using Robertluo;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    [Serializable]
    public class StoredItemHub : AStoredItemHub<StoredItem>
    {
        /// <summary>
        /// The obsolete arrays still feed GetOldItems, so removing one drops those items from
        /// GetSafeItems.
        /// </summary>
        [Obsolete("即将废弃，请用GetSafeItems")]
        [CommField("user/halos")]
        public HaloItem[] Halos;

        [Obsolete("即将废弃，请用GetSafeItems")] [CommField("user/honors")]
        public HonorItem[] Honors;

        [Obsolete("即将废弃，请用GetSafeItems")]
        [CommField("user/game-actions")]
        public GameActionItem[] GameActions { get; set; }

        [Obsolete("即将废弃，请用GetSafeItems")]
        [CommField("user/cameras")]
        public CameraItem[] Cameras;

        [CommField("user/items")]
        public UserItem[] items;

        /// <summary>
        /// NonSerialized keeps the numbered halo slots out of binary serialization of this
        /// Serializable class, while their CommField keys still map them. GetOldHalos reads all ten
        /// slots.
        /// </summary>
        [NonSerialized] [CommField("user/halo-1")]
        public HaloItem halo1;

        [NonSerialized] [CommField("user/halo-2")]
        public HaloItem halo2;

        [NonSerialized] [CommField("user/halo-3")]
        public HaloItem halo3;

        [NonSerialized] [CommField("user/halo-4")]
        public HaloItem halo4;

        [NonSerialized] [CommField("user/halo-5")]
        public HaloItem halo5;

        [NonSerialized] [CommField("user/halo-6")]
        public HaloItem halo6;

        [NonSerialized] [CommField("user/halo-7")]
        public HaloItem halo7;

        [NonSerialized] [CommField("user/halo-8")]
        public HaloItem halo8;

        [NonSerialized] [CommField("user/halo-9")]
        public HaloItem halo9;

        [NonSerialized] [CommField("user/halo-10")]
        public HaloItem halo10;

        [ExcludeFromCodeCoverage]
        public static Edn AllKeysToPull()
        {
            return EdnHelper.GeneratePullStr<StoredItemHub>(true);
        }
    }
}
