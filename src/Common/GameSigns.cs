using UnityEngine;
using Components.EditorExtension;
using System;

namespace Common
{
    /// <summary>
    /// 列举配置的游戏标识与服务器使用的游戏标识
    /// </summary>
    public class GameSigns
    {
        // 注意：游戏标识区分大小写，为保证大小一致，请一律采用大写

        /// <summary>
        /// 大Home的游戏标识
        /// </summary>
        public const string Home = "3DHJD";

        /// <summary>
        /// 2D黄金岛的游戏标识
        /// </summary>
        public const string NORNERIO2D = "2DHJD";

        /// <summary>
        /// 跑得快的游戏标识
        /// </summary>
        public const string PDK = "3DPDK";

        /// <summary>
        /// 十五张跑得快的游戏标识
        /// </summary>
        public const string PDK15 = "3DPDK15";

        /// <summary>
        /// 跑胡子的游戏标识
        /// </summary>
        public const string PHZ = "3DPHZ";

        /// <summary>
        /// 红十的游戏标识
        /// </summary>
        public const string HGW = "3DHGW";

        /// <summary>
        /// 百变抓拍的游戏标识
        /// </summary>
        public const string BYZP = "3DBYZP";

        /// <summary>
        /// 长沙麻将的游戏标识
        /// </summary>
        public const string CSMJ = "3DCSMJ";

        /// <summary>
        /// 208张麻将的游戏标识
        /// </summary>
        public const string EDH = "3DEDH";

        /// <summary>
        /// 108张势均力敌的游戏标识
        /// </summary>
        public const string SDH = "3DSDH";

        /// <summary>
        /// 二人走A的游戏标识
        /// </summary>
        public const string NCGZ = "3DNCGZ";

        /// <summary>
        /// 二人沙二江西偎射的游戏标识
        /// </summary>
        public const string SREQW = "3DSREQW";

        /// <summary>
        /// 四川转转的游戏标识
        /// </summary>
        public const string SITUAN = "3DSITUAN";

        /// <summary>
        /// 斗地主的游戏标识
        /// </summary>
        public const string DDZ = "3DDDZ";

        /// <summary>
        /// 推倒胡的游戏标识
        /// </summary>
        public const string NCMJ = "3DNCMJ";

        /// <summary>
        /// 江西二七王的游戏标识
        /// </summary>
        public const string EQW = "3DEQW";

        /// <summary>
        /// 转转麻将的游戏标识
        /// </summary>
        public const string MITEDEX = "3DMITEDEX";

        /// <summary>
        /// 红中转转麻将的游戏标识
        /// </summary>
        public const string HZZZMJ = "3DHZZZMJ";

        /// <summary>
        /// 麻将学院的游戏标识
        /// </summary>
        public const string MJSchool = "MJSCHOOL";

        /// <summary>
        /// 确定玩法标识是否是麻将
        /// </summary>
        /// <param name="gameSign">玩法标识</param>
        /// <returns>true-麻将，false-不是麻将</returns>
        public static bool IsMahjoneGame(string gameSign)
        {
            // Only these five signs count as mahjong. EDH, SDH and the rest fall through to false,
            // and the comparison is case-sensitive, so a lower-case sign is never treated as
            // mahjong.
            return gameSign == CSMJ || gameSign == MITEDEX || gameSign == HZZZMJ || gameSign == NCMJ || gameSign == MJSchool;
        }

        static string FormatGameSign(string gameSign)
        {
            // Null or empty input returns null, so the callers map it to their own Unknown value.
            if (string.IsNullOrEmpty(gameSign))
            {
                return null;
            }

            // Upper-casing comes first so the result matches the upper-case enum member names,
            // e.g. "3dcsmj" becomes "CSMJ".
            gameSign = gameSign.ToUpper();

            // Only one leading "3D" is removed, e.g. "3DDDZ" becomes "DDZ", not an empty string.
            // "MJSCHOOL" has no prefix and passes through unchanged.
            if (gameSign.StartsWith("3D", StringComparison.OrdinalIgnoreCase))
            {
                gameSign = gameSign.Substring(2);
            }

            return gameSign;
        }

