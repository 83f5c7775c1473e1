/*
 * Runs the round-end balance screen for all players. UpdateModel wires the next-game and return
 * buttons. It then either resets the screen, or hides the main UI and camera, fills each
 * BalanceSinglePlayer from the balance message and reorders the panels by won-card count. onFinish
 * is called at most once per showing: when the continue button is pressed after
 * LeastBalanceTimeLeast seconds, or on its own after 5.5 s. ResetView stops all coroutines and
 * restores the main canvas and camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Components;
using Components.UI;
using Components.Extensions;
using DG.Tweening;
using GameBase;
using GameBase.EngineImport;
using UnityEngine.UI;
using Components.Cam;

namespace PHZ
{
    /// <summary>
    /// Passed to UpdateModel; a null onNextGame or onReturn hides that button.
    /// </summary>
    public class ZiPaiBalanceModel
    {
        public bool show;
        public TBalanceInfo balanceInfo;
        public Action onFinish;
        public Action onNextGame;
        public Action onReturn;
    }
    public class GameBalanceScene : Components.ModelingViewInTime<ZiPaiBalanceModel>
    {
        public List<BalanceSinglePlayer> PlayerInfos;
        public float LeastBalanceTimeLeast = 3f;
        /// <summary>
        /// Starting positions of the panels, captured in Awake so reordered panels can be placed in
        /// slot order.
        /// </summary>
        Vector3[] m_playerInfoStartPos;
        public Button BtnContinue;
        public Text Tax;
        public Text BattleTitleText;
        public GameObject ContinueText;
        public FlagView vNextGame;
        public FlagView vReturn;
        public GameObject mainUICanvas;
        public Components.WinBalance3D.WinEffectView winEffectView;
        /// <summary>
        /// Guards onFinish so the button and the automatic timeout cannot both call it.
        /// </summary>
        bool m_IsFinishBalance = false;
        Action onFinish;
        protected override void UpdateModel(ZiPaiBalanceModel model, ref float timeTaken)
        {
            onFinish = model.onFinish;
            gameObject.SetActive(model.show);

            if (vNextGame != null)
            {
                vNextGame
                    .Show(model.onNextGame != null)
                    .SetSingleListener(() =>
                    {
                        // Hides the button before calling onNextGame so it cannot be pressed
                        // twice.
                        vNextGame.Show(false);
                        model.onNextGame();
                    })
                    .Show("", false);
            }
            if (vReturn != null)
            {
                vReturn.Show(model.onReturn != null)
                    .SetSingleListener(() =>
                    {
                        model.onReturn();
                    })
                    .Show("", false);
            }

            // When hidden, the screen is reset and no balance data is read.
            if (!model.show)
            {
                ResetView();
                return;
            }

            // The main canvas and UI camera stay off while the balance is shown; ResetView turns
            // them back on.
            mainUICanvas.SetActive(false);
            CameraManager.FindInstance.UICamera.enabled = false;
            didReceiveBalanceInfo(model.balanceInfo, 0);
            // Finishes on its own after 5.5 s even if the button is never pressed.
            StartCoroutine(PureCoroutine.Delay(OnBtnContinueClick,5.5f));
            StartCoroutine(SetBtnContinueEvent());
            // Cleared here so each showing can call onFinish once.
            m_IsFinishBalance = false;
        }
        private void Awake()
        {
            m_playerInfoStartPos = new Vector3[PlayerInfos.Count];
            for (int i = 0; i < PlayerInfos.Count;i++)
            {
                m_playerInfoStartPos[i] = PlayerInfos[i].transform.localPosition;
            }
            ResetView();
        }
        private void ResetPositionPlayerInfos()
        {
            // Index 0 keeps the first slot. The remaining panels are sorted highest won-card count
            // first, and each is moved to the position of its new slot. The list order itself
            // changes, so on a later showing, message entry i goes to whichever panel now sits at
            // index i.
            PlayerInfos.Sort(1, PlayerInfos.Count - 1, new CompareChraracter());
            for (int i = 0; i < PlayerInfos.Count;++i)
            {
                PlayerInfos[i].transform.localPosition = m_playerInfoStartPos[i];
            }
        }
        public void didReceiveBalanceInfo(TBalanceInfo info, Int64 receiveTimeTicks)
        {
            // Shows the tax after the consumption label.
            Tax.text = string.Format("牌局消耗："+info.Tax);
            var playerInfoLst = info.PlayerInfoList;
            if (playerInfoLst == null)
            {
                return;
            }
            // Panels are filled only when their count equals the message's player count; otherwise
            // only the tax is shown.
            if (PlayerInfos != null && PlayerInfos.Count == playerInfoLst.Length)
            {
                for (int i = 0; i < PlayerInfos.Count; i++)
                {
                    GameBase.TGameRoomCharacter character = playerInfoLst[i].Character;
                    PlayerInfos[i].UpdatePlayerInfo(character, playerInfoLst[i].winCount, playerInfoLst[i].isBigWin);
                    if (playerInfoLst[i].isBigWin)
                    {
                        // The win effect is chosen by index i, before the panels are sorted.
                        winEffectView.PlayNormalWinFX(i);
                    }
                }
                ResetPositionPlayerInfos();
            }
        }
        IEnumerator SetBtnContinueEvent()
        {
            // The continue button becomes usable only after LeastBalanceTimeLeast seconds.
            yield return new WaitForSeconds(LeastBalanceTimeLeast);
            ContinueText.gameObject.SetActive(true);
            // Removing first keeps the listener from being added twice across showings.
            BtnContinue.onClick.RemoveListener(OnBtnContinueClick);
            BtnContinue.onClick.AddListener(OnBtnContinueClick);
            BtnContinue.interactable = true;
        }
        public void OnBtnContinueClick()
        {
            if (!m_IsFinishBalance)
            {
                m_IsFinishBalance = true;
                if (onFinish != null) onFinish();
            }
        }

        private void ResetView()
        {
            StopAllCoroutines();
            mainUICanvas.SetActive(true);
            CameraManager.FindInstance.UICamera.enabled = true;
            ContinueText.gameObject.SetActive(false);
            BtnContinue.interactable = false;
            vNextGame.Show(false);
            winEffectView.Clear();
            Tax.text = string.Empty;
            BattleTitleText.gameObject.SetActive(false);
            if (PlayerInfos != null)
            {
                for (int i = 0; i < PlayerInfos.Count; i++)
                {
                    PlayerInfos[i].ResetView();
                }
            }
        }

        #region 本类实用方法
        /// <summary>
        /// Orders by won-card count, highest first; e.g. counts 5 and 2 give 2 - 5 = -3, so the 5
        /// comes first.
        /// </summary>
        class CompareChraracter : IComparer<BalanceSinglePlayer>
        {
            public int Compare(BalanceSinglePlayer x, BalanceSinglePlayer y)
            {
                return y.wonCardCount - x.wonCardCount;
            }
        }
        #endregion
    }
}
