/*
 * Asset that lists talk lines per group of game types. GetTrashConfig parses a game sign and
 * returns the lines of the first group that includes that game.
 */
using Common;
using System;
using UnityEngine;

namespace Components.PlayerInfo
{
    /// <summary>
    /// 对话配置
    /// </summary>
    [CreateAssetMenu(fileName = "TrashTalkConfig")]
    public class TrashTalkConfig : ScriptableObject
    {
        [SerializeField]
        GameTrashConfig[] configs;

        /// <summary>
        /// 获取当前的对话配置
        /// </summary>
        public TrashTalk[] GetTrashConfig(string gameSign)
        {
            var gameType = Common.GameSigns.Parse(gameSign);
            foreach (GameTrashConfig config in configs)
            {
                if (Array.Exists(config.games, t =>
                   {
                       return t == gameType;
                   }))
                {
                    return config.TrashTalks;
                }
            }
            // When no group lists the game, this logs an error and returns null, so callers must
            // handle null.
            DebugWrapper.LogError($"错误：TrashTalkConfig配置表中找不到玩法为{gameType.ToString()}的闲话配置！");
            return null;

        }
    }

    [Serializable]
    public class GameTrashConfig
    {
        public GameType[] games;
        public TrashTalk[] TrashTalks;
    }
}
