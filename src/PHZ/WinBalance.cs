/*
 * Plays the winner's balance sequence. UpdateModel shows or hides the view, wires the
 * skip-to-next-game and continue buttons, scales the pattern list by its size and restarts
 * PlayWinBalanceAnimation. That coroutine shows the winner, the hand groups, the tun count and the
 * pattern list, then closes everything and calls onFinish about 6.6 s after the start. Both
 * buttons stop the coroutine and run the same cleanup before their own callback.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using Components;
using Components.UI;
using UnityEngine.EventSystems;
using System;

using Components.Extensions;
using Components.WinBalance3D;
using Components.Cam;
using GameBase.EngineImport;
using UnityEngine.SceneManagement;

namespace PHZ
{
    public class ZiPaiWinBalanceModel
    {
        public bool show;
        public TPHZWinBalanceMsg balanceMsg;
        public bool isBigWin;
        public Action onFinish;
        public Action onNextGame;

        public ZiPaiWinBalanceModel(TPHZWinBalanceMsg balanceMsg, Action onFinish, Action onNextGame, bool isBigWin = false)
        {
            this.show = true;
            this.balanceMsg = balanceMsg;
            this.onFinish = onFinish;
            this.onNextGame = onNextGame;
            this.isBigWin = isBigWin;
        }
        /// <summary>
        /// Leaves the message and callbacks unset, so it suits only a model with show false.
        /// </summary>
        public ZiPaiWinBalanceModel(bool show)
        {
            this.show = show;
        }
    }
   
    public class WinBalance : ModelingViewInTime<ZiPaiWinBalanceModel>
    { 
        public PaiXingMananger PaiXingManager;
        public WinerPlayer WinerPlayer;
        public MingTangListManager MingTangManager;
        public FlagView vNextGame;
        public Button btnContinue;
        protected override void UpdateModel(ZiPaiWinBalanceModel model, ref float timeTaken)
        {
            gameObject.SetActive(model.show);

            if (vNextGame != null)
            {
                // The skip button appears only when onNextGame is set.
                vNextGame.Show(model.onNextGame != null)
                .SetSingleListener(() =>
                {
                    vNextGame.Show(false);
                    StopAllCoroutines();
                    WinerPlayer.Close(model.balanceMsg.WinIdx);
                    PaiXingManager.Clear();
                    MingTangManager.Clear();
                    model.onNextGame();
                })
                .Show("跳过结算，再来一局");
            }

            // When hidden, the continue button and the animation are left as they are.
            if (!model.show)
            {
                return;
            }

            // Clearing first keeps handlers from earlier rounds, which capture an older model,
            // from running too.
            btnContinue.onClick.RemoveAllListeners();
            btnContinue.onClick.AddListener(() =>
            {
                StopAllCoroutines();
                WinerPlayer.Close(model.balanceMsg.WinIdx);
                PaiXingManager.Clear();
                MingTangManager.Clear();
                model.onFinish();
            });

            // The scale is set from the pattern count each time, so an earlier round's scale is not
            // kept.
            ResetScale(model.balanceMsg.GameData.WinMingTang.MingTangCount);
            // Stopping first makes a new model replace any animation still running.
            StopAllCoroutines();
            StartCoroutine(PlayWinBalanceAnimation(model));
        }

        /// <summary>
        /// Scales the pattern list to 0.75 for 3 patterns, 0.6 for 4 and 0.5 for 5, and to full
        /// size for any other count.
        /// </summary>
        void ResetScale(int mingTangCount)
        {
            //理论上不应该这么搞
            RectTransform watch = MingTangManager.gameObject.GetComponent<RectTransform>();
            if(mingTangCount == 3)
            {
                watch.localScale = Vector3.one * 0.75f;
            }
            else if (mingTangCount == 4)
            {
                watch.localScale = Vector3.one * 0.6f;
            }
            else if(mingTangCount == 5)
            {
                watch.localScale = Vector3.one * 0.5f;
            }
            else
            {
                watch.localScale = Vector3.one;
            }
        }

        IEnumerator PlayWinBalanceAnimation(ZiPaiWinBalanceModel model)
        {
            TPHZWinBalanceMsg msg = model.balanceMsg;
            GameBase.TCharacterBase player = model.balanceMsg.WinPlayer;
            int winPlayerIdx = model.balanceMsg.WinIdx;
            TGameData gameData = model.balanceMsg.GameData;
            PHZAudioSourceMgr.instance().playWinCheers();
            WinerPlayer.UpdatePlayerInfo(player, winPlayerIdx);
            // Pauses: 0.6 s after the winner, 2 s for the hand groups, 0.5 s after the tun count
            // and 3.5 s for the patterns, 6.6 s in all.
            yield return new WaitForSeconds(0.6f);
            PaiXingManager.UpdateWinPaiXing(gameData.WinPaiXing);
            yield return new WaitForSeconds(2f);
            // Counts as self-drawn when the discarding seat equals the winning seat; the flag is
            // shown only if the message also allows it.
            bool isZiMo = (gameData.WindCard.FanPaoSeatIndex == gameData.WinSeatIndex);
            MingTangManager.UpdateTunCount(gameData.WinPaiXing.TunCount, msg.Unit, isZiMo && msg.ShowZiMoFlag);


            yield return new WaitForSeconds(0.5f);
            MingTangManager.UpdateMingTang(gameData.WinMingTang, gameData.IsFenDing, msg.TotalWinCount, msg.Unit);
            yield return new WaitForSeconds(3.5f);
            WinerPlayer.Close(winPlayerIdx);

            PaiXingManager.Clear();
            MingTangManager.Clear();
            if (model.onFinish != null)
            {
                model.onFinish();
            }
        }
    }
}
