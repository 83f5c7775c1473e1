/*
 * Starts a separately installed client that lives next to this app's install folder, installing or
 * downloading it first when needed. GotoNORNERIO2D finds the root from the running executable's
 * path and tries the loader, then the entry executable. If neither exists it calls GuideToInstall,
 * which runs a present installer and retries the launch when the installer exits. Without an
 * installer it offers a download and shows progress, then calls GuideToInstall again.
 * NeedShowGuide decides once per login user whether to show a guide, counting shows in the player
 * archive; the static downloadJob lets a repeated request reattach to a running download.
 */
using System;
using System.IO;
using Components;
using Components.ProcessComm;
using Components.Network;
using Components.UI;
using GameBase;
using GameBase.RestHttp;
using Home;
using Common;

namespace Home2
{
    public static class NORNERIO2DLauncher
    {
        const string NORNERIOLoader = "H_Loader.exe";
        const string NORNERIOEntry = "NORNERIO.exe";
        /// <summary>
        /// Only the path part of the fixed URI is kept; it is prefixed with the INSTALLER_SERVER
        /// environment variable, or with a localhost host when that variable is unset.
        /// </summary>
        static readonly string NORNERIOInstallerUrl = (Environment.GetEnvironmentVariable("INSTALLER_SERVER") ?? "http://127.0.0.1") + new Uri("https://download1.game-vendor.example/download/NORNERIOUpdate.exe").AbsolutePath;
        const string NORNERIOInstaller = "NORNERIOUpdate.exe";
        /// <summary>
        /// Cached answer of NeedShowGuide; null means it has not yet been computed for the current
        /// user.
        /// </summary>
        private static bool? needShow = null;
        /// <summary>
        /// Id of the running installer download; while it is set, GuideToInstall shows progress
        /// instead of starting another download.
        /// </summary>
        private static long? downloadJob = null;

        static void ClearNeedShow(bool isChangeUser, bool FirstLoginEntrance)
        {
            // Only a user change drops the cache, so the next call counts again for the new user;
            // the second flag is ignored.
            if (isChangeUser) needShow = null;
        }

        public static bool NeedShowGuide()
        {
            if (needShow.HasValue)
                return needShow.Value;

            // 没有黄金岛资源不显示动态引导
            var root = GetRootPath(Environment.GetCommandLineArgs().SafeGetWithDefault(0, string.Empty));
            if (!File.Exists(Path.Combine(root, NORNERIOLoader))
             && !File.Exists(Path.Combine(root, NORNERIOEntry)))
                return false;

            // 3 次动态引导机会
            var userName = AppController.Instance.getUserLoginInfo().userName;
            // With stored counts 0, 1 and 2 the guide shows and the count goes up, so it appears
            // on at most three logins per user name.
            var curGuideCount = PlayerArchiveHelper.instance().GetGlobalValue(userName, "NORNERIO2DGuide", 0);
            needShow = curGuideCount < 3;
            if (needShow.Value)
                PlayerArchiveHelper.instance().SetGlobalValue<int>(userName, "NORNERIO2DGuide", curGuideCount + 1, false);

            // Removing before adding keeps a single subscription however many times the value is
            // recomputed.
            AppController.Instance.onLoginEntrance -= ClearNeedShow;
            AppController.Instance.onLoginEntrance += ClearNeedShow;

            return needShow.Value;
        }

        public static void GotoNORNERIO2D()
        {
            var root = GetRootPath(Environment.GetCommandLineArgs().SafeGetWithDefault(0, string.Empty));
            if (!LaunchNORNERIO2D(root))
                GuideToInstall(root);
        }

        static string GetRootPath(string selfAppPathFile)
        {
            // Goes one level above the executable's folder, so for root/download/app.exe the
            // result is root; if the directory has no separator, LastIndexOf returns -1 and
            // Substring throws.
            var selfAppPath = Path.GetDirectoryName(selfAppPathFile);
            // 去掉 download 节点
            var lastSep = selfAppPath.LastIndexOf(Path.DirectorySeparatorChar);
            return selfAppPath.Substring(0, lastSep);
        }

        static bool LaunchNORNERIO2D(string root)
        {
            // The loader is preferred; the entry executable is tried only when no loader exists.
            var app = Path.Combine(root, NORNERIOLoader);
            if (File.Exists(app))
            {
                LaunchWithUserInfo(app);
                return true;
            }

            app = Path.Combine(root, NORNERIOEntry);
            if (File.Exists(app))
            {
                LaunchWithUserInfo(app);
                return true;
            }

            return false;
        }

