/*
 * Shows the dialogs of the app update flow. It offers to open the update link, to download or to
 * install a new version, and shows download, verify and patch progress and error messages. Each
 * method returns without showing anything unless the current scene is Home; in that case callbacks
 * such as onSelect and onFinish are never called. Answers go back to the caller through these
 * callbacks, and the view keeps no state of its own.
 */
using System;
using Components.Network;
using Components.UI;
using Components.Update;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Components.Update
{
    /// <summary>
    /// 更新模块的图像呈现
    /// </summary>
    class UpdateView
    {
        /// <summary>
        /// A mandatory update offers only a Yes button. Choosing it shows the same dialog again
        /// after onSelect runs, so the prompt keeps coming back.
        /// </summary>
        public static void ShowToOpenUrl(string updateTips, string newVersion, bool isMust, Action<bool> onSelect)
        {
            if (SceneLoader.Instance.NowSceneName != SceneType.Home) return;

            ConfirmationBox.ShowMessage("已发现新版本（" + newVersion + "）：\n\n" + updateTips, 
                delegate(bool yes, object obj)
                {
                    onSelect(yes);
                    if (isMust && yes) ShowToOpenUrl(updateTips, newVersion, isMust, onSelect);
                }, isMust ? ConfirmationBoxButtons.Yes : ConfirmationBoxButtons.YesNo,
                "去更新", isMust ? "退出游戏" : "稍等", null, false);
        }

        /// <summary>
        /// 提示安装新版本
        /// </summary>
        public static void ShowToInstall(Action<bool> onSelect, string updateTips, string newVersion)
        {
            if (SceneLoader.Instance.NowSceneName != SceneType.Home) return;

            // Offers to install a version that is already prepared; the choice goes to onSelect
            // unchanged.
            ConfirmationBox.ShowMessage("已为您准备好新版本（" + newVersion + "），是否立即安装？\n\n" + updateTips,
                delegate(bool yes, object obj)
                {
                    onSelect(yes);
                }, ConfirmationBoxButtons.YesClose,
                "好的", "稍等", null,true);
        }

        /// <summary>
        /// 当前正在更新版本。隐藏条重新可以显示
        /// </summary>
        /// <param name="inMobile">正在走移动网络</param>
        public static void ShowToDownload(string sInfo, long toDownloadSize, bool inMobile, bool isContinue,
            bool isMust, bool isPatchFail, Action<bool> onSelect)
        {
            if (SceneLoader.Instance.NowSceneName != SceneType.Home) return;

            // 选项的描述：继续 | 下载
            var btnYesDesc = (isContinue ? "继续" : String.Empty);
            var sFriendlySize = Downloader.FriendlySize(toDownloadSize);
            // On mobile data, both the size and the network notice are coloured yellow with rich
            // text tags.
            sFriendlySize = inMobile ? String.Format("<color=yellow>{0}</color>", sFriendlySize) : sFriendlySize;
            var sMobileTips = inMobile ? "正处于<color=yellow>移动网络</color>" : "已处于WiFi环境";
            // A failed patch replaces the caller's info with a notice that the full package will
            // be downloaded.
            if (isPatchFail)
            {
                sInfo = "补丁包异常，准备下载完整安装包。";
            }

            ConfirmationBox.ShowMessage(
                String.Format("{0}\n\n{1},是否{3}下载更新包({2})?", sInfo, sMobileTips, sFriendlySize, btnYesDesc),
                delegate(bool yes, object obj)
                {
                    onSelect(yes);
                }, isMust ? ConfirmationBoxButtons.Yes : ConfirmationBoxButtons.YesNo,
                "下载", isMust ? "退出游戏" : "稍等", null, true);
        }

        public static void ShowDownloading(UpdateDownloader downloader, Action onFinish, bool isMust)
        {
            if (SceneLoader.Instance.NowSceneName != SceneType.Home) return;

            // Nothing is shown without a downloader.
            if (downloader == null) return;
            // Background download is offered only for optional updates; a mandatory update gets no
            // second button.
            ProgressBox.Show(
                isMust ? "正在下载更新包:" : "下载慢？可以用后台下载，边下边玩哦","",null, isMust ? null : "后台下载")
                .StartRefresh((box) =>
                {
                    // 如果结束了
                    if (downloader.IsFinished())
                    {
                        box.Close();
                        if (onFinish != null) onFinish();
                        return false;
                    }

                    // 下载已经结束了开始检查
                    if (downloader.IsVerifying())
                    {
                        // Finished is checked first, so a downloader that reports both states
                        // closes the box instead of showing verification.
                        ShowVerifying(box);
                        return true;
                    }

                    // 正在在走下载流程
                    var status = downloader.GetDownLoadStatus();
                    // Turns off the repeating animation that ShowVerifying switches on, so the bar
                    // shows real progress again.
                    box.progressBar.SetRepeatly(false);

                    // The cast comes before the division to avoid integer division: 512 of 2048
                    // bytes gives 0.25.
                    box.progressBar.ProgressFloat = (float) status.sizeNow/status.sizeAll;
                    box.txtInfo.text = string.Format("{0} / {1}", Downloader.FriendlySize(status.sizeNow),
                        Downloader.FriendlySize(status.sizeAll));
                    return true;
                }, 0.1f);
        }

        /// <summary>
        /// 把指定的ProgressBox切换为更新校验时的显示，传null时不做处理
        /// </summary>
        private static void ShowVerifying(ProgressBox showingBox)
        {
            if (showingBox == null) return;
            showingBox.txtTitle.text = "下载已完成，马上就好";
            showingBox.txtInfo.text = "正在校验，请稍后";
            showingBox.BtnNo.text = "后台校验";
            // Verification has no measurable progress, so the bar switches to its repeating mode.
            showingBox.progressBar.SetRepeatly(true);
        }

        /// <summary>
        /// Returns null when the scene is not Home, so callers must check before using the box.
        /// </summary>
        public static ProgressBox ShowPatching(bool isMust)
        {
            if (SceneLoader.Instance.NowSceneName != SceneType.Home) return null;

            var box = ProgressBox.Show("下载已完成，马上就好", "正在准备安装包，请稍后", null, isMust ? null : "后台准备");
            box.progressBar.SetRepeatly(true);
            return box;
        }

        /// <summary>
        /// Plain message boxes with no callback; nothing is shown when the scene is not Home.
        /// </summary>
        public static void ShowPkgFileError()
        {
            if (SceneLoader.Instance.NowSceneName != SceneType.Home) return;
            MessageBox.ShowMessage("安装包异常，请稍后再试。");
        }

        public static void ShowNetworkError()
        {
            if (SceneLoader.Instance.NowSceneName != SceneType.Home) return;
            MessageBox.ShowMessage("下载异常，请稍后再试。");
        }
    }
}
