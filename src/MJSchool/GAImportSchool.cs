/*
 * Sends analytics design events for the school mode, all under the school category. Each public
 * method names one event, and the private helpers put the game type and mode ahead of its labels,
 * passing a numeric value when the event carries one.
 */
using System.Linq;
using cn.sharesdk.unity3d;

namespace MJSchool
{
    /// <summary>
    /// MJSchool进入游戏
    /// </summary>
    public class GAImportSchool : GAImportBase
    {
        private const string SchoolCategory = "school";

        private static void SchoolEvent(GameType gameType, Mode mode, params string[] fields)
        {
            // For EnterSchool the labels become game type, mode, then enter.
            string[] all = new[] {gameType.ToString(), mode.ToString()}.Concat(fields).ToArray();
            RecordDesignEventByCategory(SchoolCategory, all);
        }

        private static void SchoolEvent(GameType gameType, Mode mode, float value, params string[] fields)
        {
            string[] all = new[] {gameType.ToString(), mode.ToString()}.Concat(fields).ToArray();
            RecordDesignEventByCategory(value, SchoolCategory, all);
        }

        /// <summary>
        /// 进入游戏
        /// </summary>
        public static void EnterSchool(GameType gameType, Mode mode)
        {
            SchoolEvent(gameType, mode, "enter");
        }

        /// <summary>
        /// 一轮游戏结束
        /// </summary>
        public static void GameCount(GameType gameType, Mode mode)
        {
            SchoolEvent(gameType, mode, "gameCount");
        }

        /// <summary>
        /// 一轮游戏经历的时间
        /// </summary>
        public static void GameTime(GameType gameType, Mode mode, float elapsed)
        {
            SchoolEvent(gameType, mode, elapsed, "gameElapsed");
        }

        /// <summary>
        /// 每一关的经历时间
        /// </summary>
        public static void LevelTime(GameType gameType, Mode mode, int level, float elapsed)
        {
            // Level 3 adds the labels levelElapsed and Lv3 after game type and mode.
            SchoolEvent(gameType, mode, elapsed, "levelElapsed", $"Lv{level}");
        }

        /// <summary>
        /// 分享
        /// </summary>
        public static void Share(GameType gameType, Mode mode, PlatformType platform)
        {
            SchoolEvent(gameType, mode, "share", platform.ToString());
        }

        /// <summary>
        /// 回答对题目数目
        /// </summary>
        public static void CorrectCount(GameType gameType, Mode mode, int correctNum)
        {
            // Sent twice: once with the count as the value under correct and average, and once
            // with the count as a label, so each count is recorded as its own event.
            SchoolEvent(gameType, mode, correctNum, "correct", "average");
            SchoolEvent(gameType, mode, "correct", correctNum.ToString());
        }

        /// <summary>
        /// 没有完成本次游戏，跳转到“退出游戏”界面前完成了的关卡数  
        /// </summary>
        public static void LevelCountBeforeQuit(GameType gameType, Mode mode, int levelCount)
        {
            // The level count goes in as the event value.
            SchoolEvent(gameType, mode, levelCount, "levelsBeforeQuit");
        }
    }
}
