/*
 * Answers feature and platform questions for the app from fixed platform flags, a fixed project
 * game sign and the application identifier. The platform rules combine the Is* flags. The project
 * rules compare game signs against the project sign or the one taken from the identifier.
 */
using System;
using UnityEngine;

namespace Components
{
    /// <summary>
    /// 功能配置：
    /// 功能支持 = 平台规则 + 项目规则
    /// 如果功能和平台强相关，则配置平台规则及其判定方法
    /// 如果功能和项目强相关，则配置项目规则
    /// 如果功能和平台+项目都相关，则平台规则+项目规则
    /// 
    /// 仅此一处需要直接引用或拷贝修改，其之后代码均不直接引用此处
    /// </summary>
    public static class FeatureConfig
    {
        // 通用：指定平台或所有平台均有效
        public static bool IsInPlatformRange(string[] platforms)
        {
            // In the editor every platform list passes. Outside it, a null list means "all
            // platforms".
            if (IsInEditor) // for development/debug
                return true;
            if (platforms == null)
                return true;
            foreach (var platform in platforms)
            {
                // Matching is exact and case-sensitive. An entry such as "Windows" or an unknown
                // name never matches.
                if ((platform == "windows" && IsWindows)
                    || (platform == "ios" && IsIOS)
                    || (platform == "android" && IsAndroid)
                    || (platform == "mac" && IsMacOS)
                   )
                    return true;
            }
            return false;
        }

        public static bool IsPlatformNeedCheckUpdate { get { return IsWindows || IsMacOS || IsIOS || IsAndroid; } }

        public static bool IsPC { get { return IsWindows || IsMacOS; } }

        // 平台规则
        public static bool IsWindows { get { return true; } }
        public static bool IsMacOS { get { return false; } }
        public static bool IsIOS { get { return false; } }
        public static bool IsAndroid { get { return false; } }
        public static bool IsMobile { get { return IsIOS || IsAndroid; } }
        public static bool IsInEditor { get { return Application.isEditor; } }

        public static string ProjectGameSign { get { return "3DHJD"; } }

        public static bool IsProjectIntegrated
        {
            get
            {
                return ProjectGameSign == "3DHJD";
            }
        }

        /// <summary>
        /// Takes the identifier text after the fixed prefix (matched case-insensitively),
        /// uppercases it and prefixes "3D". For example, "com.basecity.nornerioabc" gives "3DABC".
        /// Returns null when the prefix is absent.
        /// </summary>
        public static string GetUniqueGameSign()
        {
            var appId = UnityEngine.Application.identifier;
            if (appId.StartsWith("com.basecity.nornerio", StringComparison.OrdinalIgnoreCase))
            {
                return "3D" + appId.Substring("com.basecity.nornerio".Length).ToUpper();
            }
            return null;
        }

        // 项目规则：判定项目是否支持
        public static bool IsGameCanShow(string gameSign)
        {
            // While the project is not integrated, only the project's own sign may show. Otherwise
            // every sign shows except "2DHJD" off Windows.
            if (!FeatureConfig.IsProjectIntegrated)
                return gameSign == ProjectGameSign;
            if (gameSign == "2DHJD" && !FeatureConfig.IsWindows) // 2D only support in windows
                return false;
            return true;
        }

        // 项目规则：判定游戏是否要锁
        // 3D手机端， 且“当前游戏”不是 “将要开启的游戏”，则继续上锁
        public static bool IsGameNeedLock(string gameSign)
        {
            // Locking only applies on mobile when the identifier yields a sign. The sign is
            // compared case-insensitively, and any sign other than the extracted one is locked.
            if (IsMobile)
            {
                var extractedGameSign = GetUniqueGameSign();
                if (extractedGameSign != null && 0 != System.String.Compare(extractedGameSign, gameSign, true))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The gameSign argument is not used. The result is the same as IsWeixinCanUse.
        /// </summary>
        public static bool IsBattleCanShow(string gameSign)
        {
            return IsWeixinCanUse();
        }

        public static bool IsWeixinCanUse()
        {
            return IsMobile && GetUniqueGameSign() == null;
        }

        public static bool IsScanCanUse()
        {
            return false;
        }

        public static bool IsUserCanSwitch()
        {
            return true;
        }

        public static bool IsSupportGPUInstancing()
        {
            return Components.SystemWrapper.DeviceInfo.SupportInstancing;
        }

		public static bool IsSupportLocalNotification()
		{
			return IsMobile;
		}

        /// <summary>
        /// IsClojureSupported and CanRunClojure differ only in that CanRunClojure also returns true
        /// in the editor.
        /// </summary>
        public static bool IsClojureSupported
        {
            get { return IsAndroid || IsWindows || IsMacOS; }
        }

        // 是否可以在运行时加载clojure执行环境
        public static bool CanRunClojure
        {
            get { return IsAndroid || IsWindows || IsMacOS || IsInEditor; }
        }
	}
}
