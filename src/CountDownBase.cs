/*
 * Runs a countdown by starting a helper coroutine that gets TickDuration and OnTimer as its
 * callback. Each callback stores the remaining seconds in LastTime and shows them rounded up in
 * CountDownText. The first tick at or below WarningSec raises Warning, and every Stop raises End.
 * Subclasses hook in through OnWarnTime, UpdateVeiw and Stop.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CountDownBase : MonoBehaviour
{
    [Serializable]
    public class CountDownEvent : UnityEvent<EventType> { }
    public enum EventType
    {
        End,
        Warning,
    }
    #region 公共变量
    public float LastTime { get; private set; }
    public float WarningSec = 5;
    public float TickDuration = 0.1f;
    #endregion

    #region 公共组件
    public Text CountDownText;
    public CountDownEvent OnCountDownEvent = new CountDownEvent();
    #endregion

    #region 保护变量
    /// <summary>
    /// 预警状态
    /// </summary>
    bool m_isWarning = false;
    /// <summary>
    /// 倒计时协程
    /// </summary>
    Coroutine m_timeDownCoroutine;
    #endregion

    #region 公共方法
    /// <summary>
    /// 倒计时
    /// </summary>
    /// <param name="seconds">需要倒计时的秒数</param>
    public virtual void StartCountDown(float seconds)
    {
        // A zero or negative duration starts nothing and goes straight to Stop, so End fires at
        // once.
        if (seconds <= 0)
        {
            Stop();
            return;
        }
        // Only one run is active at a time: the previous coroutine is stopped before its handle is
        // replaced.
        if (m_timeDownCoroutine != null)
        {
            StopCoroutine(m_timeDownCoroutine);
        }
        this.m_timeDownCoroutine = this.StartCoroutine(CountDownHelper.CountDownCoroutine(seconds, TickDuration, OnTimer));
    }

    /// <summary>
    /// 定时器事件
    /// </summary>
    /// <param name="lastSeconds"></param>
    protected virtual void OnTimer(float lastSeconds)
    {
        // LastTime is stored before branching, so overrides of OnWarnTime read the current tick's
        // value.
        LastTime = lastSeconds;
        if (lastSeconds < 0)
        {
            Stop();
        }
        else
        {
            //预警
            if (lastSeconds <= WarningSec)
            {
                // m_isWarning is false only until the first warning tick, so firstWarn is true
                // once; only Stop clears it again.
                OnWarnTime(!m_isWarning);
                m_isWarning = true;
            }
            UpdateVeiw(lastSeconds);
        }
    }

    protected virtual void OnWarnTime(bool firstWarn)
    {
        // The Warning event fires only on the first warning tick.
        if (firstWarn)
            OnCountDownEvent.Invoke(EventType.Warning);
    }

    protected virtual void UpdateVeiw(float lastSeconds)
    {
        // Rounds up, so 4.3 seconds shows 5 and 0.05 shows 1.
        CountDownText.text = Mathf.CeilToInt(lastSeconds).ToString();
    }

    /// <summary>
    /// 倒计时不再进行
    /// </summary>
    public virtual void Stop()
    {
        if (m_timeDownCoroutine != null)
        {
            StopCoroutine(m_timeDownCoroutine);
            this.m_timeDownCoroutine = null;
        }
        this.m_isWarning = false;
        // End fires on every Stop call, even when no coroutine was running.
        OnCountDownEvent.Invoke(EventType.End);
    }
    #endregion
}