        // 通过命令行参数登录经典版
        static void LaunchWithUserInfo(string app)
        {
            var userInfo = AppController.Instance.getUserLoginInfo();
            // The user's name and raw password go into the command-line string passed to the
            // launched program.
            var arg = StartupParameter.BuildString(new StartupParameter
            {
                username = userInfo.userName,
                password = userInfo.PasswordRaw,
            });
            // A non-null process counts as started: success is reported and this app quits.
            // Otherwise the failure is reported and a message box is shown.
            if (LaunchHelper.LaunchApplication(app, arg) != null)
            {
                GAImportHome.GotoNORNERIO2D(true);
                AppController.Instance.genericQuit();
            }
            else
            {
                GAImportHome.GotoNORNERIO2D(false);
                MessageBox.ShowMessage(
                    "黄金岛经典版异常，打开失败",
                    null,
                    null
                );
            }
        }

        static void GuideToInstall(string root)
        {
            var installer = Path.Combine(root, NORNERIOInstaller);
            if (File.Exists(installer))
            {
                // Runs with empty arguments; a null process means the installer did not start.
                var installProcess = LaunchHelper.LaunchApplication(installer, "");
                if (installProcess == null)
                {
                    MessageBox.ShowMessage(
                        "黄金岛经典版异常，安装程序启动失败",
                        null,
                        null
                    );
                    return;
                }

                // The waiting overlay stays up until the installer process exits; the exit
                // callback reports each stage and retries the launch from the same root.
                Waiting.CreateInstance("正在安装黄金岛经典版……");
                GAImportHome.InstallNORNERIO2D("ready");
                LaunchHelper.ListenExited(installProcess, () =>
                {
                    GAImportHome.InstallNORNERIO2D("installed");
                    Waiting.ClearInstance();
                    if (!LaunchNORNERIO2D(root))
                    {
                        GAImportHome.InstallNORNERIO2D("fail");
                        MessageBox.ShowMessage(
                            "黄金岛经典版异常，安装失败",
                            null,
                            null
                        );
                    }
                    else
                    {
                        GAImportHome.InstallNORNERIO2D("done");
                    }
                });
                return;
            }

            // A download already running is reattached to instead of being started again.
            if (downloadJob.HasValue)
            {
                ShowDownloadProgress(downloadJob.Value, () => GuideToInstall(root));
                return;
            }

            ConfirmationBox.ShowMessage(
                "是否下载黄金岛经典版？",
                (yes, obj) =>
                {
                    // The answer is reported before it is acted on, including a refusal.
                    GAImportHome.DownloadNORNERIO2D(yes);
                    if (!yes)
                        return;

                    // 1. download file
                    downloadJob = Downloader.Instance.DownloadFile(
                        NORNERIOInstallerUrl,
                        installer,
                        (ok) => downloadJob = null
                    );
                    // On success the finish action re-enters GuideToInstall, which now finds the
                    // installer file and runs it.
                    ShowDownloadProgress(downloadJob.Value, () => GuideToInstall(root));
                },
                ConfirmationBoxButtons.YesNo,
                "下载",
                "算了",
                null,
                true,
                ButtonLayoutType.OKButtonOnRight);
        }

        static void ShowDownloadProgress(long downloadJob, Action onFinish)
        {
            var progressBox = ProgressBox.Show(
                "下载慢？可以用后台下载，边下边玩哦",
                "",
                null,
                "后台下载"
            );
            // Called every 0.5 seconds; returning false after closing the box stops the refresh,
            // and returning true keeps polling.
            progressBox.StartRefresh(
                (pb) =>
                {
                    var status = Downloader.Instance.GetDownloadStatus(downloadJob);
                    if (status.isFinished)
                    {
                        if (status.status == DownloadStatusType.Success)
                            onFinish();
                        else
                            MessageBox.ShowMessage(
                                "黄金岛经典版下载异常，请稍后再试",
                                null,
                                null
                            );
                        pb.Close();
                        return false;
                    }

                    // Float division: 5 MB of 20 MB gives 0.25, while a sizeAll of 0 gives NaN or
                    // infinity rather than an exception.
                    pb.progressBar.ProgressFloat = ((float)status.sizeNow) / status.sizeAll;
                    var progressMsg = string.Format(
                        "{0} / {1}",
                        Downloader.FriendlySize(status.sizeNow),
                        Downloader.FriendlySize(status.sizeAll)
                    );
                    pb.txtInfo.text = progressMsg;
                    return true;
                },
                interval: 0.5f
            );
        }
    }
}
