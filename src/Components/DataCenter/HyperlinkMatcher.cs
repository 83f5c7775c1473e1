/*
 * Checks whether a hyperlink points at the game the user is currently in. Only game hyperlinks can
 * match, and a game hyperlink with no server name matches any server of the right game type.
 */
using Common;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Hyperlink;
using Nornerio.Bamboo.Hyperlink.Types;

namespace Components.DataCenter
{
    //匹配游戏之间的跳转 
    public static class HyperlinkMatcher
    {
        public static  bool IsMatch(this GlobalDataCenter database, IHyperlink hyperlink)
        {
            if (hyperlink == null) { return false; }

            if (hyperlink is GameHyperlink game)
            {
                // NowUserScene must be set before this is called.
                return database.NowUserScene.IsMatch(game);
            }
            return false;
        }

        public static bool IsMatch(this UserScene userScene, GameHyperlink game)
        {
            if (game.gameType.ToGameType() != userScene.GameType) { return false; }

            if (game.serverName != null && game.serverName != userScene.ServerGameName)
            {
                return false;
            }

            return true;
        }
    }

    public class LittleTaskInfo
    {
        public GameType GameType;
        public int TargetCount;
        public long LimitedTime;
    }
}
