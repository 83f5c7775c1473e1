/*
 * Plays the winner showcase for a round. The camera moves to the winning seat, the winner's panel
 * and victory pose appear, and the winning cards are laid out. Then the score, the taxi count and
 * the UI animations play in one DOTween sequence before model.onFinish runs. UpdateModel with show
 * set to false and Awake both call Reset. Reset stops the coroutines, kills the sequence by its
 * id, and restores the main UI canvas and UI camera that showing had turned off.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using Cheers;
using Common;
using UnityEngine;
using NCGZ;
using UnityEngine.UI;
using Components.PlayerInfo;
using NCGZ.GameModel.PokerResource;
using Common.GameModel;
using ChinesePokerAI;
using Components.UIAnimation;
using Components.Attributes;
using Components.UI;
using Components;
using Components.Events;
using Components.Networks;
using GameBase;
using Components.Avatar;

namespace PDK.View
{
    public class BalanceFirstView : ModelingViewInTime<PDKBalanceModel1>
    {
        [SerializeField]
        private Components.UI.PlayerPanelView winnerInfo;
        public PDKPaiXings3DView paiXing3DView;
        public Components.WinBalance3D.WinEffectView winEffectView;
        public TaxiCountView taxiCountView;

        public GameObject content;
        public GameObject taxiCountRoot;
        public Text taxiCountText;
        public Text scoreText;
        public Button btnContinue;
        public GameObject mainUICanvas;

        public UIAnimationInOutPlaylist[] uiAnims;

        [SerializeField] private GameObject pokerLight;

        public float lastKeepTime = 2;


        [TestModel("模型")]
        public PDKBalanceModel1 BalanceModel;
        protected override void UpdateModel(PDKBalanceModel1 model, ref float timeTaken)
        {
            gameObject.SetActive(model.show);
            if (pokerLight != null)
            {
                pokerLight.SetActive(model.show);
            }
            // Hiding calls Reset, which brings back the main canvas and UI camera. Showing turns
            // both off for the duration of the showcase.
            if (!model.show)
            {
                Reset();
                return;
            }
            mainUICanvas.SetActive(false);
            Components.Cam.CameraManager.FindInstance.UICamera.enabled = false;

            // Listeners are cleared first so that a reused view does not call an earlier model's
            // onFinish when Continue is pressed.
            btnContinue.onClick.RemoveAllListeners();
            btnContinue.onClick.AddListener(() =>
            {
                model.onFinish();
            });

            // Stops any showcase still running from an earlier model before starting the new one.
            StopAllCoroutines();
            StartCoroutine(PlayWinBalanceAnimation(model));
        }

        private IEnumerator PlayWinBalanceAnimation(PDKBalanceModel1 model)
        {

            // Each step waits for the previous coroutine, so the cards appear only after the
            // camera shot ends.
            yield return StartCoroutine(paiXing3DView.ShowCameraMove(model.winerBalance.seat));
            winnerInfo.Show(model.playerModel);
            PlayEpicVictory((int)model.winerBalance.seat, model.winerBalance.isBigWin);
            winnerInfo.GetComponent<UIAnimationInOutPlaylist>().PlayIn();
            yield return StartCoroutine(paiXing3DView.ShowPaiXing(model.winerBalance.seat, model.cards));

            content.SetActive(true);

            // The taxi row shows only for a positive count. For example, 2 shows X2 and both taxi
            // icons.
            taxiCountRoot.SetActive(model.winerBalance.winTaxiCount > 0);
            if (model.winerBalance.winTaxiCount > 0)
            {
                taxiCountView.PlayTaxiCount(model.winerBalance.winTaxiCount);
                taxiCountText.text = string.Format("X{0}", model.winerBalance.winTaxiCount);
            }
            scoreText.text = model.winerBalance.score.ToString();
            // The sequence uses this view as its id so that Reset's DOTween.Kill(this) can stop it
            // midway. The UI animations play one after another, then the sequence holds for
            // lastKeepTime (default 2 s) before calling onFinish.
            var seq = DOTween.Sequence().SetId(this);
            foreach (var anim in uiAnims)
            {
                seq.Append(anim.PlayIn().tween);
            }
            seq.AppendInterval(lastKeepTime);

            seq.AppendCallback(() =>
            {
                model.onFinish();
            });
        }
        /// <summary>
        /// 播放赢家的史诗胜利
        /// </summary>
        /// <param name="winSeatType"></param>
        /// <param name="isBigWin"></param>
        private void PlayEpicVictory(int winSeatType, bool isBigWin)
        {
            // The seat value indexes the avatar list directly. A missing or invalid avatar skips
            // the victory pose, but the win effect depends only on isBigWin.
            Components.Avatar.AvatarPlayer avatarPlayer = RoomPlayerAvatar.GetInstance(false).Avatars[winSeatType];
            if (avatarPlayer != null && avatarPlayer.isValid)
            {
                avatarPlayer.PlayGeneralVictory(true, true);
            }

            if (isBigWin)
            {
                winEffectView.PlayNormalWinFX(winSeatType);
            }
        }
        #region life cycle method
        private void Awake()
        {
            // Starts the view in its hidden, reset state.
            Reset();
        }
        #endregion
        #region click method
        [ClickMe]
        private void Reset()
        {
            StopAllCoroutines();
            DOTween.Kill(this);
            winEffectView.Clear();
            paiXing3DView.Reset();
            winnerInfo.GetComponent<UIAnimationInOutPlaylist>().PlayOut();
            foreach (var a in uiAnims)
            {
                a.PlayOut();
            }
            content.SetActive(false);
            taxiCountRoot.SetActive(false);
            taxiCountView.Reset();
            mainUICanvas.SetActive(true);
            Components.Cam.CameraManager.FindInstance.UICamera.enabled = true;


        }

        [ClickMe]
        public void TestModelWithCallBack()
        {
            // A no-op onFinish is assigned because onFinish is invoked without a null check.
            BalanceModel.onFinish = () =>
            {
            };
            UpdateModel(BalanceModel);
        }
        #endregion
        #region getter/setter
        #endregion
    }
    /// <summary>
    /// Data for one showcase. With show set to false the view only hides and resets; the other
    /// fields are read only when show is true.
    /// </summary>
    [Serializable]
    public class PDKBalanceModel1
    {
        public bool show;

        public List<TCardNo> cards;

        public PDKPlayerBalance winerBalance;

        public PlayerModel playerModel;

        public Action onFinish;

        public PDKBalanceModel1()
        {
        }

        public PDKBalanceModel1(bool show)
        {
           this.show = show;
        }
    }

    /// <summary>
    /// 单独的
    /// </summary>
    [Serializable]
    public class PDKPlayerBalance : PlayerInfoModel
    {
        /// <summary>
        /// 赢金额
        /// </summary>
        public int score;
        /// <summary>
        /// 是赢家吗
        /// </summary>
        public bool isWinner;
        /// <summary>
        /// 是否放铲赢的
        /// </summary>
        public bool isBigWin;
        /// <summary>
        /// 是自己吗
        /// </summary>
        public bool isSelf;
        /// <summary>
        /// 赢下的的quan的数量
        /// </summary>
        public int winTaxiCount;

        public long taxiInsuranceCompensate;

    }
}
