/*
 * Base for holders of a user's stored items. There is one slot of type T for each table, clothing,
 * avatar, room-theme and countdown-timer key, plus avatar gender, honor experience and per-game
 * items. T must be a class, so an empty slot can be null. Each slot of type T is marked obsolete,
 * and its message points to GetSafeItems or GetSafeItemSeeds.
 */
using System;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    public abstract class AStoredItemHub<T> where T : class, IStoredItem
    {
        /// <summary>
        /// Like every field here, this is NonSerialized, so binary serialization leaves it out.
        /// </summary>
        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/table-top-mat")]
        public T tableTopMat;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/table-top-img")]
        public T tableTopImg;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/table-edge-mat")]
        public T tableEdgeMat;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/table-edge-img")]
        public T tableEdgeImg;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/table-atmosphere")]
        public T tableAtmosphere;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/clothes-upper")]
        public T clothesUpper;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/clothes-lower")]
        public T clothesLower;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/avatar-hair")]
        public T avatarHair;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/avatar-face")]
        public T avatarFace;

        /// <summary>
        /// Gender, honor experience and per-game items are not obsolete and have their own types
        /// rather than T.
        /// </summary>
        [NonSerialized]
        [CommField("user/avatar-gender")]
        public StoredAvatarGenderType avatarGender;

        [NonSerialized]
        [CommField("user/honor-experience")]
        public long honorExperience;

        [NonSerialized]
        [CommField("user/games")]
        public GameStoredItem[] gameStoredItem;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/room-theme")]
        public T roomTheme;

        [NonSerialized]
        [Obsolete("即将废弃，请用GetSafeItems或GetSafeItemSeeds")]
        [CommField("user/countdown-timer")]
        public T countdownTimer;
    }
}
