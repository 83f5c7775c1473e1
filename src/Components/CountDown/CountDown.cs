/*
 * Runs a restartable countdown on a coroutine and republishes each tick's remaining time, with the
 * total, through a serializable UnityEvent. StartCountDown stops any earlier run before it starts
 * a new one.
 */
using UnityEngine;

namespace Components.CountDown
{
    public class CountDown : MonoBehaviour
    {
        //倒计时剩余时间
        public float LastTime { get; private set; }
        //倒计时总时间
        public float TotalTime { get; private set; }

        public CountDownEvent OnCountDownEvent = new CountDownEvent();
        public float TickDuration = 0.2f; //触发周期

        Coroutine m_timeDownCoroutine;

        //开始倒计时
        //单位是second
        public void StartCountDown(float seconds)
        {
            Stop();

            TotalTime = seconds;

            // OnTimer is handed to CountDownHelper as the tick callback, with TickDuration as the
            // period. The coroutine handle is kept so that Stop can cancel it.
            m_timeDownCoroutine = StartCoroutine(CountDownHelper.CountDownCoroutine(seconds, TickDuration, OnTimer));
        }

        protected virtual void OnTimer(float lastSeconds)
        {
            LastTime = lastSeconds;
            ProcessEvents();
            // Listeners still get the negative reading before the run is stopped.
            if (lastSeconds < 0)
            {
                Stop();
            }
        }

        private float keyTime;

        private void ProcessEvents()
        {
            OnCountDownEvent.Invoke(LastTime, TotalTime);
        }
        public virtual void Stop()
        {
            if (m_timeDownCoroutine != null)
            {
                StopCoroutine(m_timeDownCoroutine);
                m_timeDownCoroutine = null;
            }
        }
    }
}
