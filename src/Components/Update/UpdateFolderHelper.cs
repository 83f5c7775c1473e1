/*
 * Builds the paths the updater uses and manages the files behind them. Everything lives under the
 * work path: the folder containing the data folder on PC, and the persistent data path elsewhere.
 * Downloads go in its update subfolder. Patch and package names depend on the platform. Several
 * helpers act only on Windows, where the loader executable both applies patches and installs, and
 * it is run through a temporary copy.
 */
using UnityEngine;
using System.IO;
using GameBase;

namespace Components.Update
{
    public static class UpdateFolderHelper
    {
        private const string pcPatchFileName = "update.pat";
        private const string pcPatcResultName = "patch";
        private const string pcLoaderExeFileName = "3DHJD_Loader.exe";
        private const string pcSfxFileName = "3DHJDUpdate.exe";
        private const string TAG = "#UpdateFolder#";

        public static string GetWorkPath()
        {
            return FeatureConfig.IsPC ? Path.GetDirectoryName(Application.dataPath) : Application.persistentDataPath;
        }

        private const string dirName = "update";
        private static string GetUpdatePath()
        {
            return Path.Combine(GetWorkPath(), dirName);
        }

        /// <summary>
        /// Deletes the whole update folder and its contents. Errors such as files in use are
        /// ignored, so parts of the folder may remain.
        /// </summary>
        public static void Clear()
        {
            var path = GetUpdatePath();
            if (Directory.Exists(path))
            {
                try
                {
                    Directory.Delete(path, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Creates the update folder on demand, so any path query made through here also creates
        /// it.
        /// </summary>
        public static string GetFullPath(string fileName)
        {
            var path = GetUpdatePath();
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return Path.Combine(path, fileName);
        }

        /// <summary>
        /// On Android the name includes both versions, so a patch for one version pair is never
        /// taken for another. Windows uses one fixed name, and other platforms get an empty string.
        /// </summary>
        public static string GetPatchFilePath(string curVersion = null, string newVersion = null)
        {
            if (FeatureConfig.IsAndroid)
            {
                return GetFullPath(string.Format("NORNERIO_{0}_{1}.pat", curVersion, newVersion));
            }
            if (FeatureConfig.IsWindows)
            {
                return GetFullPath(pcPatchFileName);
            }
            return string.Empty;
        }

        public static string GetPkgFilePath(string newVersion = null)
        {
            if (FeatureConfig.IsAndroid)
            {
                return GetFullPath(string.Format("NORNERIO_{0}.apk", newVersion));
            }
            if (FeatureConfig.IsWindows)
            {
                return GetFullPath(pcSfxFileName);
            }
            return string.Empty;
        }

        /// <summary>
        /// On Windows the loader executable applies the patch, so its path is returned.
        /// </summary>
        public static string GetPcPatchFilePath()
        {
            return GetLoaderFilePath();
        }

        public static string GetPcPatchResultPath()
        {
            return Path.Combine(GetWorkPath(), pcPatcResultName);
        }

        public static string GetLoaderFilePath()
        {
            return Path.Combine(GetWorkPath(), pcLoaderExeFileName);
        }

        /// <summary>
        /// The copy's name is the loader name with a second .exe appended.
        /// </summary>
        private static string BuildTempLoaderFilePath()
        {
            return Path.Combine(GetWorkPath(), pcLoaderExeFileName) + ".exe";
        }

        /// <summary>
        /// Refreshes the copy from the loader: an old copy is deleted if possible and a new one is
        /// copied in. If either step fails because the file is in use, the copy already at that
        /// path is returned as it is. Off Windows it returns an empty string.
        /// </summary>
        public static string GetTempLoaderFile()
        {
            if (!FeatureConfig.IsWindows)
            {
                return string.Empty;
            }
            var newPath = BuildTempLoaderFilePath();
            if (File.Exists(newPath))
            {
                try
                {
                    File.Delete(newPath);
                }
                catch {} //文件可能被占用，无法删除，继续使用该路径
            }
            if (!File.Exists(newPath))
            {
                try
                {
                    File.Copy(GetLoaderFilePath(), newPath);
                }
                catch { } //表示已被占用，无法copy，继续使用该路径，已经存在的文件
            }
            return newPath;
        }

        public static void ClearTempLoaderFile()
        {
            if (!FeatureConfig.IsWindows)
            {
                return;
            }
            var newPath = BuildTempLoaderFilePath();
            if (File.Exists(newPath))
            {
                try
                {
                    File.Delete(newPath);
                }
                catch { } //继续使用该路径
            }
        }

        /// <summary>
        /// If patching left a new loader in the patch result folder, this replaces the loader in
        /// the work folder with it. Delete and copy failures are only logged, so the old loader may
        /// remain.
        /// </summary>
        public static void UpdatePcLoader()
        {
            if (!FeatureConfig.IsWindows)
            {
                return;
            }
            var newLoaderPath = Path.Combine(GetPcPatchResultPath(), pcLoaderExeFileName);
            TextLog.writeLineWithParams(TLogType.ltLog, TAG + "newLoaderPath:{0}", newLoaderPath);
            if (!File.Exists(newLoaderPath))
            {
                return;
            }
            TextLog.writeLineWithParams(TLogType.ltLog, TAG + "newLoaderPath:{0} exist, replace old", newLoaderPath);
            var loaderPath = GetLoaderFilePath();
            if (File.Exists(loaderPath))
            {
                try
                {
                    File.Delete(loaderPath);
                }
                catch { }
            }
            if (File.Exists(loaderPath))
            {
                TextLog.writeLineWithParams(TLogType.ltLog, TAG + "loaderPath:{0} delete failed", loaderPath);
            }
            try
            {
                File.Copy(newLoaderPath, loaderPath);
            }
            catch { }
            if (!File.Exists(loaderPath))
            {
                TextLog.writeLineWithParams(TLogType.ltLog, TAG + "loaderPath:{0} replace failed", loaderPath);
            }
        }
    }
}
