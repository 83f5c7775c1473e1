/*
 * Drives the winner screen from one model. A shown model turns off the main UI and the UI camera,
 * fills the texts and cards, and plays the winner's animation. A hidden model, and Awake, run
 * Reset, which clears the effects and cards and turns the main UI and camera back on.
 */
using System;
using System.Collections.Generic;
using ChinesePokerAI;
using Common;
using Common.GameModel;
using Components;
using Components.Cam;
using Components.UI;
using Components.WinBalance3D;
using GameBase;
using UnityEngine;
using UnityEngine.UI;

namespace SDH.View
{
    /// <summary>
    /// The winner's screen after a game: the winner's panel and victory animation, the scored
    /// cards, the bid, the score taken, the multiplier and the level. The continue button hands on
    /// to continueCallback; a model with isShow false closes the screen.
    /// </summary>
    public class WinBalanceView : ModelingViewInTime<WinBalanceView.Model>
    {
        [SerializeField]
        private PlayerPanelView winnerInfo;
        public WinEffectView winEffectView;
        public GameObject content;
        public Button btnContinue;
        public GameObject mainUICanvas;
        [SerializeField]
        private SmallCardPool scoreCards;
        [SerializeField]
        private Text askScore;
        [SerializeField]
        private Text gotScore;
        [SerializeField]
        private Text multiplier;
        [SerializeField]
        private Text level;
        [SerializeField]
        private GameObject dealerGiveUp;

        [EventQueueMessage("", "game.sdh.view")]
        [Serializable]
        public class Model
        {
            /// <summary>
            /// Defaults to true, so a new model opens the screen; set it false to close the screen.
            /// </summary>
            public bool isShow = true;
            /// <summary>
            /// Read when the button is pressed, not when the model arrives.
            /// </summary>
            public Action continueCallback;
            public List<TCardNo> scoreList;
            public PlayerModel playerModel;
            public TSeatType winnerSeat;
            public bool isBigWin;
            public ScoreRank scoreRank;
            public int level;
            public int multiplier;
            public int askScore;
            public int gotScore;
            public bool IsDealerGiveUp;
        }

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            gameObject.SetActive(model.isShow);
            if (!model.isShow)
            {
                Reset();
                return;
            }

            // While the screen is up the main UI and its camera are off.
            if (mainUICanvas != null)
                mainUICanvas.SetActive(false);
            CameraManager.FindInstance.UICamera.enabled = false;
            // Old listeners are cleared first; otherwise each shown model adds another, and one
            // click would call every earlier callback.
            btnContinue.onClick.RemoveAllListeners();
            btnContinue.onClick.AddListener(() => { model.continueCallback?.Invoke(); });

            content.SetActive(true);
            winnerInfo.Show(model.playerModel);
            PlayVictory((int)model.winnerSeat, model.isBigWin);
            if (scoreCards != null)
                scoreCards.SetCards((model.scoreList ?? new List<TCardNo>()).ToArray(), true);
            askScore.text = model.askScore.ToString();
            gotScore.text = model.gotScore.ToString();
            multiplier.text = model.multiplier.ToString();
            level.text = model.level.ToString();
            if (dealerGiveUp != null)
                dealerGiveUp.SetActive(model.IsDealerGiveUp);
        }

        void PlayVictory(int winSeat, bool isBigWin)
        {
            // winSeat is used straight as an index into Avatars, so the seat's value must match
            // the avatar slot.
            var avatar = RoomPlayerAvatar.GetInstance(false).Avatars[winSeat];
            if (avatar != null && avatar.isValid)
                avatar.PlayGeneralVictory(true, true);
            // Only a big win adds the win effect on top of the avatar's victory.
            if (isBigWin)
                winEffectView.PlayNormalWinFX(winSeat);
        }

        private void Awake()
        {
            // Starts hidden with the main UI and camera on, as if a closed model had arrived.
            Reset();
        }

        /// <summary>
        /// Undoes what a shown model did: clears the effect and the cards, hides the content, and
        /// turns the main UI and UI camera back on.
        /// </summary>
        void Reset()
        {
            winEffectView.Clear();
            if (scoreCards != null)
                scoreCards.Clear();
            content.SetActive(false);
            if (mainUICanvas != null)
                mainUICanvas.SetActive(true);
            CameraManager.FindInstance.UICamera.enabled = true;
        }
    }
}
