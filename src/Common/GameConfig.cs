using UnityEngine;
using Components.EditorExtension;
using System.Collections.Generic;
using System.Linq;
using GameBase;
using Components;
using Nornerio.Bamboo;
using MJSchool;
#if UNITY_2017_3_OR_NEWER
using UnityEngine.U2D;
#else
using UnityEngine.Sprites;
#endif

namespace Common
{
    [CreateAssetMenu(fileName = "GameConfig.asset")]
    public class GameConfig : ScriptableObject
    {
        /// <summary>
        /// PrefabFolder下的文件名
        /// </summary>
        private const string PrefabPath = "GameConfig";

        [ShowAs("公共配置")]
        [SerializeField]
        private AppConfig appConfig;
        [Header("玩法配置")]
        [SerializeField]
        private List<ConfigItem> Item = new List<ConfigItem>();

        [System.Serializable]
        public class PrivateConfig
        {
            public string name;
            public string value;
        }

        [System.Serializable]
        public class ConfigBase
        {
            /// <summary>
            /// 游戏名字
            /// </summary>
            [ShowAs("名称")] public string GameName;
            /// <summary>
            /// 游戏约定，必须确保与服务器一致
            /// </summary>
            [ShowAs("标识")] public string GameSign;
            /// <summary>
            /// 游戏完全更新的版本
            /// </summary>
            [ShowAs("版本号")] public string Version;

            public string UpdateSign
            {
                get { return GameSign.Substring(2).ToLower(); }
            }

            public string ShortGameName
            {
                get
                {
                    if (GameName.StartsWith("黄金岛"))
                    {
                        return GameName.Substring("黄金岛".Length);
                    }
                    return GameName;
                }
            }
        }

        [System.Serializable]
        public class AppConfig : ConfigBase
        {
            /// <summary>
            /// 版本的大纲，在App更新会显示的内容
            /// </summary>
            [ShowAs("更新提示")]
            [Tooltip("提示用户更新版本时的新版本内容介绍")]
            public string UpdateTips;

            /// <summary>
            /// 支持热更的起始版本
            /// </summary>
            [Header("Android支持热更的起始版本号")]
            [ShowAs("热更版本号")]
            [Tooltip("热更方案不支持更新android层的内容(jar包/Manifest.xml配置等)，如有变动，需更新为新的版本号")]
            public string HotUpdateVersion;

            /// <summary>
            /// Logo集合
            /// </summary>
            [ShowAs("Logo图集")]
            public SpriteAtlas LogoAtlas;

            /// <summary>
            /// 系统工具的诞生由于平台隐私更新，需要用户同意隐私协议
            /// 该内容在系统工具替我们管理，游戏只需要求系统工具弹出协议同意界面
            /// 所以系统工具需要知道本游戏的协议说明
            /// </summary>
            [ShowAs("隐私协议")]
            public PrivacyPolicy PrivacyPolicy;
        }

        [System.Serializable]
        public class PrivacyPolicy
        {
            /// <summary>
            /// 协议内容
            /// </summary>
            [Header("协议内容")]
            [TextArea]
            public string Description;
            /// <summary>
            /// 内容版本号
            /// </summary>
            [ShowAs("协议内容版本号")]
            public string Version;
        }

        [System.Serializable]
        public class ConfigItem : ConfigBase
        {
            /// <summary>
            /// 游戏房间人数
            /// </summary>
            public int RoomPlayerCount;
            /// <summary>
            /// 游戏帮助页面链接
            /// </summary>
            public string HelpUrl;

            /// <summary>
            /// 玩法私有参数配置
            /// 通过getPrivateConfigValue("paramName")获取参数值
            /// </summary>
            public List<PrivateConfig> privateConfig;

            /// <summary>
            /// 该方法使用时必须确认喻示着指定的玩法或功能有该参数配置
            /// </summary>
            /// <param name="name">private config值的参数名</param>
            /// <returns>玩法配置参数值</returns>
            public string getPrivateConfigValue(string name)
            {
                PrivateConfig config = privateConfig.Find(c => { return c.name == name; });
                if (config == null)
                {
                    return null;
                }
                return config.value;
            }
        }

        public AppConfig App { get { return appConfig; } }

