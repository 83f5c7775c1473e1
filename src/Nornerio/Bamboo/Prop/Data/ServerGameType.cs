using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    /// <summary>
    /// Maps server game keys to fixed numbers. The numbers do not follow the order in
    /// Kw.ServerGame; for example JiBuQi is 20 and MsxyEasy is 18.
    /// </summary>
    public enum ServerGameType
    {
        /// <summary>
        /// Unknown (0) has no keyword and is the value left when the key is not recognized.
        /// </summary>
        Unknown = 0,
        [CommField(Kw.ServerGame.PHZ)] PHZ = 1,
        [CommField(Kw.ServerGame.HGW)] HGW = 2,
        [CommField(Kw.ServerGame.BYZP)] BYZP = 3,
        [CommField(Kw.ServerGame.CSMJ)] CSMJ = 4,
        [CommField(Kw.ServerGame.NCMJ)] NCMJ = 5,
        [CommField(Kw.ServerGame.MITEDEX)] MITEDEX = 6,
        [CommField(Kw.ServerGame.HZZZMJ)] HZZZMJ = 7,
        [CommField(Kw.ServerGame.PDK)] PDK = 8,
        [CommField(Kw.ServerGame.PDK15)] PDK15 = 9,
        [CommField(Kw.ServerGame.EQW)] EQW = 10,
        [CommField(Kw.ServerGame.SREQW)] SREQW = 11,
        [CommField(Kw.ServerGame.SDH)] SDH = 12,
        [CommField(Kw.ServerGame.EDH)] EDH = 13,
        [CommField(Kw.ServerGame.NCGZ)] NCGZ = 14,
        [CommField(Kw.ServerGame.SITUAN)] SITUAN = 15,
        [CommField(Kw.ServerGame.DDZ)] DDZ = 16,
        [CommField(Kw.ServerGame.XiaoXiaoLe)] XiaoXiaoLe = 17,
        [CommField(Kw.ServerGame.MsxyEasy)] MsxyEasy = 18,
        [CommField(Kw.ServerGame.MsxyDevil)] MsxyDevil = 19,
        [CommField(Kw.ServerGame.JiBuQi)] JiBuQi = 20,
        [CommField(Kw.ServerGame.Hall)] Hall = 21,

        // Games the server knows that have no keyword here: they take free values after it.
        AnPai = 24,
        GamePK = 25,
        NCWD = 26,
        KVKDG = 27,
        NCKDG = 28,
        ServerGameTypeStarBoy = 29,
        ServerGameType_Team = 30,
        JianKang = 31,
        HundredZeroSixEightChess = 32,

        // The same values under the names other callers use. GameSigns builds a sign from the
        // upper-cased name, so an alias must not change it.
        XIAOXIAOLE = XiaoXiaoLe,
        JIBUQI = JiBuQi,
    }
}
