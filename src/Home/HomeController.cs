/*
 * Home scene controller that owns the home config and per-user preferences. On Start it fetches
 * the remote config, replaces the default config with the result, and announces the update through
 * a replaying subject. Other accessors read share settings from the config, or pass share
 * statistics, the feedback-guide flag and the daily no-popup flag through the player archive,
 * keyed by the logged-in user's name.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Components;
using UniRx;
using Components.Attributes;
using System;
using Components.Notification;

namespace Home
{
    public class HomeController : MonoBehaviour
    {
        private static HomeController _instance;

        /// <summary>
        /// Finds the scene's HomeController on first use and caches it. If none exists, this
        /// returns null and searches again on the next access.
        /// </summary>
        public static HomeController Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = FindObjectOfType<HomeController>();
                }

                return _instance;
            }
        }

        [AllowNone]
        public Camera popupWindowCam;

        /// <summary>
        /// A ReplaySubject replays past notifications, so subscribers that attach after the config
        /// arrives still receive it.
        /// </summary>
        public static ISubject<HomeController> OnConfigUpdate = new ReplaySubject<HomeController>();

        HomeConfig _config_data = null;

        string Username
        {
            get { return AppController.Instance.getUserLoginInfo().userName; }
        }

        void Start()
        {
            RequestConfig();
        }

        /// <summary>
        /// Never returns null: a default config is created on first read until the fetched one
        /// replaces it.
        /// </summary>
        HomeConfig _config 
        { 
            get {
                if (_config_data == null)
                {
                    _config_data = HomeConfig.CreateDefault();
                }
                return _config_data;
            } 
            set {
                _config_data = value;
            } 
        }

        public HomeConfig.ShareConfig ShareConfig
        {
            get { return _config.share; }
        }

        public HomeConfig.DislikeOption[] DislikeOptions
        {
            get { return _config.dislikes; }
        }
        public Components.Notification.JsonConfig[] LocalNotificationConfig
        { 
            get { return _config.localnotification; }
        }

        /// <summary>
        /// The fetch callback always supplies a config (default on failure), so listeners are
        /// notified even when the server is unreachable.
        /// </summary>
        void RequestConfig()
        {
            if (_config == null)
            {
                _config = HomeConfig.CreateDefault();
            }
            StartCoroutine(HomeConfigComm.Request(
                (HomeConfig data) =>
                {
                    _config = data;
                    OnConfigUpdate.OnNext(this);
                }));
        }

        public void StoreFeedbackGuideState(bool isFinished)
        {
            PlayerArchiveMgr.instance().SetFeedbackGuideFinished(Username, isFinished);
        }

        public bool IsFeedbackGuideFinished()
        {
            return PlayerArchiveMgr.instance().GetFeedbackGuideFinished(Username);
        }

        // I -- 请求游戏分享的统计数据
        public void UpdateSharedTimes()
        {
            PlayerArchiveMgr.instance().UpdateShareStats(Username);
        }

		// O -- 请求游戏分享的统计数据
        public int GetSharedTimes()
        {
            // Users with no stored statistics count as zero shares.
            ShareStatistics stats = PlayerArchiveMgr.instance().GetShareStats(Username);
            if (stats == null)
            {
                return 0;
            }
            return stats.GetTimes();
        }

        // I -- 请求从未自动分享
        public bool NotAutoPopupShareToday
        {
            get
            {
                PlayerArchiveHelper h = PlayerArchiveHelper.instance();
                long popupDate = h.GetGlobalValue<long>(Username, "NotPopupShareDate", 0);
                return popupDate >= DateTime.Today.Ticks;
            }
            set
            {
                long ticks = value ? DateTime.Today.Ticks : 0;
                PlayerArchiveHelper h = PlayerArchiveHelper.instance();
                h.SetGlobalValue<long>(Username, "NotPopupShareDate", ticks, false);
            }
        }

        // O -- 请是否需要自动弹出分享
        public bool IsAutoPopupShareWindow()
        {
            return ShareConfig.IsAutoPopup() && (!NotAutoPopupShareToday);
        }

        public string GetShareTitle()
        {
            // Falls back to the built-in title when the config title is null or empty.
            if (!string.IsNullOrEmpty(ShareConfig.title))
            {
                return ShareConfig.title;
            }

            return HomeConfig.csShareTitle;
        }
    }

}
