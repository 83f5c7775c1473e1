/*
 * Drives the app's self-update as a state machine held in _status. Each Check call runs the action
 * for the current state. Most actions either move to the next state and continue through DoStatus,
 * or start asynchronous work whose callback sets the next state. The normal path pulls the remote
 * config into an UpdateJob, downloads a patch, applies it and installs. It falls back to the full
 * package when there is no patch or patching fails, and opens a URL when the job requires the
 * browser. User cancel flags last for the controller's lifetime, and a marker file written before
 * install lets the next launch report an install that did not take effect.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using GameBase;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Extensions.LitJsonExtension;
using LitJson;
using UniRx;
using Debug = UnityEngine.Debug;
using Application = UnityEngine.Application;
using Common;
using Components.ProcessComm;
using Components.Network;
using Components.UI;
using Components.SystemWrapper;

namespace Components.Update
{
    public class UpdateController
    {
        /// <summary>
        /// States of the update flow. Each To... value means its action runs on the next DoStatus.
        /// The values after ToOpenUrl are end or error states, and Check resets all of them to Null
        /// so the cycle starts again.
        /// </summary>
        private enum StatusType
        {
            Null = 0,
            ToPullConfig,
            ToDownloadPatch,
            ToPatch,
            Patching,
            ToDownloadPkg,
            ToInstall,
            ToOpenUrl,

            NoConfig,
            NoNewVersion,

            DownloadPatchErr,
            PatchFail,
            PkgUrlEmpty,
            DownloadPkgErr,
        }
        /// <summary>
        /// Limit in megabytes for a silent download on Android over Wi-Fi; IsDownloadWithoutConfirm
        /// turns it into bytes, 10 * 1024 * 1024 = 10485760.
        /// </summary>
        private const int AndroidWifiAutoDownloadMaxSizeMb = 10;
        private const string Tag = "#UpdateController#";

        private UpdateController.StatusType _status = StatusType.Null;

        private bool _isUserCancelUpdate = false;
        /// <summary>
        /// Like _isUserCancelUpdate, but it only blocks while the device is on a carrier network,
        /// so switching to Wi-Fi brings the prompt back.
        /// </summary>
        private bool _isUserCancelUpdateInMobile = false;
        /// <summary>
        /// Set when the user declines the install dialog; GoInstall then stays silent for
        /// non-forced jobs.
        /// </summary>
        private bool _isUserCancelInstall = false;
        private UpdateJob _updateJob;

        /// <summary>
        /// Non-null while a download runs, and also after it ends until OnDownloadFinished handles
        /// it and sets it back to null.
        /// </summary>
        private UpdateDownloader _downloader;
        /// <summary>
        /// Minimum gap between config queries. _lastPullConfigTime starts at DateTime.MinValue, so
        /// the first query is never throttled.
        /// </summary>
        private static readonly TimeSpan PullConfigTimeInterval = TimeSpan.FromMinutes(10.0);

        private DateTime _lastPullConfigTime;
        private bool _isPullingConfig = false;

        /// <summary>
        /// True when the download started without a dialog. BackgroundPatch then shows no progress
        /// box, and Android patching uses one thread.
        /// </summary>
        private bool _isPatchNoUi;

        private Process _myProcess;
        /// <summary>
        /// Makes CheckGoInstall do its work at most once per controller.
        /// </summary>
        private bool _isCheckGoInstall;

        /// <summary>
        /// Whether the file being fetched or installed is a patch. DownloadPkg and an already
        /// present package set it to false, and OnDownloadFinished, GoInstallNow and OnInstallPc
        /// branch on it.
        /// </summary>
        private bool _usePatchFile = true;

        /// <summary>
        /// Meant to be called repeatedly. End and error states are reset to Null so DoStatus
        /// restarts from InitState. States with pending work are kept, so that work is resumed or
        /// polled instead. It does nothing unless the project is integrated and the platform needs
        /// update checks.
        /// </summary>
        public void Check()
        {
            if (FeatureConfig.IsProjectIntegrated == false)
            {
                return;
            }
            if (FeatureConfig.IsPlatformNeedCheckUpdate == false)
            {
                return;
            }
            switch (_status)
            {
                case StatusType.NoConfig:
                case StatusType.NoNewVersion:
                case StatusType.DownloadPatchErr:
                case StatusType.PatchFail:
                case StatusType.DownloadPkgErr:
                case StatusType.PkgUrlEmpty:
                    _status = StatusType.Null;
                    break;
            }
            DoStatus();
        }

        /// <summary>
        /// Dispatches on _status. Patching and the end states do nothing, so work already in
        /// progress is not started a second time.
        /// </summary>
        private void DoStatus()
        {
            TextLog.writeLine(GameBase.TLogType.ltLog, string.Format("{0} Check: curStatus={1}", Tag, _status));
            switch (_status)
            {
                case StatusType.Null:
                    InitState();
                    break;
                case StatusType.ToPullConfig:
                    PullConfig();
                    break;
                case StatusType.ToDownloadPatch:
                    DownloadPatch();
                    break;
                case StatusType.ToPatch:
                    BackgroundPatch();
                    break;
                // The patch path failed. The update folder is wiped and the full package is
                // fetched, with the dialog told that patching failed.
                case UpdateController.StatusType.DownloadPatchErr:
                case UpdateController.StatusType.PatchFail:
                    UpdateFolderHelper.Clear();
                    _status = UpdateController.StatusType.ToDownloadPkg;
                    DownloadPkg(true);
                    break;
                case StatusType.ToDownloadPkg:
                    DownloadPkg();
                    break;
                // Reached from OnDownloadFinished after a package checksum failure. Check resets
                // this state to Null before dispatching, so the error shows once per failure.
                case UpdateController.StatusType.DownloadPkgErr:
                    UpdateView.ShowPkgFileError();
                    break;
                case UpdateController.StatusType.ToInstall:
                    GoInstall();
                    break;
                case UpdateController.StatusType.ToOpenUrl:
                    UpdateWithOpenUrl();
                    break;
                case UpdateController.StatusType.Patching:
                    break;
                case UpdateController.StatusType.NoConfig:
                    break;
                case UpdateController.StatusType.NoNewVersion:
                    break;
                case UpdateController.StatusType.PkgUrlEmpty:
                    break;
            }
        }

        /// <summary>
        /// Reports an earlier unfinished install, removes the temporary Windows loader copy, and
        /// then moves on to pulling config.
        /// </summary>
        private void InitState()
        {
            CheckGoInstall(global::Configs.AppVersion);
            UpdateFolderHelper.ClearTempLoaderFile();

            _status = StatusType.ToPullConfig;

            DoStatus();
        }

        /// <summary>
        /// Queries the remote config at most once per ten minutes and never twice at the same time.
        /// When throttled it returns with _status still ToPullConfig, so later checks retry. The
        /// callback builds an UpdateJob and picks the next state from files already on disk. An
        /// existing package goes straight to install, an existing patch goes straight to patching,
        /// and otherwise the patch download starts.
        /// </summary>
        private void PullConfig()
        {
            if (_isPullingConfig
                || DateTime.Now - _lastPullConfigTime < PullConfigTimeInterval)
            {
                return;
            }
            _isPullingConfig = true;
            // Stamped before the query, so a query that returns no config also waits the full
            // interval.
            _lastPullConfigTime = DateTime.Now;
            UpdateConfig.query(data =>
            {
                _isPullingConfig = false;
                if (data == null)
                {
                    _status = StatusType.NoConfig;
                    TextLog.writeLine(GameBase.TLogType.ltLog, "#UpdateController# PullConfig: Not valid config.");
                    return;
                }
                _updateJob = new UpdateJob(global::Configs.AppVersion, data);
                if (_updateJob.canUpdate == false)
                {
                    _status = StatusType.NoNewVersion;
                    // Nothing newer is available, so any leftover update files are dropped.
                    UpdateFolderHelper.Clear();
                    return;
                }
                if (_updateJob.useBrowser)
                {
                    _status = StatusType.ToOpenUrl;
                }
                else
                {
                    // The package is checked before the patch, so a complete package wins.
                    // _usePatchFile is set false so the install uses the package.
                    if (File.Exists(GetPkgFilePath()))
                    {
                        TextLog.writeLine(GameBase.TLogType.ltLog, "#UpdateController# PkgFile already exist. ToInstall. filePath=" + GetPkgFilePath());
                        _usePatchFile = false;
                        _status = StatusType.ToInstall;
                    }
                    else if (File.Exists(GetPatchFilePath()))
                    {
                        TextLog.writeLine(GameBase.TLogType.ltLog, "#UpdateController# PatchFile already exist. ToPatch. filePath=" + GetPatchFilePath());
                        _status = StatusType.ToPatch;
                        // Calls BackgroundPatch directly and returns instead of going through
                        // DoStatus; BackgroundPatch sets Patching itself.
                        BackgroundPatch();
                        return;
                    }
                    else
                    {
                        _status = StatusType.ToDownloadPatch;
                    }
                }
                DoStatus();
            });
        }

        /// <summary>
        /// Asks the user and then opens the package URL. A non-forced job is skipped after a
        /// cancel. An empty URL is only reported and leaves _status at ToOpenUrl, so each check
        /// repeats the report.
        /// </summary>
        private void UpdateWithOpenUrl()
        {
            if (_updateJob.isForced == false)
            {
                if (_isUserCancelUpdate
                    || (_isUserCancelUpdateInMobile && IsMobileNetwork))
                {
                    return;
                }
            }
            if (string.IsNullOrEmpty(_updateJob.fullPkgUrl))
            {
                GAImportUpdate.ConfigError("PkgUrl is Null or Empty");
                return;
            }
            UpdateView.ShowToOpenUrl(_updateJob.versionInfo, _updateJob.newVersion, _updateJob.isForced, yes =>
            {
                GAImportUpdate.OpenUrlConfirm(yes, _updateJob.newVersion, _updateJob.curVersion, IsMobileNetwork, _updateJob.isForced);
                if (yes)
                {
                    Application.OpenURL(_updateJob.fullPkgUrl);
                }
                else
                {
                    OnCancelUpdate();
                }
            });
        }

        private string GetPatchFilePath()
        {
            return UpdateFolderHelper.GetPatchFilePath(_updateJob.curVersion, _updateJob.newVersion);
        }

        private string GetPkgFilePath()
        {
            return UpdateFolderHelper.GetPkgFilePath(_updateJob.newVersion);
        }

        /// <summary>
        /// When the current version has no patch URL, the flow moves on to the full package at
        /// once.
        /// </summary>
        private void DownloadPatch()
        {
            if (string.IsNullOrEmpty(_updateJob.patchUrl))
            {
                _status = StatusType.ToDownloadPkg;
                DoStatus();
                return;
            }
            var url = _updateJob.patchUrl;
            var checksum = _updateJob.patchChecksum;
            var path = GetPatchFilePath();
            ToDownloadFile(url, path, getVersionInfo: _updateJob.versionInfo, fileChecksum: checksum);
        }

        /// <summary>
        /// isPatchFail only changes the download dialog. An empty package URL ends in PkgUrlEmpty
        /// without any message. Setting _usePatchFile false makes a later success lead to the
        /// package install.
        /// </summary>
        private void DownloadPkg(bool isPatchFail = false)
        {
            if (string.IsNullOrEmpty(_updateJob.fullPkgUrl))
            {
                _status = StatusType.PkgUrlEmpty;
                return;
            }
            _usePatchFile = false;

            var url = _updateJob.fullPkgUrl;
            var checksum = _updateJob.fullPkgChecksum;
            var path = GetPkgFilePath();
            ToDownloadFile(url, path, getVersionInfo: _updateJob.versionInfo, fileChecksum: checksum, isPatchFail : isPatchFail);
        }

        /// <summary>
        /// Shared by patch and package downloads. While a download exists it is only polled, and a
        /// finished one is handed to OnDownloadFinished. That poll is how a silent download,
        /// started without a view to call back, gets completed on a later Check. Otherwise it asks
        /// for the remote size and the bytes already in the partial temp file, then downloads
        /// silently or after a confirmation dialog.
        /// </summary>
        private void ToDownloadFile(string url, string path, string getVersionInfo, string fileChecksum, bool isPatchFail = false)
        {
            if (_updateJob.isForced == false)
            {
                if (_isUserCancelUpdate
                    || (_isUserCancelUpdateInMobile && IsMobileNetwork))
                {
                    return;
                }
            }
            if (_downloader != null)
            {
                if (_downloader.IsFinished())
                {
                    OnDownloadFinished();
                }
                return;
            }
            TextLog.writeLine(GameBase.TLogType.ltLog, "#UpdateController# ToDownloadFile: Url =" + url + ", savePath=" + path + ", checksum=" + fileChecksum);
            UpdateDownloader.getFileSize(url, path, (totalSize, existSize) =>
            {
                TextLog.writeLine(GameBase.TLogType.ltLog, string.Format("{0} getDownloadFileSize: totalSize={1}, existSize={2}, Url={3}", Tag, totalSize, existSize, url));
                // A zero size is treated as an unusable response. Returning to Null restarts from
                // config on the next check.
                if (totalSize == 0)
                {
                    _status = StatusType.Null;
                    return;
                }
                // Example: a total of 50 MB with 20 MB already on disk gives isContinue true and a
                // 30 MB prompt. On Android over Wi-Fi, a resumed download always starts silently.
                var isContinue = existSize != 0;
                var toDownloadSize = totalSize - existSize;
                if (IsDownloadWithoutConfirm(toDownloadSize, isContinue))
                {
                    DownloadFile(url, path, fileChecksum, isShowView : false);
                    // Set after the silent download starts; it is read later, when patching
                    // begins.
                    _isPatchNoUi = true;
                }
                else
                {
                    _isPatchNoUi = false;
                    UpdateView.ShowToDownload(getVersionInfo, toDownloadSize, IsMobileNetwork, isContinue, _updateJob.isForced, isPatchFail, yes =>
                    {
                        GAImportUpdate.DownloadConfirm(yes, _updateJob.newVersion, _updateJob.curVersion, _usePatchFile, IsMobileNetwork, _updateJob.isForced);
                        if (yes)
                        {
                            DownloadFile(url, path, fileChecksum);
                        }
                        else
                        {
                            OnCancelUpdate();
                        }
                    });
                }
            });
        }

        /// <summary>
        /// Declining a forced update quits the app. Otherwise the cancel is recorded for the
        /// current network type, so later checks stay quiet.
        /// </summary>
        private void OnCancelUpdate()
        {
            if (_updateJob.isForced)
            {
                AppController.Instance.genericQuit();
                return;
            }
            if (IsMobileNetwork)
            {
                _isUserCancelUpdateInMobile = true;
            }
            else
            {
                _isUserCancelUpdate = true;
            }
        }

        private void OnDownloadFinished()
        {
            GAImportUpdate.DownloadResult(_downloader.GetResult(), _updateJob.newVersion, _updateJob.curVersion, _usePatchFile, IsMobileNetwork, _updateJob.isForced);
            if (_downloader.IsSuccess())
            {
                _status = (_usePatchFile ? StatusType.ToPatch : StatusType.ToInstall);
            }
            else if (_downloader.IsChecksumFail() == false)
            {
                UpdateView.ShowNetworkError();
                _downloader = null;
                return;
            }
            else
            {
                UpdateFolderHelper.Clear();
                _status = (_usePatchFile ? StatusType.DownloadPatchErr : StatusType.DownloadPkgErr);
            }
            _downloader = null;
            DoStatus();
        }

        /// <summary>
        /// Forced jobs always prompt. Non-forced jobs download silently on Windows. On Android over
        /// Wi-Fi they also download silently when resuming or when under 10485760 bytes: 8000000
        /// bytes passes and 20000000 does not. Every other case, such as a carrier network,
        /// prompts.
        /// </summary>
        private bool IsDownloadWithoutConfirm(long toDownloadSize, bool isContinue = false)
        {
            if (_updateJob.isForced)
            {
                return false;
            }
            if (FeatureConfig.IsWindows)
            {
                return true;
            }
            if (FeatureConfig.IsAndroid && IsWiFi)
            { //如果在WIFI下，选择大小小于10MB时，自动下载
                if (isContinue)
                {
                    return true;
                }
                if (toDownloadSize < AndroidWifiAutoDownloadMaxSizeMb * 1024 * 1024)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces _downloader. With the view shown, the view calls OnDownloadFinished; otherwise
        /// the next check picks up completion.
        /// </summary>
        private void DownloadFile(string url, string path, string fileChecksum, bool isShowView = true)
        {
            _downloader = new UpdateDownloader();
            _downloader.start(url, path, fileChecksum);
            if (isShowView)
            {
                UpdateView.ShowDownloading(_downloader, OnDownloadFinished, _updateJob.isForced);
            }
        }

        private static bool IsMobileNetwork { get { return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork; } }

        private static bool IsWiFi { get { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>
        /// Marks Patching first, so repeated checks do nothing until OnPatchFinish sets a new
        /// state. On platforms other than Android and Windows nothing starts and the state stays
        /// Patching.
        /// </summary>
        private void BackgroundPatch()
        {
            if (_status == StatusType.Patching)
            {
                return;
            }
            _status = StatusType.Patching;
            TextLog.writeLine(GameBase.TLogType.ltLog, "#UpdateController# toPatch:" + _updateJob.patchUrl + ", save:" + GetPatchFilePath());
            ProgressBox ui = null;
            if (!_isPatchNoUi)
                ui = UpdateView.ShowPatching(_updateJob.isForced);
            if (FeatureConfig.IsAndroid)
            {
                PatchBackgroundAndroid(ui);
            }
            else if (FeatureConfig.IsWindows)
            {
                PatchBackgroundPc(ui);
            }
        }

        /// <summary>
        /// Runs the patch on a thread-pool worker through the Java class. The worker is attached to
        /// the JVM for the JNI calls and detached afterwards. The result is then posted back to
        /// Unity's main thread, where the Java handle is disposed and the state machine continues.
        /// A silent patch uses one thread; with a progress box, PatchAPI picks the count. When hot
        /// update is enabled no package path is passed; otherwise the package file path is.
        /// </summary>
        private void PatchBackgroundAndroid(ProgressBox ui)
        {
            var patchFilePath = GetPatchFilePath();
            var pkgFilePath = _updateJob.isHotUpdateEnable ? null : GetPkgFilePath();
            var threadNum = ui != null ? PatchAPI.GetReasonableThreadNum() : 1;
            var jcls = new AndroidJavaClass("com.github.sisong.HotUnity");
            ThreadPool.QueueUserWorkItem(st =>
            {
                AndroidJNI.AttachCurrentThread();
                var res = PatchAPI.Patch(jcls, patchFilePath, threadNum, pkgFilePath);
                AndroidJNI.DetachCurrentThread();
                MainThreadDispatcher.Post((o) =>
                {
                    jcls.Dispose();
                    OnPatchFinish((int)res, ui);
                }, null);
            });
        }

        /// <summary>
        /// Runs the loader executable with -patch1 in the work folder, without a console window,
        /// and polls it from a coroutine. If the process cannot start, the result counts as -1,
        /// which leads to the package fallback.
        /// </summary>
        private void PatchBackgroundPc(ProgressBox ui)
        {
            _myProcess = new Process();
            try
            {
                _myProcess.StartInfo.FileName = UpdateFolderHelper.GetPcPatchFilePath();
                _myProcess.StartInfo.WorkingDirectory = UpdateFolderHelper.GetWorkPath();
                _myProcess.StartInfo.Arguments = "-patch1";
                _myProcess.StartInfo.CreateNoWindow = true; //不弹dos窗口
                _myProcess.EnableRaisingEvents = true;
                _myProcess.Start();
                AppController.Instance.StartCoroutine(DotProcessWaiting(_myProcess, ui));
            }
            catch (Exception e)
            {
                TextLog.writeLine(GameBase.TLogType.ltLog, "#UpdateController# try call patch error: " + e.Message + ".");
                OnPatchFinish(-1, ui);
            }
        }

        /// <summary>
        /// Exit code 0 means success and leads to install. Any other value becomes PatchFail, and
        /// DoStatus answers that by clearing the update folder and downloading the full package.
        /// </summary>
        private void OnPatchFinish(
            int result, ProgressBox show)
        {
            if (show != null)
                show.Close();

            TextLog.writeLine(GameBase.TLogType.ltLog, string.Format("{0} patchResult:{1}, url={2}, file:{3}", Tag, result, _updateJob.patchUrl, GetPatchFilePath()));
            GAImportUpdate.PatchResult(result.ToString(), _updateJob.newVersion, _updateJob.curVersion, _updateJob.isForced, _updateJob.isHotUpdateEnable);
            _status = (result == 0 ? StatusType.ToInstall : StatusType.PatchFail);
            DoStatus();
        }

        /// <summary>
        /// Checks once per second whether the patch process has exited, then reports its exit code
        /// and disposes of it.
        /// </summary>
        private System.Collections.IEnumerator DotProcessWaiting(Process process, ProgressBox show)
        {
            if (process == null)
            {
                yield break;
            }
            while (!process.HasExited)
            {
                yield return new WaitForSeconds(1.0f);
            }
            OnPatchFinish(_myProcess.ExitCode, show);
            if (_myProcess != null)
            {
                _myProcess.Dispose();
                _myProcess = null;
            }
        }

        /// <summary>
        /// Forced jobs install without asking. Otherwise the user is asked, and a refusal keeps
        /// later checks from asking again.
        /// </summary>
        private void GoInstall()
        {
            if (_updateJob.isForced)
            {
                GAImportUpdate.InstallConfirm(true, _updateJob.newVersion, _updateJob.curVersion, _usePatchFile, _updateJob.isForced, _updateJob.isHotUpdateEnable);
                GoInstallNow();
                return;
            }
            if (_isUserCancelInstall)
            {
                return;
            }
            UpdateView.ShowToInstall(yes =>
            {
                GAImportUpdate.InstallConfirm(yes, _updateJob.newVersion, _updateJob.curVersion, _usePatchFile, _updateJob.isForced, _updateJob.isHotUpdateEnable);
                if (yes == false)
                {
                    _isUserCancelInstall = true;
                }
                else
                {
                    GoInstallNow();
                }
            }, _updateJob.versionInfo, _updateJob.newVersion);
        }

        /// <summary>
        /// Writes the install marker before anything that may end the app. On Android a hot-update
        /// patch takes effect by restarting the app; every other case installs the package apk.
        /// </summary>
        private void GoInstallNow()
        {
            SetGoInstall(_updateJob.curVersion, _updateJob.newVersion, _usePatchFile, _updateJob.isForced, _updateJob.isHotUpdateEnable);
            if (FeatureConfig.IsWindows)
            {
                OnInstallPc();
            }
            else if (FeatureConfig.IsAndroid)
            {
                if (_updateJob.isHotUpdateEnable && _usePatchFile)
                {
                    AndroidAPI.RestartApp();
                }
                else
                {
                    AndroidAPI.InstallApk(GetPkgFilePath());
                }
            }
        }

        /// <summary>
        /// With a patch, it first puts a patched loader in place. It then launches the temporary
        /// loader copy with -patch2 or -sfx plus startup parameters built from the current login,
        /// and quits the app. If the start fails, the error is logged and the app keeps running.
        /// The process object is disposed either way, which does not stop a process that has
        /// started.
        /// </summary>
        private void OnInstallPc()
        {
            if (_usePatchFile)
            {
                UpdateFolderHelper.UpdatePcLoader();
            }
            var arg = _usePatchFile ? "-patch2" : "-sfx";
            _myProcess = new Process();
            try
            {
                _myProcess.StartInfo.FileName = UpdateFolderHelper.GetTempLoaderFile();
                _myProcess.StartInfo.WorkingDirectory = UpdateFolderHelper.GetWorkPath();
                var userInfo = AppController.Instance.getUserLoginInfo();
                var param = new StartupParameter() { username = userInfo.userName, password = userInfo.PasswordRaw };
                var paramStr = StartupParameter.BuildString(param);
                _myProcess.StartInfo.Arguments = arg + " " + paramStr;
                _myProcess.Start();
            }
            catch (Exception e)
            {
                TextLog.writeLineWithParams(GameBase.TLogType.ltLog, "#UpdateController#try start Loader error:{0}", e.Message);
                return;
            }
            finally
            {
                if (_myProcess != null)
                {
                    _myProcess.Dispose();
                }
            }
            Application.Quit();
        }

        /// <summary>
        /// One marker file per current version, kept inside the update folder.
        /// </summary>
        private string GetGoInstallFilePath(string curVersion)
        {
            const string fileName = "go_install_{0}.tmp";
            return UpdateFolderHelper.GetFullPath(string.Format(fileName, curVersion));
        }

        /// <summary>
        /// Appends curVersion|toVersion|usePatch|isForce|isHot, for example
        /// 1.2.0|1.3.0|True|False|True. The bools are written as True or False, so
        /// Convert.ToBoolean can read them back.
        /// </summary>
        private void SetGoInstall(string curVersion, string toVersion, bool usePatch, bool isForce, bool isHot)
        {
            File.AppendAllText(GetGoInstallFilePath(curVersion), string.Format("{0}|{1}|{2}|{3}|{4}", curVersion, toVersion, usePatch, isForce, isHot));
        }

        /// <summary>
        /// If a marker for the running version still exists, an install started from this version
        /// did not move the app to the new one. The last record is then reported as a failed
        /// install and the marker is deleted. After a successful install AppVersion has changed, so
        /// the old marker is never looked up.
        /// </summary>
        private void CheckGoInstall(string curVersion)
        {
            if (_isCheckGoInstall)
            {
                return;
            }
            _isCheckGoInstall = true;
            var filePath = GetGoInstallFilePath(curVersion);
            if (File.Exists(filePath) == false)
            {
                return;
            }
            try
            {
                var allReads = File.ReadAllLines(filePath);
                // An empty file gives index -1 and a short record fails at the split. Both throw
                // into the catch below, which leaves the file in place.
                var lastRead = allReads[allReads.Length - 1];
                var res = lastRead.Split('|');
                GAImportUpdate.InstallResult(false, res[1], res[0], Convert.ToBoolean(res[2]), Convert.ToBoolean(res[3]), Convert.ToBoolean(res[4]));
                File.Delete(filePath);
            }
            catch //兼容以前，读取出错也无所谓
            {

            }
        }
    }
}
