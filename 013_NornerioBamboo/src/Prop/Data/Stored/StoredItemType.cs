using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data.Stored
{
    /// <summary>
    /// Store item types by keyword. Null (0) has no keyword. The rest are numbered implicitly in
    /// declaration order, which is not the order used in Kw.NsStoreType, so adding a member
    /// anywhere but the end renumbers the ones after it.
    /// </summary>
    public enum StoredItemType
    {
        Null = 0,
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
    }
}
