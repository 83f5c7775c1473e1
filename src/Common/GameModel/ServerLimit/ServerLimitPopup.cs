/*
 * Popup that offers the move to another server: it fills the text and, unless the offer is forced,
 * counts down a timeout. Its owner passes in a result handler. The OK button reports true, and an
 * expired countdown reports false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Common.GameModel.ServerLimit
{
    public class ServerLimitPopup : MonoBehaviour
    {
        [SerializeField]
        private Text textContent;

        [SerializeField]
        private Text textTimeout;

        [SerializeField]
        private Button btnOk;

        /// <summary>
        /// {0} receives the remaining seconds; F0 rounds to a whole number, e.g. 9.6 shows as 10.
        /// </summary>
        [SerializeField]
        private string timeoutFormat = "{0:F0}秒后继续在当前倍场排队游戏";

        /// <summary>
        /// The placeholders are not in argument order: {0} is the current server, {2} the round
        /// count and {1} the target server.
        /// </summary>
        [SerializeField]
        private string contentFormat = "您已经在{0}玩了{2}局，牌技已经炉火纯青！是否去【{1}】挑战自我？";

        private Action<bool> m_callback;


        private void Awake()
        {
            // The handler is checked at click time, so setCallback may be called after Awake has
            // wired the button.
            btnOk.onClick.AddListener(
                () =>
                {
                    if (m_callback != null)
                    {
                        m_callback(true);
                    }
                });
        }

        public void Show(bool force, int round, string curServer, string toServer, float timeout)
        {
            textContent.text = string.Format(contentFormat, curServer, toServer, round);

            // A forced offer hides the countdown text and starts no timer, so only the OK button
            // can close it.
            textTimeout.gameObject.SetActive(!force);
            if (!force)
            {
                ShowTimeout(timeout);
            }
        }


        private void ShowTimeout(float timeout)
        {
            CountDownHelper.StartCountDown(this, timeout, 1,
                last =>
                {
                    textTimeout.text = string.Format(timeoutFormat, last);
                    // The timeout result is sent only once the remaining value goes below zero.
                    if (last < 0 && m_callback != null)
                    {
                        m_callback(false);
                    }
                });

        }

        public void setCallback(Action<bool> callback)
        {
            m_callback = callback;
        }
    }
}
