/*
 * Runs the settlement screen that focuses on the winner. When the model's show is false,
 * UpdateModel hides and resets everything. When show is true, it hides the main UI canvas and the
 * UI camera, wires the continue button to onFinish, and starts a coroutine. That coroutine moves
 * the camera to the winning seat, plays the winner panel and avatar victory, and lays out the
 * winning hand. It then fills the info panel, plays the UI animations in sequence, and calls
 * onFinish after lastKeepTime. Reset undoes all of this and restores the main canvas and the UI
 * camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ChinesePokerAI;
using Components;
using Components.Avatar;
using Components.Cam;
using Components.PlayerInfo;
using Components.UIAnimation;
using Components.UI;
using Components.WinBalance3D;
using DDZ;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace DDZ.View
{
    public class DDZBalanceFirstView : ModelingViewInTime<DDZBalanceModel1>
    {
        [SerializeField]
        private PlayerPanelView winnerInfo;
        public DDZPaiXings3DView paiXing3DView;
        public WinEffectView winEffectView;
        public GameObject content;
        public Button btnContinue;
        public GameObject mainUICanvas;
        public UIAnimationInOutPlaylist[] uiAnims;
        [SerializeField]
        private GameObject pokerLight;
        [SerializeField]
        private GameObject bigWin;
        [SerializeField]
        private GameObject diZhuFlag;
        [SerializeField]
        private GameObject spring;
        [SerializeField]
        private Text daoFan;
        [SerializeField]
        private Text score;
        [SerializeField]
        private Text bombCount;
        [SerializeField]
        private Text askScore;
        [TestModel("模型")]
        public DDZBalanceModel1 BalanceModel;

        /// <summary>
        /// Seconds the screen stays up after the last UI animation before the sequence calls
        /// onFinish.
        /// </summary>
        public float lastKeepTime = 2;
        protected override void UpdateModel(DDZBalanceModel1 model, ref float timeTaken)
        {
            // The active state follows show first, so a hide request deactivates this object
            // before Reset runs. pokerLight is optional.
            gameObject.SetActive(model.show);
            if (pokerLight != null)
            {
                pokerLight.SetActive(model.show);
            }
            
            if (model.show == false)
            {
                Reset();
                return;
            }
            mainUICanvas.SetActive(false);
            CameraManager.FindInstance.UICamera.enabled = false;
            // Old listeners are removed so that the button calls only the current model's
            // onFinish. onFinish can run both from this button and from the end of the sequence.
            btnContinue.onClick.RemoveAllListeners();
            btnContinue.onClick.AddListener(() =>
            {
                model.onFinish();
            });
            // Stops any coroutine left from an earlier model before the new run starts.
            StopAllCoroutines();
            StartCoroutine(PlayWinBalanceAnimation(model));
        }

        IEnumerator PlayWinBalanceAnimation(DDZBalanceModel1 model)
        {
            // Each step is awaited in turn. The winning seat is cast to int as the avatar index,
            // and the same seat selects which hand view is used.
            yield return StartCoroutine(paiXing3DView.ShowCameraMove(model.winerBalance.seat));
            winnerInfo.Show(model.playerModel);
            PlayEpicVictory((int)model.winerBalance.seat, model.winerBalance.isBigWin);
            winnerInfo.GetComponent<UIAnimationInOutPlaylist>().PlayIn();
            yield return StartCoroutine(paiXing3DView.ShowPaiXing(model.winerBalance.seat, model.cards));
            content.SetActive(true);
            UpdateDDZInfo(model.winerBalance);
            // The sequence is tagged with this component, so DOTween.Kill(this) in Reset stops it.
            // Each uiAnims entry is appended, so the animations play one after another.
            var seq = DOTween.Sequence().SetId(this);
            foreach (var uiAnim in uiAnims)
            {
                seq.Append(uiAnim.PlayIn().tween);
            }
            seq.AppendInterval(lastKeepTime);
            seq.AppendCallback(() => { model.onFinish(); });
        }

        private void UpdateDDZInfo(DDZPlayerBalance info)
        {
            // The bomb and bid panels are shown only for values above 0. For example, bombCount 0
            // hides its parent, while 2 shows "2".
            bigWin?.SetActive(info.isBigWin);
            diZhuFlag.SetActive(info.isDiZhu);
            spring.SetActive(info.isSpring);
            SetDaoFan(info.daoFanType);
            score.text = info.score.ToString();
            if (info.bombCount > 0)
            {
                bombCount.transform.parent.gameObject.SetActive(true);
                bombCount.text = info.bombCount.ToString();
            }
            else
            {
                bombCount.transform.parent.gameObject.SetActive(false);
            }

            if (info.askScore > 0)
            {
                askScore.transform.parent.gameObject.SetActive(true);
                askScore.text = info.askScore.ToString();
            }
            else
            {
                askScore.transform.parent.gameObject.SetActive(false);
            }
        }

        private void SetDaoFan(DaoFanType type)
        {
            // The panel is shown first and hidden again in the default case. Dao, Gen and Fan each
            // show one character, and any other type hides the panel.
            daoFan.transform.parent.gameObject.SetActive(true);
            switch (type)
            {
                case DaoFanType.Dao:
                    daoFan.text = "倒"; 
                    break;
                case DaoFanType.Gen:
                    daoFan.text = "跟";
                    break;
                case DaoFanType.Fan:
                    daoFan.text = "反";
                    break;
                default:
                    daoFan.transform.parent.gameObject.SetActive(false);
                    break;
            }
        }

        void PlayEpicVictory(int winSeatType, bool isBigWin)
        {
            // Victory plays only when the avatar at that seat exists and is valid. The big-win
            // effect plays whenever isBigWin is set, regardless of the avatar.
            var avatar = RoomPlayerAvatar.GetInstance(false).Avatars[winSeatType];
            if (avatar != null && avatar.isValid)
                avatar.PlayGeneralVictory(true, true);
            if(isBigWin)
                winEffectView.PlayNormalWinFX(winSeatType);
        }

        private void Awake()
        {
            // Runs Reset on load, so the screen starts with its parts cleared and the main UI and
            // UI camera enabled.
            Reset();
        }

        /// <summary>
        /// Tweens are killed without completing, so pending callbacks such as onFinish do not fire.
        /// Every UI animation then plays out, and the main canvas and UI camera are turned back on.
        /// </summary>
        [Cheers.ClickMe]
        void Reset()
        {
            StopAllCoroutines();
            DOTween.Kill(this, false);
            winEffectView.Clear();
            paiXing3DView.Reset();
            winnerInfo.GetComponent<UIAnimationInOutPlaylist>().PlayOut();
            foreach (var uiAnim in uiAnims)
            {
                uiAnim.PlayOut();    
            }
            content.SetActive(false);
            mainUICanvas.SetActive(true);
            CameraManager.FindInstance.UICamera.enabled = true;
        }


        [Cheers.ClickMe]
        public void TestModelWithCallBack()
        {
            // Test hook that feeds the inspector's BalanceModel through the base one-argument
            // UpdateModel, with a no-op onFinish.
            BalanceModel.onFinish = () => { };
            UpdateModel(BalanceModel);
        }
    }

    /// <summary>
    /// Input model for the screen above. A show of false means hide and reset, and the
    /// parameterless constructor leaves show false.
    /// </summary>
    [Serializable]
    public class DDZBalanceModel1
    {
        public bool show;
        public List<TCardNo> cards;
        public DDZPlayerBalance winerBalance;
        public Common.GameModel.PlayerModel playerModel;
        public Action onFinish;

        public DDZBalanceModel1()
        {
            
        }

        public DDZBalanceModel1(bool show)
        {
            this.show = show;
        }
    }

    /// <summary>
    /// Per-winner values shown on the screen. bombCount and askScore show their panels only when
    /// above 0.
    /// </summary>
    [Serializable]
    public class DDZPlayerBalance : PlayerInfoModel
    {
        public int score;
        public bool isBigWin;
        public bool isSelfWin;
        public bool isDiZhu;
        public DaoFanType daoFanType;
        public bool isSpring;
        public int bombCount;
        public int askScore;

    }
}
