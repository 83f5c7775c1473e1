/*
 * Drives the second balance screen from a BalanceSecondModel. When shown, it hides every player
 * panel, then fills the panel at each listed seat's angle index and plays win, draw or defeat
 * avatar loops. It also launches the flying coins, sets the tax text, and wires the next-game,
 * return and continue controls. Hiding resets the panels, stops the avatar loops and kills the
 * automatic-continue timer. Leaving goes through Complete, which raises balanceSecondEvent with
 * false before running the chosen action, matching the true raised on show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Components.Cam;
using Components.ScriptAnimation;
using Components.ServerEvent;
using Components.UI;
using Cheers;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using BestHTTP.JSON.LitJson;
using Components.PlayerInfo;
using Components.Plugin.DynamicW;
using GameBase;
using GameAnalyticsSDK.Setup;
using Mahjong;
using Common.GameModel;
using Components.Avatar;
using Components.Game.View;

namespace Components.PerspectiveBalance
{
    public class BalanceSecondView : ModelingViewInTime<BalanceSecondModel>, IPlayerViewRoot
    {
        [SerializeField]
        private PlayerSeatsConfig playerSeatsConfig;

        [SerializeField]
        private PlayerBalanceSecondViewItem[] playerBalanceSecondViewItems;

        [SerializeField]
        private DynamicFlyAnim flyMoneyAnim;

        [SerializeField]
        private FireworksEffectView fireworksEffectView;

        [SerializeField]
        private FlagView taxText;

        [SerializeField]
        private NextGameView _nextGameView;

        [SerializeField]
        private ButtonView returnBtn;

        [SerializeField]
        private ButtonView continueGameBtn;
        
        [SerializeField]
        private FlagView continueGameTip;

        [SerializeField]
        private float minShowTime = 3f;

        [SerializeField]
        private float maxShowTime = 5.5f;

        [SerializeField]
        private BalanceSecondEvent balanceSecondEvent = new BalanceSecondEvent();

        private Sequence autoContinueGameSeq;

        private bool isLoopAvatarAnimSeq = false;

        protected override void UpdateModel(BalanceSecondModel model, ref float timeTaken)
        {
            gameObject.SetActive(model.isShow);
            // The UI camera is turned off for as long as this screen is shown, and back on when
            // the model hides it.
            SingletonSceneMonoBehaviour<CameraManager>.FindInstance.UICamera.enabled = !model.isShow;

            // 关闭时 停止所有动画
            if(!model.isShow)
            {
                playerBalanceSecondViewItems.ForEach(item => item.view.Reset());
                // Clearing the flag ends each LoopAvatarAnimSequence after its current sequence
                // finishes, rather than cutting it off.
                isLoopAvatarAnimSeq = false;
                KillAutoContinueGameSeq();
                return;
            }
            balanceSecondEvent.Invoke(true);
            // Every panel is hidden first so seats absent from this round's list stay hidden.
            playerBalanceSecondViewItems.ForEach(item => item.view.Hide());

            foreach (var playerBalanceSecondModel in model.playerBalanceSecondModels)
            {
                GetPlayerBalanceSecondView(playerBalanceSecondModel.seat).Show(playerBalanceSecondModel);
                ShowWinEffect(playerBalanceSecondModel, SeatTypeToAngleIdx(playerBalanceSecondModel.seat));
            }

            // The coin flight starts 0.1 s later through an empty delayed sequence; the anchor
            // lambda casts the index it receives to TSeatType to find the panel.
            DOTween.Sequence().SetDelay(0.1f).onComplete = () => {
                // 播放飞币
                flyMoneyAnim.UpdateModel(DynamicFlyAnim.CreateEffect(model.playerBalanceSecondModels, (idx) => GetPlayerBalanceSecondView((TSeatType) idx).FlyAnimAnchor));
            };

            taxText.Show(string.Format("牌局消耗：{0}", model.tax));

            
            _nextGameView.UpdateModel(model.nextGameModel.WrapOnClick(() =>
            {
                KillAutoContinueGameSeq();
                Complete();
            }));

            returnBtn.SetSingleListener(() =>
            {
                // Returning turns the UI camera back on at once, instead of waiting for the model
                // to hide this view.
                SingletonSceneMonoBehaviour<CameraManager>.FindInstance.UICamera.enabled = true;
                KillAutoContinueGameSeq();
                Complete(model.onReturn);
            });

            SetContinueGameBtn(model.onContinueGame);
        }

        private int SeatTypeToAngleIdx(TSeatType seatType)
        {
            return TableUtils.ViewSeatToAngleIdx((int)seatType);
        }

        private PlayerBalanceSecondView GetPlayerBalanceSecondView(TSeatType seatType)
        {
            var angleIdx = SeatTypeToAngleIdx(seatType);
            // First throws if no configured item has this angle index, so every seat that can
            // appear needs a matching entry.
            return playerBalanceSecondViewItems.First(item => item.angleIdx == angleIdx).view;
        }

        private void KillAutoContinueGameSeq()
        {
            if (autoContinueGameSeq != null)
            {
                autoContinueGameSeq.Kill();
            }
        }

        private void Complete(Action action = null)
        {
            balanceSecondEvent.Invoke(false);
            if (action != null)
                action();
        }

        private void SetContinueGameBtn(Action onContinueGame)
        {
            ToggleContinueBtn(false);

            // Reveal step: after minShowTime (3 s by default) the button shows, and a click hides
            // it, cancels the automatic continue and completes with onContinueGame.
            DOTween.Sequence().AppendInterval(minShowTime).AppendCallback(() =>
            {
                ToggleContinueBtn(true);
                continueGameBtn.SetSingleListener(() =>
                {
                    ToggleContinueBtn(false);
                    KillAutoContinueGameSeq();
                    Complete(onContinueGame);
                });

            });

            // Automatic continue: after maxShowTime (5.5 s by default) the screen completes with
            // onContinueGame, unless a click or return has killed this sequence first.
            autoContinueGameSeq = DOTween.Sequence().AppendInterval(maxShowTime).AppendCallback(() =>
            {
                ToggleContinueBtn(false);
                Complete(onContinueGame);
                
            });
        }

        private void ToggleContinueBtn(bool isOn)
        {
            continueGameTip.Show(isOn, -1);
            continueGameBtn.show = isOn;
        }

        private void ShowWinEffect(PlayerBalanceSecondModel playerBalanceModel, int angleIdx)
        {
            isLoopAvatarAnimSeq = true;
            // Avatars are indexed by the raw seat value, while panels and fireworks use the angle
            // index.
            var avatar = RoomPlayerAvatar.GetInstance(false).Avatars[(int)playerBalanceModel.seat];
            if (playerBalanceModel.isWon)
            {
                // Fireworks play only for a big win, and the won check takes precedence over draw.
                if (playerBalanceModel.isBigWin)
                    fireworksEffectView.PlayNormalWinFXByAngleIdx(angleIdx);
                if (avatar != null && avatar.isValid)
                {
                    StartCoroutine(LoopAvatarAnimSequence(() => avatar.PlayGeneralVictory(true, playerBalanceModel.isBigWin)));
                }
            }
            else if (playerBalanceModel.isDraw)
            {
                if (avatar != null && avatar.isValid)
                {
                    StartCoroutine(LoopAvatarAnimSequence(() => avatar.PlayDraw()));
                }
            }
            else
            {
                if (avatar != null && avatar.isValid)
                {
                    StartCoroutine(LoopAvatarAnimSequence(() => avatar.PlayGeneralDefeat(true)));
                }
            }
        }

        private System.Collections.IEnumerator LoopAvatarAnimSequence(
            System.Func<AvatarAnimation.PlaySequence> seqGenerator)
        {
            // Builds a fresh sequence on each pass and waits for it to complete, repeating until
            // isLoopAvatarAnimSeq is cleared.
            while (isLoopAvatarAnimSeq)
            {
                yield return seqGenerator().WaitForCompletion();
            }
        }

        public Transform getPlayerViewRoot(PlayerSeatModel seatModel, int index)
        {
            // Converts the view-seat index to an angle index and returns the transform of the
            // first Canvas found under that panel.
            var angleIdx = TableUtils.ViewSeatToAngleIdx(index);
            return playerBalanceSecondViewItems.First(item => item.angleIdx == angleIdx).view.GetComponentInChildren<Canvas>().transform;
        }

        /// <summary>
        /// Raised with true when the screen is shown and with false from Complete.
        /// </summary>
        [Serializable]
        public class BalanceSecondEvent : UnityEvent<bool> {}
    }
}
