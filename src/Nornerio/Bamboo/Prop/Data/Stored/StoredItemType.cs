/*
 * Numbers the kinds of stored item. Null is 0 and untagged; tableTopMat through chatRight take the
 * implicit values 1 to 17, and each carries a Kw.NsStoreType string. The alias block only repeats
 * those values, and the untagged kinds after it start at 18. IStoredItem and IUserItemSeed expose
 * an item's kind as this type.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    public enum StoredItemType
    {
        Null = 0,
        /// <summary>
        /// Values come from declaration order, not from the order in Kw.NsStoreType. halo is 10,
        /// before gameAction 11 and roomTheme 12, so inserting a member here shifts every later
        /// number.
        /// </summary>
        [CommField(Kw.NsStoreType.TableTopMat)] tableTopMat,
        [CommField(Kw.NsStoreType.TableTopImg)] tableTopImg,
        [CommField(Kw.NsStoreType.TableEdgeMat)]
        tableEdgeMat,
        [CommField(Kw.NsStoreType.TableEdgeImg)]
        tableEdgeImg,
        [CommField(Kw.NsStoreType.TableAtmosphere)]
        tableAtmosphere,
        [CommField(Kw.NsStoreType.ClothesUpper)]
        clothesUpper,
        [CommField(Kw.NsStoreType.ClothesLower)]
        clothesLower,
        [CommField(Kw.NsStoreType.AvatarHair)] avatarHair,
        [CommField(Kw.NsStoreType.AvatarFace)] avatarFace,
        [CommField(Kw.NsStoreType.Halo)] halo,
        [CommField(Kw.NsStoreType.GameAction)] gameAction,
        [CommField(Kw.NsStoreType.RoomTheme)] roomTheme,
        [CommField(Kw.NsStoreType.Honor)] honor,
        [CommField(Kw.NsStoreType.CountdownTimer)]
        countdownTimer,
        [CommField(Kw.NsStoreType.Camera)] camera,
        [CommField(Kw.NsStoreType.GameRight)]
        gameRight,
        [CommField(Kw.NsStoreType.ChatRight)]
        chatRight,

        // The same values under the names other callers use.
        Unknown = Null,
        UNKNOWN_TYPE = Null,
        MapLookAndFeel = tableTopMat,
        TABLE_TOP = tableTopMat,
        MapPattern = tableTopImg,
        TABLE_TOP_TEXTURE = tableTopImg,
        VoxRockAndFeel = tableEdgeMat,
        TABLE_FRAME = tableEdgeMat,
        TABLE_FRAME_TEXTURE = tableEdgeImg,
        ATMOSPHERIC_LIGHT = tableAtmosphere,
        TOP_DRESS = clothesUpper,
        Wardrobe_Clothes = clothesUpper,
        UNDER_DRESS = clothesLower,
        Wardrobe_Trousers = clothesLower,
        HAIR_STYLE = avatarHair,
        Wardrobe_Hair = avatarHair,
        AvatarFace = avatarFace,
        HAIR_FACE = avatarFace,
        Wardrobe_Face = avatarFace,
        AvatarHalo = halo,
        Halo = halo,
        HAIR_HALO = halo,
        GameAction = gameAction,
        USER_GAME_ACTION = gameAction,
        RoomTheme = roomTheme,
        HonorExperience = honor,
        Honor = honor,
        HONOR = honor,
        CountdownTimerProp = countdownTimer,
        COUNT_DOWN_PROP = countdownTimer,
        Camera = camera,
        USER_CAMERA = camera,
        GameRight = gameRight,
        ChatRight = chatRight,

        // Types no member above matches. The server's numbers for them are not known: they take
        // the next free values and have no keyword, so parsing never yields them.
        MonoRockAndFeel = chatRight + 1,
        /// <summary>
        /// MonoRockAndFeel is 18, so BottleBead is 19, PhotoFrame 20, and so on up to
        /// TABLE_DECORATION at 29.
        /// </summary>
        BottleBead,
        PhotoFrame,
        ThemePhotoFrame,
        AvatarSuit,
        AvatarPendants,
        AvatarHats,
        Charm,
        Letter,
        GameTicket,
        HUMAN_SHAPE_TEXT,
        TABLE_DECORATION,

        /// <summary>
        /// INVITE_TOOL and USER_EMOTICON alias gameRight 16 and chatRight 17.
        /// </summary>
        INVITE_TOOL = gameRight,
        USER_EMOTICON = chatRight,
        /// <summary>
        /// headBorderImage equals PhotoFrame, 20; an implicit member added after it would take 21
        /// and collide with ThemePhotoFrame.
        /// </summary>
        headBorderImage = PhotoFrame,
    }
}
