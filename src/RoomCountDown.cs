/*
 * A countdown that hides itself on Stop and, in the warning period, sets the Animator's Warn flag
 * and plays a clock warning at most every 1.5 seconds.
 */
using UnityEngine;
public class RoomCountDown : CountDownBase
{
    float m_nextWarnTime;
    public Animator m_Animator;

    protected override void OnWarnTime(bool firstWarn)
    {
        if (firstWarn)
            m_Animator.SetBool("Warn", true);
        //定时提示
        if (m_nextWarnTime >= LastTime)
        {
            float timeDlt = 1.5f; //间隔时间
            m_nextWarnTime = LastTime - timeDlt; //计算下次报警时间
            PHZAudioSourceMgr.instance().playClockWarning(GameBase.TSeatType.stSelf);
        }
        base.OnWarnTime(firstWarn);
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    /// <param name="seconds">需要倒计时的秒数</param>
    public void StartCountDown(float seconds, bool playWarnAudio)
    {
        m_nextWarnTime = (playWarnAudio) ? seconds : 0f;
        this.gameObject.SetActive(true);
        m_Animator.SetBool("Warn", false);
        base.StartCountDown(seconds);
    }

    public override void Stop()
    {
        base.Stop();
        this.gameObject.SetActive(false);
    }
}
