/*
 * Shows a countdown on a button and presses the button itself when time runs out, unless the user
 * clicks first. StartTimeout starts the countdown through CountDownHelper. CountdownAction
 * receives the remaining time. A click, real or automatic, reaches OnButtonClick, which detaches
 * itself and ends the countdown.
 */
using Components;
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    public class ButtonTimeout : MonoBehaviour
    {
        public Button m_button;
        public Text m_showingText;

        private Coroutine m_countDownCoroutine;

        private void Awake()
        {
            // Without a button there is nothing to click, and StartTimeout also refuses to start.
            if (m_button != null)
            {
                m_button.onClick.AddListener(OnButtonClick);
            }
        }

        private void OnButtonClick()
        {
            // The listener is removed before the countdown stops, so a click counts only once.
            m_button.onClick.RemoveListener(OnButtonClick);
            StopTimeout();
        }

        public void StopTimeout()
        {
            if (m_countDownCoroutine != null)
                StopCoroutine(m_countDownCoroutine);
            if (m_showingText != null)
                m_showingText.text = string.Empty;
        }

        public void StartTimeout(float timeSec)
        {
            if (m_button == null) return;

            // 0.5f is passed as the step. The returned coroutine is kept so StopTimeout can end
            // it.
            m_countDownCoroutine = CountDownHelper.StartCountDown(this, timeSec, 0.5f, CountdownAction);
        }

        void CountdownAction(float lastTime)
        {
            // A negative remaining time means the countdown has run out, so the button's click is
            // raised as if the user pressed it.
            if (lastTime < 0f)
            {
                if (m_button != null) m_button.onClick.Invoke();
            }
            else
            {
                // The remaining time is rounded up: 2.3 shows "3" and 0.2 shows "1".
                if (m_showingText != null)
                    m_showingText.text = Mathf.CeilToInt(lastTime).ToString();
            }
        }
    }
}
