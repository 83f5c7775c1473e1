/*
 * Turns the configured notification list into scheduled notifications. Init requests permission if
 * it is missing, reports a launch from a notification as a design event, then calls UpdateConfig.
 * UpdateConfig acts once per process: it clears everything scheduled and subscribes to config
 * updates, and on each update every entry is either removed by id or added. JsonConfig converts an
 * entry by parsing its repeat name and turning an "HH:mm" time into a delay from now.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UniRx;
using Home;

namespace Components.Notification
{
    /// <summary>
    /// 全局单个本地通知项
    /// </summary>
    public class JsonConfig
    {
        public bool enable;
        public int id;
        public string type;
        public string repeat;
        public string title;
        public string content;
        public string fire_time;

        public LocalNotification toNotification()
        {
            var rep = Repeat.None;
            try
            {
                // A null, empty or unknown name makes Enum.Parse throw, and the repeat stays
                // Repeat.None; name matching is case-sensitive.
                rep = (Repeat)Enum.Parse(typeof(Repeat), repeat);
            }
            catch
            {
            }

            return new LocalNotification()
                {
                    Id = id,
                    Type = type,
                    Title = title,
                    Content = content,
                    RepeatInterval = rep,
                    DelaySec = calcDelay(fire_time, rep)
                };
        }

        private static long calcDelay(string time, Repeat interval)
        {
            // Parses "HH:mm" onto today's date. A missing or malformed time gives long.MaxValue,
            // so it effectively never fires.
            DateTime fireTime;
            if (!DateTime.TryParseExact(time, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out fireTime))
                return long.MaxValue;

            var delay = RepeatToDelayLong(DateTime.Now.ToLocalTime(), fireTime, interval);
            return delay;
        }


        private static long RepeatToDelayLong(DateTime now, DateTime fire, Repeat interval)
        {
            // fire carries today's date at the parsed time, so a positive delta means the time is
            // still ahead today and is used as it is.
            TimeSpan deltaTime = fire - now;
            if (deltaTime.TotalSeconds > 0)
                return (long)deltaTime.TotalSeconds;
            switch (interval)
            {
                case Repeat.Minute:
                    return 60 - now.Second;
                case Repeat.Hour:
                    // deltaTime is negative here and its Minutes part carries the sign. Example:
                    // now 10:30 and fire 09:15 give -15, so (60 - 15) * 60 = 2700 s, firing at
                    // 11:15.
                    return (60 + deltaTime.Minutes) * 60;
                case Repeat.Day:
                    // Adds a day to a time that has already passed. Example: now 10:00 and fire
                    // 08:00 give -7200 + 86400 = 79200 s, which is tomorrow at 08:00. Week and
                    // Month add 7 and 30 days the same way.
                    return (long)deltaTime.TotalSeconds + (60 * 60 * 24);
                case Repeat.Week:
                    return (long)deltaTime.TotalSeconds + (60 * 60 * 24 * 7);
                case Repeat.Month:
                    return (long)deltaTime.TotalSeconds + (60 * 60 * 24 * 30);
                default:
					// A one-off time that has already passed today, or is exactly now, gets a
					// delay that never fires.
					return long.MaxValue;
            }

        }

    }

    /// <summary>
    /// 通知的创建，注册，清除等
    /// </summary>
    public class NotificationHelper
    {
		public static void Init() {
			if (!NotificationService.Instance.CheckPermission()) {
				NotificationService.Instance.EnsurePermission();
			}

			string id = NotificationService.Instance.WakeUpNotification();
			if (!string.IsNullOrEmpty(id))
				GAImportBase.NewDesignEvent("3DHJD", string.Format("LaunchFrom:Notification:{0}", id), 1f);

			UpdateConfig();
		}

        /// <summary>
        /// 每次lauch后更新一次通知配置
        /// </summary>
        private static bool config_updated = false;
        static NotificationHelper()
        {

        }

        public static void UpdateConfig()
        {
            // Later calls return here, so only one subscription exists and the initial Clear runs
            // only once.
            if (config_updated)
            {
                return;
            }
            config_updated = true;

            NotificationService.Instance.Clear();
            HomeController.OnConfigUpdate.Subscribe(c =>
                {
                    JsonConfig[] cfgs = c.LocalNotificationConfig;
                    if (cfgs == null) return;
                    foreach (var cfg in cfgs)
                    {
                        // In the editor service, Add replaces a notification with the same id, so
                        // a repeated config does not schedule duplicates there.
                        if (!cfg.enable)
                            NotificationService.Instance.Remove(cfg.id);
                        else
                            NotificationService.Instance.Add(cfg.toNotification());
                    }
       
            });
        }
    }

}
