/*
 * Drives the 3D win settlement screen from a ZiPaiWinBalanceModel. Each update either hides and
 * resets the screen, or hides the main UI canvas and UI camera, binds the continue button to
 * model.onFinish and restarts the presentation coroutine. That coroutine plays cheers, moves the
 * camera over the winning card groups, shows the winner and effects, fills the hu-xi, tun and
 * ming-tang panels with short pauses, then calls onFinish. Reset restores the main canvas and UI
 * camera and clears each child view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;
using Components;
using Components.Avatar;
using Components.Card;
using Components.Cam;
using Components.UI;
using Components.WinBalance3D;
using CustomUserControl;
using GameBase;
using ScripCardType;
using UnityEngine;
using UnityEngine.UI;

namespace PHZ.WinBalance3D
{
    /// <summary>
    /// 胡牌调用方可以做的一些事情诸如: <br/>
    /// 1来回几次调用 UpdateModel, 初始(默认)传入error code, 之后在传入最终的模型值;<br/>
    /// 2可以执行各种动画, 如抽屉动画, 播放音效;
    /// 3最终关闭结算界面执行胡牌后的各种通知及逻辑;
    /// 即胡牌流程以及额外的各种逻辑都可以在此实现
    /// </summary>
    public class WinBalanceView : ModelingViewInTime<ZiPaiWinBalanceModel>
    {
        public PaiXings3DView paiXing3DView;
        public WinEffectView winEffectView;
        public TotalHuXiView totalHuXiView;
        public PlayerPanelView WinerPlayer;
        public TunShuInfoView tunShuInfoView;
        public MingTangListView mingTangView;
        public GameObject mingTangContent;
        public Button btnContinue;
        public GameObject mainUICanvas;
        public float uiAnimTime = .2f;
        public float lastKeepTime = 2;

        protected override void UpdateModel(ZiPaiWinBalanceModel model, ref float timeTaken)
        {
            // When show is false, Reset undoes the canvas and camera changes made below.
            gameObject.SetActive(model.show);
            if (!model.show)
            {
                Reset();
                return;
            }

            mainUICanvas.SetActive(false);
            CameraManager.FindInstance.UICamera.enabled = false;
            // Listeners are replaced rather than added, so repeated updates leave a single binding
            // on the button.
            btnContinue.onClick.RemoveAllListeners();
            btnContinue.onClick.AddListener(() =>
            {
                model.onFinish();
            });
            // Stopping first keeps an earlier presentation from running alongside the new one.
            StopAllCoroutines();
            StartCoroutine(PlayWinBalanceAnimation(model));
        }

        IEnumerator PlayWinBalanceAnimation(ZiPaiWinBalanceModel model)
        {
            var msg = model.balanceMsg;
            var winIdx = model.balanceMsg.WinIdx;
            var gameData = model.balanceMsg.GameData;
            PHZAudioSourceMgr.instance().playWinCheers();
            var paiXingModel = GetPaiXingModel(gameData.WinPaiXing, winIdx);
            yield return StartCoroutine(paiXing3DView.ShowCameraMove(paiXingModel));
            WinerPlayer.Show(model.balanceMsg.playerModel);
            WinerPlayer.gameObject.SetActive(true);
            PlayGeneralVictory(winIdx);
            if (model.isBigWin)
            {
                winEffectView.PlayNormalWinFX(winIdx);
            }

            yield return StartCoroutine(paiXing3DView.ShowPaiXing(paiXingModel));
            totalHuXiView.UpdateWinPaiXing(gameData.WinPaiXing);
            yield return new WaitForSeconds(uiAnimTime);
            mingTangContent.SetActive(true);
            // isZiMo is true when FanPaoSeatIndex equals WinSeatIndex; the tun view receives it
            // only when msg.ShowZiMoFlag is also set.
            var isZiMo = gameData.WindCard.FanPaoSeatIndex == gameData.WinSeatIndex;
            tunShuInfoView.UpdateTunCount(gameData.WinPaiXing.TunCount, msg.Unit,
                isZiMo && msg.ShowZiMoFlag);
            yield return new WaitForSeconds(uiAnimTime);
            yield return StartCoroutine(mingTangView.UpdateMingTang(gameData.WinMingTang, gameData.IsFenDing,
                msg.TotalWinCount,
                msg.Unit));
            yield return new WaitForSeconds(lastKeepTime);
            model.onFinish?.Invoke();
        }

        /// <summary>
        /// The avatar is looked up by seat index; a missing or invalid avatar is skipped.
        /// </summary>
        private void PlayGeneralVictory(int winSeatType)
        {
            var pa = RoomPlayerAvatar.GetInstance(false).Avatars[winSeatType];
            if (pa != null && pa.isValid)
            {
                pa.PlayGeneralVictory(true, false);
            }
        }

        /// <summary>
        /// Builds one PaiXing per entry of SinglePaiXing, in the same order, from that entry's card
        /// numbers; seatType is cast straight to TSeatType.
        /// </summary>
        private PaiXings3DView.Model GetPaiXingModel(TWinPaiXing winPaiXing, int seatType)
        {
            var model = new PaiXings3DView.Model()
            {
                winSeat = (TSeatType) seatType,
                paiXings = new List<PaiXing>()
            };
            var list = winPaiXing.SinglePaiXing;
            for (var i = 0; i < list.Length; i++)
            {
                var paiXing = new PaiXing(list[i].CardNos.ToList());
                model.paiXings.Add(paiXing);
            }

            return model;
        }

        /// <summary>
        /// Starts from the reset state, with the main canvas visible and child views cleared.
        /// </summary>
        private void Awake()
        {
            Reset();
        }

        private void Reset()
        {
            StopAllCoroutines();
            mainUICanvas.SetActive(true);
            CameraManager.FindInstance.UICamera.enabled = true;
            winEffectView.Clear();
            paiXing3DView.Reset();
            totalHuXiView.Clear();
            WinerPlayer.gameObject.SetActive(false);
            tunShuInfoView.Clear();
            mingTangView.Clear();
            mingTangContent.SetActive(false);
        }
    }
}