        /// <summary>
        /// 通过游戏类型获取标识
        /// </summary>
        /// <param name="gameName">游戏类型</param>
        /// <returns>标识</returns>
        public string GetGameSignByGameName(string gameName)
        {
            if (appConfig.GameName == gameName)
            {
                return appConfig.GameSign;
            }

            foreach (var v in Item)
            {
                if (v.GameName == gameName)
                {
                    return v.GameSign;
                }
            }

            return null;
        }

        /// <summary>
        /// 获取玩法配置信息
        /// </summary>
        /// <param name="gameSign">玩法标识</param>
        /// <param name="item">玩法配置信息</param>
        /// <returns>true-有该玩法，false-没有该玩法</returns>
        public bool TryGetConfig(string gameSign, out ConfigItem item)
        {
            return (item = GetGameConfig(gameSign)) != null;
        }

        /// <summary>
        /// 获取玩法对应的游戏配置
        /// </summary>
        /// <param name="gameSign">标识</param>
        /// <returns>游戏配置</returns>
        public ConfigItem GetGameConfig(string gameSign)
        {
            foreach (var v in Item)
            {
                if (v.GameSign == gameSign)
                {
                    return v;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取玩法对应的游戏配置
        /// </summary>
        /// <param name="gameSign"></param>
        /// <returns></returns>
        public ConfigBase GetConfig(string gameSign)
        {
            if (gameSign.Equals(GameSigns.Home))
            {
                return appConfig;
            }

            return GetGameConfig(gameSign);
        }

        #region 单例

        private static GameConfig s_instance;

        public static GameConfig Instance()
        {
            if (s_instance == null)
            {
                s_instance = Resources.Load<GameConfig>(PrefabPath);
            }
            return s_instance;
        }

        public Sprite GetLogoSprite(string gameSign)
        {
            return appConfig.LogoAtlas.GetSprite(gameSign);
        }

        /// <summary>
        /// 获取玩法的logo图
        /// </summary>
        /// <param name="gameSign"></param>
        private byte[] GetLogoData(string gameSign)
        {
            Sprite spr = GetLogoSprite(gameSign);
            Rect r = spr.textureRect;
            Texture2D texture = new Texture2D((int)r.width, (int)r.height);
            Color[] pixels = spr.texture.GetPixels((int)r.x, (int)r.y, (int)r.width, (int)r.height);
            texture.SetPixels(pixels);
            texture.Apply();
            
            return texture.EncodeToPNG();
        }

        /// <summary>
        /// 获取玩法Logo是否缓存已经确认
        /// </summary>
        /// <param name="gameSign">标识</param>
        /// <returns>路径</returns>
        public string GetLogoPath(string gameSign)
        {
            var fileName = string.Format("{0}.png", gameSign);

            if (!CacheHelper.ContainCache(fileName))
            {
                CacheHelper.WriteCache(GetLogoData(gameSign), fileName);
            }

            return CacheHelper.GetFullPath(fileName, "cache");
        }
        #endregion

        /// <summary>
        /// 获取所有应该外显的游戏标识
        /// 目前除了上线功能里的游戏以外，大Home也是要外显的
        /// 这样的逻辑可能有点问题，也许应该从配置表里将大Home给过滤掉，
        /// 但是应产品建议大Home目前作为一种特殊的功能列表展示，所以此处特例了
        /// </summary>
        /// <returns>标识数组</returns>
        public string[] GetAllReleaseGameSign()
        {
            return GameSigns.GameTypes
                .Select(v => GameSigns.GetGameSign(v))
                .Append(GameSigns.NORNERIO2D)
                .Where(FeatureConfig.IsGameCanShow)
                .ToArray();
        }

        #region Inspector窗口使用的按钮方法

        [Cheers.ClickMe]
        private void CheckPrivateConfigs()
        {
            Item.Where(i => i.privateConfig.Any())
                .Select(i => (i.GameSign, i.privateConfig.Select(pc => (pc.name + "=" + pc.value)).Format(", ")));
        }

        [Cheers.ClickMe]
        private void CheckHelpUrl()
        {
            Item.Where(i => !i.HelpUrl.EndsWith($"www.gamehelp.example/guide/rule/embed_{i.UpdateSign}.html", System.StringComparison.OrdinalIgnoreCase))
                .Select(i => (i.GameSign, i.HelpUrl));
        }

        [Cheers.ClickMe]
        private void Update()
        {
        }

        #endregion
    }
}
