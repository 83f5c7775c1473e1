/*
 * Records where the user currently is, as scene type, game type and server game name;
 * HyperlinkMatcher compares game links against it.
 */
using Common;

namespace Components.DataCenter
{
    public class UserScene
    {
        /// <summary>
        /// 场景类型：例如大厅、房间、游戏等...
        /// </summary>
        public SceneType SceneType { get; set; }
        /// <summary>
        /// 游戏类型
        /// </summary>
        public GameType GameType { get; set; }
        public string ServerGameName { get; set; }

        public bool IsInGame { get { return SceneType == SceneType.RoomScene; } }
    }
}
