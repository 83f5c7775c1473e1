/*
 * Shows the cards each player played in one past round and lets the user step backward and forward
 * through rounds. Round data comes from two delegates handed in by the model: one gives the latest
 * round index, the other the per-player cards for a round. currentViewHistoryRound runs from 0 up
 * to maxViewHistoryRound + 1, where the top value is the live state with no history shown and the
 * card pools empty. Each button handler waits one frame in a coroutine, changes the round index,
 * then calls RefreshView, which sets button visibility and redraws or clears the pools.
 */
using System;
using Clojure;
using UnityEngine;
using Components;
using Components.Attributes;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using GameBase;
using UniRx;
using ChinesePokerAI;
using PDK;
using gcloud_voice;
using Components.Card;
using Components.Effects;
using Components.Helpers.Extensions;
using Exts;

namespace SDH.View
{
    public class CardHistoryView : ModelingViewInTime<CardHistoryView.Model>
    {
        #region UI component

        /// <summary>
        /// Indexed by display position; history entries reach these pools through indexMapper when
        /// one is assigned.
        /// </summary>
        [SerializeField] private SmallCardPool[] cardPools;
        [SerializeField] private Button preRoundBtn;
        [SerializeField] private Button preRoundDisableBtn;
        [SerializeField] private Button nextRoundBtn;
        [SerializeField] private Button cancelBtn;
        [SerializeField, AllowNone] private PokerGames.SDH.Room.View.AngleIndexMapper indexMapper;

        #endregion

        #region loadToCardHistoryView

        [Serializable]
        public class PlayerHistory
        {
            public TCardNo[] cards;
        }
        [Serializable, EventQueueMessage("", "game.sdh.view")]
        public class Model
        {
            public bool isShow;
            public bool isClearHistoryCard;
            public Func<int, PlayerHistory[]> GetRoundHistory;
            public Func<int> GetLastestHistoryRound;
        }

        #endregion

        protected override void UpdateModel(Model model, ref float timeTaken)
        {
            // A clear request wins over isShow and only acts while history is on screen, which is
            // when the cancel button is active.
            if (model.isClearHistoryCard)
            {
                if (cancelBtn.gameObject.activeSelf)
                {
                    QuitViewHistory();
                }
                return;
            }

            if (model.isShow)
            {
                gameObject.SetActive(true);
                // The delegates are stored only on show, so the button coroutines use whatever the
                // last shown model supplied.
                GetRoundHistory = model.GetRoundHistory;
                GetLastestHistoryRound = model.GetLastestHistoryRound;
                InitViewState();
                RefreshView();
            }
            else
            {
                gameObject.SetActive(false);
                ClearHistoryCard();
            }
        }

        private Func<int, PlayerHistory[]> GetRoundHistory;
        private Func<int> GetLastestHistoryRound;

        private int currentViewHistoryRound;//当前查看的出牌历史
        private int maxViewHistoryRound;//可查看的最近的出牌历史
        private void InitViewState()
        {
            maxViewHistoryRound = GetLastestHistoryRound();
            // Starts one past the newest round, so the view opens with nothing shown and only
            // backward stepping possible; e.g. latest round 3 gives current 4.
            currentViewHistoryRound = maxViewHistoryRound + 1;
        }

        private void ClearHistoryCard()
        {
            cancelBtn.gameObject.SetActive(false);
            foreach(var item in cardPools)
            {
                item.Clear();
            }
        }

        private void UpdateOutCardHistory(PlayerHistory[] histories)
        {
            if (histories.IsNullOrEmpty())
            {
                ClearHistoryCard();
                return;
            }

            // The cancel button doubles as the flag that history cards are on screen.
            cancelBtn.gameObject.SetActive(true);

            for (int index = 0; index < histories.Length; index++)
            {
                // Entries beyond the pool count are skipped rather than wrapped.
                int showIndex = indexMapper != null ? indexMapper[index] : index;
                if (showIndex < cardPools.Length)
                {
                    cardPools[showIndex].SetCards(histories[index].cards, false);
                }
            }
        }

