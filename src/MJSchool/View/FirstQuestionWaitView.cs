/*
 * Shows a whole-second countdown before the first question. UpdateModel shows the view, displays
 * waitTime, plays a clock warning and starts a one-second repeating tick. Each tick decrements the
 * model's waitTime. For example, a waitTime of 3 shows 3, then 2, then 1. When it reaches 0, the
 * view cancels the tick, hides itself and invokes beginLevelCallback.
 */
using Mahjong;
using UnityEngine;
using UnityEngine.UI;
using MJSchool.World;
using GameBase;

namespace MJSchool.View
{
    [EventQueueMessage("", "game.mjschool.view")]
    public class FirstQuestionWaitModel
    {
        public int waitTime;
        public System.Action beginLevelCallback;
    }

    public class FirstQuestionWaitView : Components.ModelingViewInTime<FirstQuestionWaitModel>
    {
        FirstQuestionWaitModel m_Model;

        [SerializeField]
        Text m_TimeCountDownText;

        const string MJSchoolIsFirstPlay = "MJSchoolIsFirstPlay";

        protected override void UpdateModel(FirstQuestionWaitModel model, ref float timeTaken)
        {
            gameObject.SetActive(true);
            m_Model = model;
            m_TimeCountDownText.text = m_Model.waitTime.ToString();
            MJSchoolAudioSourceManager.Instance.playClockWarning();
            // The first tick comes one second after the view is shown, so the starting number
            // stays up for a full second.
            InvokeRepeating("CountDown", 1f, 1f);
        }

        void CountDown()
        {
            // Decrements the model's own field, so the model object ends at 0 once the countdown
            // finishes.
            m_Model.waitTime--;

            if (m_Model.waitTime > 0)
            {
                MJSchoolAudioSourceManager.Instance.playClockWarning();
                m_TimeCountDownText.text = m_Model.waitTime.ToString();
            }
            else
            {
                // Stops the repeating tick before hiding, so the callback cannot be reached twice.
                CancelInvoke();
                gameObject.SetActive(false);
                if (m_Model.beginLevelCallback != null)
                {
                    m_Model.beginLevelCallback();
                }
            }
        }
    }
}
