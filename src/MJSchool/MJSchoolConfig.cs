/*
 * Holds the school-mode settings as a Unity asset loaded from Resources. Each GameConfig pairs a
 * game type with a SchoolConfig of daily play-time settings, and each SchoolConfig holds one
 * ModeConfig per Mode, indexed by the mode's integer value. A ModeConfig lists its question
 * settings and honor names, and QuestionConfig checks which answer counts are allowed.
 */
using System;
using Common.Tools;
using UnityEngine;

namespace MJSchool
{
    /// <summary>
    /// MJSchool配置
    /// </summary>
    [CreateAssetMenu(menuName = "麻神学院配置", fileName = "MJSchoolConfig")]
    public class MJSchoolConfig : ScriptableObject
    {
        private const string PrefabPath = "MJSchoolConfig";
        public const string MJSchoolCanPlayTime = "MJSchoolCanPlayTime";
        public const string MJSchoolIsFirstPlay = "MJSchoolIsFirstPlay";
        private static MJSchoolConfig _instance;

        public GameConfig[] configs;

        public SchoolConfig GetConfig(GameType type)
        {
            // Returns the first entry whose game type matches, or null when none does.
            for (int i = 0; i < configs.Length; i++)
            {
                if (type == configs[i].gameType)
                {
                    return configs[i].schoolConfig;
                }
            }

            return null;
        }

        public string GetGameName(GameType gameType)
        {
            // The lookup key comes from GetGameSign, which maps only CSMJ; an empty name is
            // returned when Configs finds nothing.
            var value = Configs.GetGameConfig(GetGameSign(gameType));
            if (value != null)
            {
                return value.GameName;
            }

            return "";
        }

        private static string GetGameSign(GameType gameType)
        {
            switch (gameType)
            {
                case GameType.CSMJ:
                    return "3DCSMJ";
            }

            return "";
        }

        public static MJSchoolConfig Instance
        {
            get
            {
                // Loaded on first access and cached; Release clears the cache so the next access
                // loads the asset again.
                if (_instance == null)
                {
                    _instance = Resources.Load<MJSchoolConfig>(PrefabPath);
                }
                return _instance;
            }
        }


        public static void Release()
        {
            _instance = null;
        }
    }

    [Serializable]
    public class GameConfig
    {
        public GameType gameType;
        public SchoolConfig schoolConfig;
    }
    
    [Serializable]
    public class SchoolConfig
    {
        public int CanPlayTimePerDay = 5;
        public int MaxCanPlayTimePerDay = 100;
        public int FirstQuestionWaitTime = 3;
        public int InviteAddPlayTime = 3;
        public int OpenDeviladdPlayTime = 2;
        
        /// <summary>
        /// 各个模式对应的配置
        /// </summary>
        [ArrayLabel(typeof(Mode))]
        public ModeConfig[] Modes = new ModeConfig[2];
        
        /// <summary>
        /// 获取指定模式配置
        /// </summary>
        /// <param name="mode">模式</param>
        public ModeConfig this[Mode mode]
        {
            get
            {
                int index = (int) mode;
                if (index < 0 || index >= Modes.Length)
                {
                    PrettyLog.Error("No config for mode {0}", mode);
                    return null;
                }
                return Modes[index];
            }
        }

        public ModelOpenScore[] ModelOpenScores;
    }

    [Serializable]
    public class ModeConfig
    {
        public int TotalQuestionCount = 5;
        public int QuestionCountDownTime = 30;
        public QuestionConfig[] QuestionConfigs;

        public HonorNameConfig[] HonorNameConfigs;
    }

    [Serializable]
    public class QuestionConfig
    {
        public int minAnswerCount;
        public int maxAnswerCount;

        /// <summary>
        /// 是否是有效的指定数目的答案选项
        /// </summary>
        /// <param name="answerCount">指定的数目，-1：自由选择</param>
        public bool IsValidAnswerCount(int answerCount)
        {
            // Minimums below 2 are raised to 2 and a maximum below 2 means no upper limit: min 0
            // and max 0 accept 2 or more, min 3 and max 4 accept only 3 and 4.
            int minCount = Mathf.Max(minAnswerCount, 2);
            int maxCount = maxAnswerCount < 2 ? int.MaxValue : maxAnswerCount;
            // A bad configuration is only logged; with min above max no count passes.
            if (minCount > maxCount)
            {
                PrettyLog.Error("无效的答案数目配置：最少题目数 > 最大题目数");
            }
            return answerCount >= minCount && answerCount <= maxCount;
        }

        public int score = 200;
    }

    [Serializable]
    public class ModelOpenScore
    {
        public Mode mode;
        public int needPreModeScore;
    }

    [Serializable]
    public class HonorNameConfig
    {
        public int Score;
        public string HonorName;
    }
}
