/*
 * Shows the player's claim choices (eat, peng, gang, bu, win and cancel) on an animated bar with a
 * countdown, and reports the chosen operation. ShowOperation sets which buttons can be used,
 * stores a close callback and restarts the countdown. A button press vibrates, raises
 * OperationEvent and hides the bar. For any choice except win, it also calls the stored callback
 * 0.1 seconds later. As time runs low the countdown plays warning sounds. At timeout it either
 * hides the bar or holds the display at 0.
 */
using System;
using System.Collections;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.UI;

namespace Mahjong
{
    public class MahjongOpBar : MonoBehaviour
    {
        [Serializable]
        public enum Operation
        {
            Cancel,
            Eat,
            Peng,
            Gang,
            Bu,
            Win
        }

        [SerializeField]
        private Button _btnEat;

        [SerializeField]
        private Button _btnPeng;

        [SerializeField]
        private Button _btnGang;

        [SerializeField]
        private Button _btnBu;

        [SerializeField]
        private Button _btnWin;

        [SerializeField]
        private Text _txtTime;
        [SerializeField]
        private Button _btnCancel;

        /// <summary>
        /// Seconds left at which the first warning sound plays. Later warnings follow every 1.5
        /// seconds.
        /// </summary>
        public float WarnTime;

        /// <summary>
        /// Called directly on every press, so a listener must be attached before any button can be
        /// clicked.
        /// </summary>
        public Action<Operation> OperationEvent;

        private Coroutine m_timeDown;

        private Animator m_animator;

        private Animator Animator
        {
            get
            {
                // The Animator is fetched on first use and cached after that.
                if (m_animator == null)
                {
                    m_animator = GetComponent<Animator>();
                }
                return m_animator;
            }
        }

        private Action m_CloseCallback;

        protected virtual void Awake()
        {
            _btnEat.onClick.AddListener(() => RequestOperation(Operation.Eat));
            _btnPeng.onClick.AddListener(() => RequestOperation(Operation.Peng));
            _btnGang.onClick.AddListener(() => RequestOperation(Operation.Gang));
            _btnWin.onClick.AddListener(() => RequestOperation(Operation.Win));
            _btnCancel.onClick.AddListener(() => RequestOperation(Operation.Cancel));
            // The bu button is optional, and when it is unassigned bu is never offered.
            if (_btnBu != null)
                _btnBu.onClick.AddListener(() => RequestOperation(Operation.Bu));
        }

        public virtual void ShowOperation(float time, bool timeoutStillShow, bool eat, bool peng, bool gang, bool bu, bool win, bool cancel, Action closeCallback)
        {
            _btnEat.interactable = eat;
            _btnPeng.interactable = peng;
            _btnGang.interactable = gang;
            _btnWin.interactable = win;
            _btnCancel.interactable = cancel;

            m_CloseCallback = closeCallback;

            if (_btnBu != null)
                _btnBu.interactable = bu;

            // Stopping all coroutines ends any previous countdown, so repeated calls never run two
            // timers.
            StopAllCoroutines();
            // The time text refreshes every 0.1 seconds.
            m_timeDown = StartCoroutine(BarCountDownCoroutine(time, 0.1f, timeoutStillShow));

            Animator.SetBool("Visible", true);
        }

        public virtual void HideOperationBar()
        {
            StopAllCoroutines();

            Animator.SetBool("Visible", false);
        }

        IEnumerator BarCountDownCoroutine(float time, float duration, bool showWhenTimeout)
        {
            var timeStart = Time.realtimeSinceStartup;
            var nextWarnTime = WarnTime;
            while (true)
            {
                // Uses real time, so Time.timeScale does not slow or pause the countdown.
                var timeLeft = time - Time.realtimeSinceStartup + timeStart;
                // Example: with WarnTime 5, warnings sound as timeLeft drops below 5, 3.5, 2 and
                // 0.5. If the bar stays shown after timeout, they keep sounding every 1.5 seconds.
                if (nextWarnTime > timeLeft)
                {
                    AudioSourceMgr.instance().playClockWarning(GameBase.TSeatType.eMid);
                    nextWarnTime -= 1.5f;
                }
                if (timeLeft < 0)
                {
                    if (!showWhenTimeout)
                    {
                        // Hiding stops all coroutines, this one included, which ends the loop.
                        HideOperationBar();
                    }
                    else
                    {
                        this._txtTime.text = "0";
                    }
                }
                else
                {
                    // Rounds up, so 2.3 seconds left shows 3.
                    this._txtTime.text = Mathf.CeilToInt(timeLeft).ToString();
                }

                yield return new WaitForSeconds(duration);
            }
        }

        /// <summary>
        /// 请求操作，震动并隐藏整个操作栏。
        /// </summary>
        void RequestOperation(Operation op)
        {
            VibrateByOperationType(op);
            OperationEvent(op);
            HideOperationBar();

            if (op != Operation.Win)    //胡牌时不显示
                Invoke("DelayShowListenCardView", 0.1f);
        }

        void VibrateByOperationType(Operation op)
        {
            switch (op)
            {
                //吃碰杠震动为 mediumImpact
                //胡牌的震动为 heavyImpact
                //取消 不震动

                case Operation.Eat:
                case Operation.Peng:
                case Operation.Gang:        //小震动
                    MMVibrationManager.Haptic(HapticTypes.MediumImpact);
                    break;
                case Operation.Win:         //大震动
                    MMVibrationManager.Haptic(HapticTypes.HeavyImpact);
                    break;
                case Operation.Bu:
                    break;
                case Operation.Cancel:
                    break;
                default:
                    // Any value outside the declared operations throws.
                    throw new ArgumentOutOfRangeException("op", op, null);
            }
        }

        void DelayShowListenCardView()
        {
            // Calls the callback stored by the most recent ShowOperation. The callback is kept
            // afterwards, not cleared.
            m_CloseCallback?.Invoke();
        }
    }
}
