/*
 * Defines the home screen's remote configuration (share texts, dislike options, local
 * notifications) and fetches it over HTTP. HomeConfig is the JSON-mapped shape, and CreateDefault
 * builds a fallback used when the fetch or parse fails. HomeConfigComm.Request is a coroutine that
 * always ends by passing a non-null config to its callback.
 */
using System.Collections;
using Common;
using GameBase.RestHttp;
using LitJson;
using System;

namespace Home
{
    public class HomeConfig
    {
        public class ShareConfig
        {
            public string title;
            public int autoPopupTime;
            public string[] titles;
            public string[] contents;
            public string logo;
            public string url;


            /// <summary>
            /// Picks a uniformly random element. The integer Range excludes its upper bound, so
            /// indices fall in 0..Length-1 and the array must not be empty.
            /// </summary>
            string GetRandomString(string[] arr)
            {
                int idx = UnityEngine.Random.Range(0, arr.Length);
                return arr[idx];
            }

            public string RandomTitle()
            {
                return GetRandomString(titles);
            }

            public string RandomContent()
            {
                return GetRandomString(contents);
            }

            /// <summary>
            /// A positive autoPopupTime turns on the automatic share popup; zero or less turns it
            /// off.
            /// </summary>
            public bool IsAutoPopup()
            {
                return autoPopupTime > 0;
            }
        }

        public class DislikeOption
        {
            public string key;
            public string text;
        }
         
        public ShareConfig share;
        public DislikeOption[] dislikes;
        public Components.Notification.JsonConfig[] localnotification;
        public const string csShareTitle = "岛民朋友力量大,分享朋友好运多!";

        /// <summary>
        /// Fallback config. The default autoPopupTime of 600 means auto popup is on. Titles and
        /// contents each hold one entry, so the random pickers always return it, and
        /// localnotification stays null.
        /// </summary>
        public static HomeConfig CreateDefault()
        {
            HomeConfig r = new HomeConfig();

            r.share = new ShareConfig();
            r.share.title = csShareTitle;
            r.share.autoPopupTime = 600;
            r.share.titles = new string[]
            {
                "快来【黄金岛】跟我一战吧！"
            };

            r.share.contents = new string[]
            {
                "我刚给黄金岛点了个大大的赞！"
            };
            r.share.logo = "http://cdn.gamestudio.example/androidApk/logo/3DHJD.png";
            r.share.url = "http://dy.gameportal.example/downloads.html";

            r.dislikes = new DislikeOption[]
            {
                new DislikeOption(){key = "ui",             text = "界面不好看，没法让我提起兴致"}, // 1
                new DislikeOption(){key = "performance",    text = "界面不好看，没法让我提起兴致"},  // 2
                new DislikeOption(){key = "power-consuming",text = "耗电太高，玩一会就没电了"}, // 3
                new DislikeOption(){key = "games-collection",text = "没有我想玩的游戏"}  // 4
            };

            return r;
        }
    }

    public class HomeConfigComm
    {
        /// <summary>
        /// The server of the home config: 127.0.0.1 unless the environment variable
        /// HOME_CONFIG_SERVER names another; the address keeps only the path the code names.
        /// </summary>
        public static string ConfigServer = Environment.GetEnvironmentVariable("HOME_CONFIG_SERVER") ?? "http://127.0.0.1";
        /// <summary>
        /// The {0} placeholder receives the current tick count in Request, giving each request a
        /// unique query string.
        /// </summary>
        static string CONFIG_URL => ConfigServer + "/androidApk/HomeConfig.json?time={0}";

        /// <summary>
        /// GETs the config with a 5-second timeout and parses the JSON body only on status 200. A
        /// parse exception is logged as a warning. Any non-200 status, exception or null parse
        /// result falls back to CreateDefault before the callback runs.
        /// </summary>
        public static IEnumerator Request(Action<HomeConfig> callback)
        {
            HttpRequest req = new HttpRequest();
            req.Url = string.Format(CONFIG_URL, System.DateTime.Now.Ticks);
            req.Method = "GET";
            req.TimeoutSec = 5;
            HttpResponse resp = HttpRequestUtil.YieldRequest(req);
            yield return resp;

            HomeConfig config = null;
            if (resp.ResponseCode == 200)
            {
                try
                {
                    config = JsonMapper.ToObject<HomeConfig>(resp.Text);
                }
                catch(Exception e)
                {
                    UnityEngine.Debug.LogWarningFormat("Parse error:{0}", e.Message);
                }
            }

            if (config == null)
            {
                config = HomeConfig.CreateDefault();
            }

            callback(config);
        }
    }
}