        /// <summary>
        /// 将一个服务器认识的游戏标识转成游戏类型
        /// </summary>
        /// <param name="gameSign">服务器识别的游戏标识</param>
        /// <returns>游戏类型</returns>
        public static GameType Parse(string gameSign)
        {
            // "3D" is stripped here because enum member names carry no prefix.
            gameSign = FormatGameSign(gameSign);

            if (string.IsNullOrEmpty(gameSign))
            {
                return GameType.Unknown;
            }

            // Enum.Parse also accepts numeric strings, so a sign like "5" yields the member with
            // that value instead of Unknown. Names that match no member throw, and that is mapped
            // to Unknown.
            try
            {
                return (GameType)Enum.Parse(typeof(GameType), gameSign);
            }
            catch
            {
                return GameType.Unknown;
            }
        }

        /// <summary>
        /// 将一个服务器认识的游戏标识转成服务器游戏类型
        /// </summary>
        /// <param name="gameSign">服务器识别的游戏标识</param>
        /// <returns>游戏类型</returns>
        public static Nornerio.Bamboo.Prop.Data.ServerGameType ParseServerGameType(string gameSign)
        {
            // The normalisation is the same as in Parse, so a sign with or without "3D" resolves
            // to the same server type.
            gameSign = FormatGameSign(gameSign);

            if (string.IsNullOrEmpty(gameSign))
            {
                return Nornerio.Bamboo.Prop.Data.ServerGameType.Unknown;
            }

            try
            {
                return (Nornerio.Bamboo.Prop.Data.ServerGameType)Enum.Parse(typeof(Nornerio.Bamboo.Prop.Data.ServerGameType), gameSign);
            }
            catch
            {
                return Nornerio.Bamboo.Prop.Data.ServerGameType.Unknown;
            }
        }

        /// <summary>
        /// 将服务器的游戏类型转成通用游戏标识
        /// </summary>
        /// <param name="serverGameType">服务器的游戏类型</param>
        /// <returns>通用的游戏标识</returns>
        public static string FromServerGameType(string serverGameType)
        {
            // MJSchool is the only sign with no "3D" prefix. Every other server type gets "3D"
            // prepended, e.g. "csmj" becomes "3DCSMJ". A null argument throws here.
            return serverGameType.Equals(MJSchool, StringComparison.OrdinalIgnoreCase) ? serverGameType.ToUpper() : "3D" + serverGameType.ToUpper();
        }


        /// <summary>
        /// 将服务器的游戏类型转成通用游戏标识
        /// </summary>
        /// <param name="serverGameType">服务器的游戏类型</param>
        /// <returns>通用的游戏标识</returns>
        public static string GetGameSign(Nornerio.Bamboo.Prop.Data.ServerGameType serverGameType)
        {
            // The enum name is routed through FromServerGameType so that the MJSchool exception
            // applies here as well.
            return FromServerGameType(serverGameType.ToString());
        }

        /// <summary>
        /// 从游戏类型获得游戏标识
        /// </summary>
        /// <param name="gameType">游戏类型</param>
        /// <returns>游戏标识</returns>
        public static string GetGameSign(GameType gameType)
        {
            // Unlike FromServerGameType, this always prepends "3D", so a GameType named MJSCHOOL
            // would produce "3DMJSCHOOL".
            return "3D" + gameType.ToString();
        }

        /// <summary>
        /// 判断游戏标识是否相同
        /// </summary>
        /// <param name="game1">游戏标识1</param>
        /// <param name="game2">游戏标识2</param>
        /// <returns>true-标识相同，false-标识不相同</returns>
        public static bool IsSame(string game1, string game2)
        {
            // The comparison ignores case and the "3D" prefix. Any two signs that both parse to
            // Unknown also compare equal, including null against an unrecognised sign.
            return Parse(game1) == Parse(game2);
        }

        /// <summary>
        /// This is the list of game types offered for display. Home, 2D and MJSchool are absent;
        /// GetAllReleaseGameSign appends NORNERIO2D separately.
        /// </summary>
        public static GameType[] GameTypes = new[] { GameType.PHZ, GameType.HGW, GameType.BYZP, GameType.CSMJ,
            GameType.NCMJ, GameType.MITEDEX, GameType.HZZZMJ, GameType.PDK, GameType.PDK15, GameType.EQW,
            GameType.SREQW, GameType.SDH, GameType.NCGZ, GameType.SITUAN, GameType.DDZ, GameType.EDH };
    }
}