        private bool isPreRoundHistoryActive()
        {
            if (currentViewHistoryRound == 0)
            {
                return false;
            }

            return true;
        }

        private bool isNextRoundHistoryActive()
        {
            // With max 3, current 2 shows the next button, while current 3 or the live value 4
            // hides it.
            if (currentViewHistoryRound >= maxViewHistoryRound)
            {
                return false;
            }

            return true;
        }

        private void RefreshView()
        {
            //历史数据范围判断
            preRoundBtn.gameObject.SetActive(isPreRoundHistoryActive());
            // The disabled placeholder takes the previous button's place at round 0, so exactly
            // one of the pair is visible.
            preRoundDisableBtn.gameObject.SetActive(!isPreRoundHistoryActive());
            nextRoundBtn.gameObject.SetActive(isNextRoundHistoryActive());

            //出牌历史显示逻辑
            if (currentViewHistoryRound > maxViewHistoryRound)
            {
                // Past the newest round means the live state, so the pools are emptied instead of
                // asking for a round that has no data.
                ClearHistoryCard();
                return ;
            }

            var historyData = GetRoundHistory(currentViewHistoryRound);
            UpdateOutCardHistory(historyData);
        }
#region 私有方法
        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopAllCoroutines();
        }

        #endregion
#region 上一局，下一局，退出

        public void ViewPreRoundHistory()
        {
            // Stopping the pending step first means several clicks within one frame move only one
            // round.
            if (m_ViewPreCor != null)
            {
                StopCoroutine(m_ViewPreCor);
            }
            m_ViewPreCor = DelayViewPreRoundHistory();
            StartCoroutine(m_ViewPreCor);
        }

        private IEnumerator m_ViewPreCor;
        private IEnumerator DelayViewPreRoundHistory()
        {
            yield return null;
            //在查看历史出牌的时候遇到新的一局，需要一局一局往前查看，跨度太大会出现卡牌堆叠的情况
            if (currentViewHistoryRound > maxViewHistoryRound)
            {
                // Only from the live state is the newest round re-read, so a round finished since
                // opening becomes the first one shown; e.g. latest grew from 3 to 5, current
                // becomes 6, then 5 after the decrement.
                maxViewHistoryRound = GetLastestHistoryRound();
                currentViewHistoryRound = maxViewHistoryRound + 1;
            }
            currentViewHistoryRound--;
            RefreshView();
            GAImportRoom.CheckOutCardHistory(true);
        }

        public void ViewNextRoundHistory()
        {
            if (m_ViewNextCor != null)
            {
                StopCoroutine(m_ViewNextCor);
            }
            m_ViewNextCor = DelayViewNextRoundHistory();
            StartCoroutine(m_ViewNextCor);
        }

        private IEnumerator m_ViewNextCor;
        private IEnumerator DelayViewNextRoundHistory()
        {
            yield return null;
            // No upper check here; this relies on the next button being hidden once current
            // reaches max.
            currentViewHistoryRound++;
            RefreshView();
            GAImportRoom.CheckOutCardHistory(false);
        }

        public void QuitViewHistory()
        {
            if (m_ViewQuitCor != null)
            {
                StopCoroutine(m_ViewQuitCor);
            }
            m_ViewQuitCor = DelayQuitViewHistory();
            StartCoroutine(m_ViewQuitCor);
        }

        private IEnumerator m_ViewQuitCor;

        private IEnumerator DelayQuitViewHistory()
        {
            yield return null;
            // Returning to live re-reads the newest round and sets the index one past it, so
            // RefreshView empties the pools and hides the cancel button.
            maxViewHistoryRound = GetLastestHistoryRound();
            currentViewHistoryRound = maxViewHistoryRound + 1;
            RefreshView();
        }
        #endregion
    }
}
