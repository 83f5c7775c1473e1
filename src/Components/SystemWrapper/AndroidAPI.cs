/*
 * Static wrappers that reach a native helper class and Android framework objects through Unity's
 * Java bridge, so they only work when running on Android. The helper class handle and the current
 * activity are each looked up once and cached in static fields; other class handles are created
 * per call and disposed. Device queries, clipboard, download and install calls forward to the
 * helper. Launch URL, memory and restart use framework objects through the cached activity, while
 * build info reads the Build class directly.
 */
using UnityEngine;

namespace Components.SystemWrapper
{
    public static class AndroidAPI
    {
        static AndroidJavaClass _api_cache = null;
        /// <summary>
        /// Created on first access and kept for the life of the process; every helper call goes
        /// through this one handle.
        /// </summary>
        static AndroidJavaClass api {
            get {
                if (_api_cache == null)
                {
                    _api_cache = new AndroidJavaClass("com.basecity.androidwrapper.AndroidAPI");
                }
                return _api_cache;
            }
        }

        public static void InstallApk(string apkPath)
        {
            api.CallStatic("InstallApkNew", apkPath);
        }

        public static long GetSDFreeSize()
        {
            return api.CallStatic<long>("GetSDFreeSize");
        }

        public static string GetApplicationApkPath()
        {
            // Answers from Unity directly, with no Java call.
            return Application.dataPath; // APK路径
        }

        /// 调用AndroidAPI进行系统下载
        /// 返回值：下载任务ID(long类型)
        /// 输入参数：
        /// url: apk 文件url
        /// path: 存储路径
        /// file: 存储文件名
        /// title: apk 标题
        /// desc: apk 描述
        public static long StartDownload(string url, string path, string file, string title, string desc)
        {
            return api.CallStatic<long>("StartDownload", url, path, file, title, desc);
        }

        /// 调用AndroidAPI查询系统下载情况
        /// 输入参数：
        /// taskId:下载任务ID
        public static string QueryDownloadStatus(long taskId)
        {
            // The task id is passed to Java as its decimal string, so 42 becomes "42".
            return api.CallStatic<string>("QueryDownloadStatus", taskId.ToString());
        }

        public static string GetIMEI()
        {
            return api.CallStatic<string>("GetIMEI");
        }

        public static string GetMEID()
        {
            return api.CallStatic<string>("GetMEID");
        }

        public static string GetClipboard()
        {
            return api.CallStatic<string>("GetClipboardText");
        }

        public static void SetClipboard(string text)
        {
            api.CallStatic("SetClipboardText", text);
        }

        private static AndroidJavaObject _currentActivity;
        private static AndroidJavaObject CurrentActivity
        {
            get
            {
                // Read once from UnityPlayer's static currentActivity field. The temporary class
                // handle is disposed, but the activity reference is kept.
                if (_currentActivity == null)
                {
                    using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    {
                        _currentActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
                    }                    
                }
                return _currentActivity;

            }
        }

        public static string GetLaunchURL()
        {
            // Returns the intent's data URI as text, or an empty string when the app was launched
            // without one.
            using (var activity = CurrentActivity.Call<AndroidJavaObject>("getIntent"))
            using (var uri = activity.Call<AndroidJavaObject>("getData"))
                return uri == null ? string.Empty : uri.Call<string>("toString");
        }

        public static void KillSelfProcess()
        {
            Debug.Log("== KillSelfProcess");
            using (var processClass = new AndroidJavaClass("android.os.Process"))
            {
                var pid = processClass.CallStatic<int>("myPid");
                // Ends the app's own process, so no code after this call runs.
                processClass.CallStatic("killProcess", pid);
            }
        }

        public static string GetBuildBrand()
        {
            using (var buildClass = new AndroidJavaClass("android.os.Build"))
            {
                return buildClass.GetStatic<string>("BRAND");
            }
        }

        public static string GetBuildManufacturer()
        {
            using (var buildClass = new AndroidJavaClass("android.os.Build"))
            {
                return buildClass.GetStatic<string>("MANUFACTURER");
            }
        }

        public static void RestartApp()
        {
            // Restart order: build the launch intent for this package, schedule it with
            // AlarmManager 400 ms ahead, finish the activity, then kill the process. The relaunch
            // is left to the system after this process is gone.
            var intent = CurrentActivity.Call<AndroidJavaObject>("getPackageManager")
                .Call<AndroidJavaObject>("getLaunchIntentForPackage", Application.identifier);

            // The three flags OR together to 0x14008000.
            int combinedFlags = 0x04000000;//Intent.FLAG_ACTIVITY_CLEAR_TOP
            combinedFlags |= 0x00008000;//Intent.FLAG_ACTIVITY_CLEAR_TASK
            combinedFlags |= 0x10000000;//Intent.FLAG_ACTIVITY_NEW_TASK
            intent.Call<AndroidJavaObject>("setFlags", combinedFlags);

            var pendingIntent = new AndroidJavaClass("android.app.PendingIntent")
                .CallStatic<AndroidJavaObject>
                ("getActivity", CurrentActivity, 0, intent, 0x08000000);//PendingIntent.FLAG_UPDATE_CURRENT

            var alarmManager = CurrentActivity.Call<AndroidJavaObject>("getSystemService", "alarm");
            var currenttimemilli = new AndroidJavaClass("java.lang.System").CallStatic<long>("currentTimeMillis");
            // Due 400 ms after the current wall-clock time in milliseconds.
            alarmManager.Call("set", 1, currenttimemilli + 400, pendingIntent);
            CurrentActivity.Call("finish");
            KillSelfProcess();
        }


        /// <summary>
        /// returns available memory in MB,
        /// taken from android: ActivityManager.MemoryInfo.availMem
        /// </summary>
        public static long GetMemAvailMB()
        {
            using (var obj = CurrentActivity.Call<AndroidJavaObject>("getSystemService", "activity"))
            {
                using (var memInfo = new AndroidJavaObject("android.app.ActivityManager$MemoryInfo"))
                {
                    obj.Call("getMemoryInfo", memInfo);

                    // availMem is in bytes, and the two integer divisions truncate to whole MB, so
                    // 3,221,225,472 bytes gives 3072.
                    return memInfo.Get<long>("availMem") / 1024 / 1024;
                }
            }
        }
    }
}
