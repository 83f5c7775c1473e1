/*
 * Drives the answer timer for each question. Each model update either starts a fresh countdown or,
 * when isThisQuestionOver is set, stops the running one and hides the view. The countdown
 * coroutine counts down from countDownTime, updating the digit and a radial fill every frame.
 * Once, when the remaining time falls to m_UrgeTime, it swaps the looping tick sound for the urge
 * sound. At the end it invokes countDownOverCallback. The running coroutine is kept so that a new
 * question or an early finish can stop it before it fires the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameBase;
using Mahjong;
using MJSchool.World;

namespace MJSchool.View
{
    [EventQueueMessage("", "game.mjschool.view")]
    public class AnswerCountDownModel
    {
        public int countDownTime;
        public bool isThisQuestionOver;
        public System.Action countDownOverCallback;
        public System.Action onStartCountDown;
    }

    public class AnswerCountDownView : Components.ModelingViewInTime<AnswerCountDownModel>
    {
        /// <summary>
        /// Latest model; the coroutine and the finish handler read countDownTime and the callbacks
        /// from it.
        /// </summary>
        AnswerCountDownModel m_Model;
        // 紧张倒计时秒数
        [SerializeField]
        private float m_UrgeTime = 2f;

        [SerializeField]
        private Image m_CountDownImage;
        [SerializeField]
        private Text m_TimeText;
        /// <summary>
        /// Handle to the running countdown, so that Init and OnThisQuestionOver can stop that exact
        /// coroutine.
        /// </summary>
        IEnumerator m_CountDownIEnumerator;

        protected override void UpdateModel(AnswerCountDownModel model, ref float timeTaken)
        {
            m_Model = model;
            if (!m_Model.isThisQuestionOver)
            {
                gameObject.SetActive(true);
                // Init must run first: it stops any previous countdown before the new coroutine is
                // created and stored.
                Init();
                m_CountDownIEnumerator = CountDownCor();
                StartCoroutine(m_CountDownIEnumerator);
            }
            else
            {
                OnThisQuestionOver();
            }
        }

        void Init()
        {
            m_TimeText.text = m_Model.countDownTime.ToString();
            // Stops a countdown left over from the previous question, so two coroutines never
            // drive the same text and callback.
            if (m_CountDownIEnumerator != null)
            {
                StopCoroutine(m_CountDownIEnumerator);
            }
            // 播放倒计时声音，然后 Loop
            MJSchoolAudioSourceManager.Instance.PlayTimeCountDownLoop();
            if (m_Model.onStartCountDown != null)
            {
                m_Model.onStartCountDown();
            }
        }

        IEnumerator CountDownCor()
        {
            float time = m_Model.countDownTime;
            // The first decrement happens on the frame after the countdown starts.
            yield return null;
            int nSeconds;
            bool isUrged = false;
            // With countDownTime 0 the loop is skipped, the fill is left as it was, and the
            // callback fires after one frame.
            while (time > 0.00001f)
            {
                time -= Time.deltaTime;
                // The digit is rounded up, so 4.3 seconds left shows "5" and only 0 or less shows
                // "0".
                nSeconds = Mathf.CeilToInt(time);
                m_TimeText.text = nSeconds.ToString();
                // The fill is the fraction of time left; with countDownTime 10 and 2.5 left it is
                // 0.25.
                m_CountDownImage.fillAmount = time / m_Model.countDownTime;
                // 进入紧张状态
                if ((time - m_UrgeTime) < 0.00001f && !isUrged)
                {
                    // 播放紧张状态声音
                    isUrged = true;
                    // The isUrged flag limits this switch to one time per countdown. With the
                    // default m_UrgeTime of 2 and a 10 second timer, it switches once 2 seconds or
                    // less remain.
                    MJSchoolAudioSourceManager.Instance.StopCountDownLoop();
                    MJSchoolAudioSourceManager.Instance.PlayTimeCountDownUrge();

                }

                yield return null;
            }
            // The last frame can leave time slightly below zero, so the text is pinned to "0"
            // before the callback.
            m_TimeText.text = "0";
            if (m_Model.countDownOverCallback != null)
            {
                m_Model.countDownOverCallback();
            }
        }

        void OnThisQuestionOver()
        {
            // Stopping here means countDownOverCallback is not invoked for a question that was
            // ended early.
            if (m_CountDownIEnumerator != null)
            {
                StopCoroutine(m_CountDownIEnumerator);
            }
            // 停止倒计时声音
            MJSchoolAudioSourceManager.Instance.StopCountDownLoop();
            // 这里隐藏本对象是为了保证第一次显示选择题的时候有平滑的效果
            gameObject.SetActive(false);
        }
    }
}
