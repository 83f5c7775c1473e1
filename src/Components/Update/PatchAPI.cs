/*
 * Applies a binary APK patch by calling the static Java method "apkPatch" on the given Android
 * class and casting its integer status to VApkPathcResult. Any exception is logged and reported as
 * NotSupport. GetReasonableThreadNum chooses the thread count to pass: 1 on weaker devices,
 * otherwise 3.
 */
namespace Components.Update
{
    using UnityEngine;
    using Components.SystemWrapper;
    using System;

    public static class PatchAPI
    {
        
        //apk二进制补丁
        public static VApkPathcResult Patch(AndroidJavaClass hotUnityClass, string patchFile, int useThreadNum, string newApkPath = null)
        {
            try
            {
                int status = hotUnityClass.CallStatic<int> ("apkPatch", patchFile, useThreadNum, newApkPath);
                return (VApkPathcResult)status;
            }
            catch (Exception ex)
            {
                Debug.Log(string.Format("hot: patch: error: {0}", ex));
            }
            return VApkPathcResult.NotSupport;
        }

        public static int GetReasonableThreadNum()
        {
            // Any one of fewer than 4 cores, under 2000 MB of total memory, or at most 350 MB
            // available is enough to drop to one thread.
            if (SystemInfo.processorCount < 4 || 
                SystemInfo.systemMemorySize < 2000 ||
                AndroidAPI.GetMemAvailMB() <= 350L)
            {
                return 1;
            }
            return 3;
        }
    }
}
