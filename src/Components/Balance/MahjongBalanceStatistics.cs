/*
 * Runs the Mahjong end-of-round statistics screen as one balance phase. PlayCo fills one
 * BalanceRow per player, shows the local win effect, starts victory or defeat gestures on the seat
 * avatars, and then plays the in-animation. Two timers started on entry first reveal the continue
 * object and later continue automatically. OnContinue, OnNextGame and OnExitRoom all end in Close,
 * which reports the chosen BalanceAction through the model's callback. PlayCo must run before
 * these handlers, because it is what assigns m_nextCallback.
 */
using Common;
using DG.Tweening;
using Mahjong;
using Mahjong.Balance;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Balance
{
    public class MahjongBalanceStatistics : MonoBehaviour, IBalancePhase<BalanceModel>
    {
        [SerializeField]
        private Components.UIAnimation.UIAnimationInOutPlaylist _uiRoot;
        [SerializeField]
        private BalanceRow[] m_BalanceRows;
        [SerializeField]
        private GameObject m_ContinueObj;
        [SerializeField]
        private Text m_TextTax;

        [SerializeField]
        private float m_DelayShowContinueTime = 3f;
        [SerializeField]
        private float m_WaitDuration = 15f;

        private Action<BalanceAction> m_ContinueCallback;
        private Action m_nextCallback;


        [SerializeField]
        private GameObject m_WinEfxObj;

        /// <summary>
        /// Tween id unique to this component instance, so DOTween.Kill only stops this screen's
        /// show and hide tweens.
        /// </summary>
        private string STATS_UI_ID
        {
            get { return GetInstanceID() + "statisticsUI"; }
        }

        public void Initialize()
        {
            _uiRoot.gameObject.SetActive(false);
        }

        public void End()
        {
            HideOverviewUI();
        }

        public IEnumerator PlayCo(BalanceModel data, Action<BalanceModel> nextCallback)
        {
            // Wraps the caller's continuation together with the model so the handlers can call it
            // without parameters; a null nextCallback becomes a no-op.
            m_nextCallback = () =>
            {
                if (nextCallback != null)
                {
                    nextCallback(data);
                }
            };
            _uiRoot.gameObject.SetActive(true);
            Reset();
            DelayContinue();
            SetStatistics(data);
            ShowWinEfx(data);
            PlayAvatarsMotion(data);
            yield return new WaitForEndOfFrame();
            if (data.enterIntroCall != null)
            {
                data.enterIntroCall();
            }
            ShowOverviewUI();
        }

        private void Reset()
        {
            m_ContinueObj.SetActive(false);
            TileManager.Instance.Clear();
        }

        private void DelayContinue()
        {
            // Methods are scheduled by name, so renaming DelayShowContinue or OnContinue breaks
            // the timers without any error. With the defaults, the continue object appears at 3 s
            // and the screen continues by itself at 15 s.
            Invoke("DelayShowContinue", m_DelayShowContinueTime);
            Invoke("OnContinue", m_WaitDuration);
        }

        private void SetStatistics(BalanceModel data)
        {
            m_ContinueCallback = data.callback;

            // Rows and playerBalances are matched by index, so playerBalances needs at least as
            // many entries as m_BalanceRows.
            for (int i = 0; i < m_BalanceRows.Length; ++i)
            {
                m_BalanceRows[i].SetInfo(data.playerBalances[i].info, data.playerBalances[i]);
            }
            if(m_TextTax != null)
            {
                m_TextTax.text = $"本局消耗：{data.tax}";
            }
            
        }

        private void PlayAvatarsMotion(BalanceModel data)
        {
            for (int i = 0; i < m_BalanceRows.Length; ++i)
            {
                // The seat value is used directly as the index into the avatar array; an avatar
                // that is missing or invalid, or a missing built-in animation, means no gesture
                // for that seat.
                var viewSeat = (int)data.playerBalances[i].seat;
                var isWinner = data.playerBalances[i].isWinner;
                var players = RoomPlayerAvatar.GetInstance(false).Avatars;
                var avatar = players[viewSeat];
                var builtInAnim = Components.Avatar.AvatarBuiltInAnim.Current;
                if (avatar != null && avatar.isValid && builtInAnim != null)
                {
                    var gesture = isWinner ? Components.Avatar.AvatarGesture.Victory : Components.Avatar.AvatarGesture.Defeat;
                    var aniMix = Components.Avatar.AvatarAnimMix.Make(gesture, null, null);
                    // The last argument is a check that turns false once this component is
                    // destroyed, using Unity's overloaded null comparison.
                    StartCoroutine(builtInAnim.GestureLoop(avatar, aniMix, 1, 3, () => this != null));
                }
            }
        }

        private void ShowWinEfx(BalanceModel data)
        {
            // 打开胜利动画
            string userName = string.Empty;
            userName = AppController.Instance.getUserLoginInfo().userName;
            // Finds the local player's balance by matching names with the login user name; when
            // none matches, the win effect keeps its current state.
            var myBalance = System.Array.Find(data.playerBalances, t => t.info.Name.Equals(userName));
            if (myBalance != null)
            {
                m_WinEfxObj.SetActive(myBalance.isWinner);
            }
        }

        private void ShowOverviewUI()
        {
            DOTween.Kill(STATS_UI_ID);
            _uiRoot.PlayIn().tween.SetId(STATS_UI_ID);
        }

        private void HideOverviewUI()
        {
            DOTween.Kill(STATS_UI_ID);
            _uiRoot.PlayOut().tween.OnComplete(() =>
            {
                _uiRoot.gameObject.SetActive(false);
            }).SetId(STATS_UI_ID);
        }

        private void DelayShowContinue()
        {
            m_ContinueObj.SetActive(true);
        }

        public void OnContinue()
        {
            m_nextCallback();
            Close(BalanceAction.None);
        }

        public void OnNextGame()
        {
            m_nextCallback();
            Close(BalanceAction.Queue);
        }

        public void OnExitRoom()
        {
            // Unlike the other two handlers, exiting reports Exit without running the caller's
            // continuation.
            Close(BalanceAction.Exit);
        }

        private void Close(BalanceAction action)
        {
            // Cancels both pending Invoke timers so the automatic continue cannot fire after a
            // manual choice.
            CancelInvoke();
            // Swapping in a no-op keeps later OnContinue or OnNextGame calls from running the
            // caller's continuation a second time. Clearing m_ContinueCallback likewise limits the
            // action report to one.
            m_nextCallback = () => { };
            if (m_ContinueCallback != null)
            {
                m_ContinueCallback(action);
                m_ContinueCallback = null;
            }
        }
    }
}
