/*
 * Drives the in-game feedback report. The toolbar button sends feedback at once when the game is
 * idle, and holds it in a list while a game or its balance screen is showing. The global top
 * button always sends at once. A click waits for the end of the frame, captures the screen at half
 * width and half height, and shows the report view. On send, it builds a feedback with the
 * screenshot as a PNG attachment and the username appended, then sends or stores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo.UniReport;
using Components.DataCenter;
using Components.GameRecord;
using Components.UserReport.View;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Components.UserReport
{
    public partial class UserReportCtrler : SubCtrler
    {
        public UserReportCtrler Init()
        {
            // After every scene load, the toolbar button is reset to send at once if no game is
            // running; the status handler below covers later changes.
            SceneLoader.Instance.OnSceneLoadFinish.Subscribe(_ =>
            {
                if (App.database.CurrentGameStatus == GameStatus.Idle)
                    SetToolBarReportSendNow(true);
            });

            // Init should run once; each extra call adds another subscription and another handler.
            App.database.OnAppStatusChanged += SetCreateReportBtnByStatus;

            return this;
        }

        /// <summary>
        /// Both PlayingGame and ShowBalance hold feedback; any status not listed leaves the button
        /// as it was.
        /// </summary>
        private void SetCreateReportBtnByStatus(GameStatus status)
        {
            switch (status)
            {
                case GameStatus.Idle:
                    // Going back to idle sends the feedback held during the game.
                    ClearFeadbackList();
                    SetToolBarReportSendNow(true);
                    break;
                case GameStatus.PlayingGame:
                    SetToolBarReportSendNow(false);
                    break;
                case GameStatus.ShowBalance:
                    SetToolBarReportSendNow(false);
                    break;
            }
        }

        
        /// <summary>
        /// 设置工具栏的反馈按钮 会根据当前是否牌局中而决定是否发送或者询问后再发送
        /// </summary>
        /// <param name="isSendNow"></param>
        private void SetToolBarReportSendNow(bool isSendNow)
        {
            // isSendNow is captured when the model is pushed, so the button keeps this behaviour
            // until the next push.
            PushToView(new ToolbarCreateReportView.Model()
            {
                OnClick = () => ShowUserReport(isSendNow),
            }
            );
        }

        /// <summary>
        /// 设置首页顶部右侧反馈按钮的显隐
        /// </summary>
        /// <param name="isShow"></param>
        public void SetGlobalReportBtnShow(bool isShow)
        {
            PushToView(new GlobalTopCreateReportView.Model()
            {
                IsShow = isShow,
                OnClick = () => ShowUserReport(true),
            });
        }

        /// <summary>
        /// 上传上一局的牌局记录。没有的话返回一个Empty的值
        /// </summary>
        /// <returns></returns>
        private IObservable<GameRecordHeader> UploadLastRecord()
        {
            // A dirty record is saved first so that the game just played is the one uploaded;
            // otherwise the last saved path is used.
            var recStr = GameRecorder.Current.IsDirty ? GameRecorder.Current.Save() : GameRecorder.Current.LastSaveRec;
            var gameRecord = GameRecordHelper.LoadRecordHeaderFromFile(recStr);
            // A loaded header whose FilePath differs from the requested path counts as a failed
            // load and is replaced by an empty header.
            if (recStr != gameRecord.FilePath)
            {
                // 加载失败
                gameRecord = new GameRecordHeader();
            }
            return Home.GameRecordComm.UploadRecord(gameRecord);
        }

        // 对话框上的按钮点击显示
        private void ShowUserReport(bool isSendNow)
        {
            // Waiting for the end of the frame lets ReadPixels in TakeScreenShot read the fully
            // rendered screen before the report view is pushed on top.
            Observable.NextFrame(FrameCountType.EndOfFrame).Subscribe(_ =>
            {
                // The start metric is labelled "Idle" for send-now clicks and "PlayingGame" for
                // held ones, including during ShowBalance.
                UserReportMetric.StartReport(isSendNow?"Idle":"PlayingGame");

                var ss = TakeScreenShot();
                // The screenshot is encoded once, and the same bytes are attached under the name
                // "ss.png" whether the feedback is sent or saved.
                var ssBytes = ss.texture.EncodeToPNG();
                var screenShotFile = new ReportFileInfo()
                {
                    contentBytes = ssBytes,
                    byteLenth = ssBytes.Length,
                    fileName = "ss" + _unityScreenShotType,
                };

                PushToView(new UserReportView.Model()
                {
                    IsShow = true,
                    OnClose = OnClose,
                    ScreenShot = ss,
                    OnSend = (phoneNumber, description) =>
                    {
                        // Records the send metric and hides the view before building the feedback.
                        UserReportMetric.SendReport();

                        CloseReport();
                        var feadback = new UserFeadback()
                        {
                            contacts = phoneNumber,
                            description = description,
                            files = new[] {screenShotFile}
                        };
                        if (!string.IsNullOrEmpty(App.database.CurrentUsername))
                        {
                            // When a username is known, it is appended to the description on its
                            // own line.
                            feadback.description += "\n用户名：" + App.database.CurrentUsername;
                        }
                        if (isSendNow)
                        {
                            SendFeadback(feadback);
                        }
                        else
                        {
                            SaveFeadback(feadback);
                        }
                    }
                });
            });
        }

        private void OnClose()
        {
            // Closing without sending records a cancelled report.
            UserReportMetric.CancelReport();
            CloseReport();
        }

        void CloseReport()
        {
            PushToView(new UserReportView.Model() // 以后需要初始化模型的时候可以使用这种方式
            {
                IsShow = false
            });
        }

        private readonly string _unityScreenShotType = ".png";

        /// <summary>
        /// 截屏生成新的截图，并且生成图片文件附件。为了省事，这次就直接用1/4的比例，尽量缩小截图的复杂度
        /// </summary>
        /// <returns></returns>
        private Sprite TakeScreenShot()
        {
            int width = Screen.width;           // 获取当前屏幕的宽度
            int height = Screen.height;         // 获取当前屏幕的高度
            Rect rect = new Rect(0, 0, width, height);
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            tex.ReadPixels(rect, 0, 0);
            // Halving both sides keeps a quarter of the pixels: a 1920x1080 screen becomes
            // 960x540.
            rect.width /= 2;                    // 缩小屏幕截图的比例
            rect.height /= 2;
            var fullTex = tex;
            tex = ZoomOutTex(tex, (int) rect.width, (int) rect.height);
            // The full-size texture is destroyed once the smaller copy exists, because only the
            // copy backs the sprite.
            UnityEngine.Object.Destroy(fullTex);

            // Apply uploads the pixels written by SetPixel, so the sprite shows them.
            tex.Apply();
            // The sprite covers the whole texture, with its pivot at the centre.
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one*0.5f);
        }

        /// <summary>
        /// 粗暴缩小图片至指定大小
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private Texture2D ZoomOutTex(Texture2D origin, int width, int height)
        {
            // Sizes are clamped to the source, so the method never enlarges an image.
            width = Mathf.Min(width, origin.width);
            height = Mathf.Min(height, origin.height);
            var tex = new Texture2D(width, height, origin.format, false);
            // The scale is source pixels per target pixel. Going from 1920 to 960 gives 2, so
            // target pixel (10, 5) averages the 2x2 block that starts at (20, 10). A fractional
            // scale such as 2.2 rounds the block up to 3x3.
            var scale = new Vector2((float)origin.width / width, (float)origin.height / height);
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    var gap = GetAverageColor(origin, (int)(i * scale.x), (int)(j * scale.y), Mathf.CeilToInt(scale.x), Mathf.CeilToInt(scale.y));
                    tex.SetPixel(i, j, gap);
                }
            }

            return tex;
        }

        private Color GetAverageColor(Texture2D origin, int xStart, int yStart, int blockW, int blockH)
        {
            var colorBlock = origin.GetPixels(xStart, yStart, blockW, blockH);
            var color = new Color();
            // Each pixel is divided by the block size before summing, so each of the four pixels
            // in a 2x2 block adds a quarter of its colour.
            colorBlock.ForEach(_ => color += _ / colorBlock.Length);
            return color;
        }


        /// <summary>
        /// Holds feedback that was submitted while feedback was not being sent at once;
        /// SaveFeadback adds to it.
        /// </summary>
        private List<UserFeadback> _feadbacks = new List<UserFeadback>();

        private void SendFeadback(UserFeadback feadback)
        {
            App.uniReport.UserFeedback(feadback);
        }

        private void SaveFeadback(UserFeadback feadback)
        {
            _feadbacks.Add(feadback);
        }

    }
}
