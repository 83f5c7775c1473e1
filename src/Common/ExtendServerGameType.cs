/*
 * Converts between the ServerGameType and GameType enums through one shared table of pairs, and
 * builds display names for server game types and game hyperlinks. Each conversion first maps the
 * members that have no counterpart to Unknown, then searches the table in order with First, so a
 * member that is neither special-cased nor listed throws InvalidOperationException. Display names
 * come from the game config's short name and fall back to the enum member's name.
 */
using System.Linq;
using ExtSystem;
using Nornerio.Bamboo.Extensions.StringExtensionMethods;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Exceptions;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using JetBrains.Annotations;

namespace Common
{
    public static class ExtendServerGameType
    {
        /// <summary>
        /// Each entry pairs members with the same name; a game added to both enums needs an entry
        /// here, or both conversions throw for it.
        /// </summary>
        private static readonly (ServerGameType, GameType)[] GameTypeAndServerGameTypePairs =
        {
            (ServerGameType.PHZ, GameType.PHZ),
            (ServerGameType.HGW, GameType.HGW),
            (ServerGameType.BYZP, GameType.BYZP),
            (ServerGameType.CSMJ, GameType.CSMJ),
            (ServerGameType.NCMJ, GameType.NCMJ),
            (ServerGameType.MITEDEX, GameType.MITEDEX),
            (ServerGameType.HZZZMJ, GameType.HZZZMJ),
            (ServerGameType.PDK, GameType.PDK),
            (ServerGameType.PDK15, GameType.PDK15),
            (ServerGameType.EQW, GameType.EQW),
            (ServerGameType.SREQW, GameType.SREQW),
            (ServerGameType.SDH, GameType.SDH),
            (ServerGameType.EDH, GameType.EDH),
            (ServerGameType.NCGZ, GameType.NCGZ),
            (ServerGameType.SITUAN, GameType.SITUAN),
            (ServerGameType.DDZ, GameType.DDZ),
            (ServerGameType.XIAOXIAOLE, GameType.XIAOXIAOLE),
            (ServerGameType.JIBUQI, GameType.JIBUQI),
        };

        public static GameType ToGameType(this ServerGameType serverGameType)
        {
            // These server types have no table entry, so they are answered before the search.
            if (serverGameType == ServerGameType.Unknown || serverGameType == ServerGameType.NCWD
                || serverGameType == ServerGameType.KVKDG || serverGameType == ServerGameType.NCKDG)
            {
                 return GameType.Unknown;
            }
            return GameTypeAndServerGameTypePairs.First(p => p.Item1 == serverGameType).Item2;
        }
        
        public static ServerGameType ToServerGameType(this GameType gameType)
        {
            // ALL has no single server counterpart, so it maps to Unknown, as Unknown itself does.
            if(gameType == GameType.Unknown || gameType == GameType.ALL)
            {
                return ServerGameType.Unknown;
            }
            return GameTypeAndServerGameTypePairs.First(p => p.Item2 == gameType).Item1;
        }
        
        public static string ToFriendlyName(this ServerGameType type)
        {
            // A missing config or a null ShortGameName falls back to the member name, so PDK with
            // no config yields "PDK".
            return GameConfig.Instance().GetConfig(GameSigns.GetGameSign(type))?.ShortGameName ?? type.ToString();
        }

        public static string ToFriendlyName(this GameHyperlink game)
        {
            // The server name follows the friendly name with no separator.
            return $"{ToFriendlyName(game.gameType)}{game.serverName}";
        }
    }
}
