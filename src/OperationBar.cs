/*
 * Shows the eat, bump, win and cancel buttons with a countdown, driven by OperationBarModel
 * updates. UpdateModel stops any running countdown, stores the model's callback, and then shows or
 * hides the bar. The countdown coroutine refreshes the timer text and plays warning ticks. Button
 * clicks go through RequestOperation, which vibrates, calls the model's callback and then raises
 * the serialized UnityEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Components;
using UnityEngine;
using UnityEngine.UI;

public class OperationBar : ModelingViewInTime<OperationBarModel>
{
    [Serializable]
    public class TOperationEvent : UnityEngine.Events.UnityEvent<Operation>
    {
    }

    public TOperationEvent OperationEvent;
    public Action<Operation> onOperation;

    public enum Operation
    {
        Eat,
        Bump,
        Win,
        Cancle
    }

    public Button BtnEat;
    public Button BtnBump;
    public Button BtnWin;
    public Button BtnCancle;
    public Text TxtTime;
    public float WarnTime;                         //秒，表示开始提示音时间
    /// <summary>
    /// Handle of the running countdown, so HideOperationBar can stop just that coroutine.
    /// </summary>
    Coroutine m_timeDown;
    Animator m_animator;
    /// <summary>
    /// Looked up on first use and cached in m_animator.
    /// </summary>
    Animator Animator
    {
        get
        {
            if (m_animator == null)
                m_animator = GetComponent<Animator>();
            return m_animator;
        }
    }

    protected override void UpdateModel(OperationBarModel model, ref float timeTaken)
    {
        // Clears the previous countdown before a new one starts, since ShowOperation does not stop
        // it itself.
        StopAllCoroutines();
        onOperation = model.onOperation;
        if (model.show)
        {
            // The model holds an absolute unscaled deadline; subtracting now gives the seconds
            // left, which can already be negative.
            var time = model.unscaledTimeout - Time.unscaledTime;
            ShowOperation(time, model.timeoutStillShow, model.canEat, model.canButt, model.canWin, model.canCancel);
        }
        else
        {
            HideOperationBar();
        }
    }

    //内容就是时间、胡这些需要目标的
    public void ShowOperation(float time,bool timeoutStillShow,  bool eat = false, bool bump = false, bool win = false, bool cancle = false)
    {
        BtnEat.interactable = eat;
        BtnBump.interactable = bump;
        BtnWin.interactable = win;
        BtnCancle.interactable = cancle;
        m_timeDown = StartCoroutine(BarCountDownCoroutine(time, 0.1f,timeoutStillShow));
        Animator.SetBool("Visible", true);
    }

    public void HideOperationBar()
    {
        Animator.SetBool("Visible", false);
        if (m_timeDown != null)
        {
            StopCoroutine(m_timeDown);
            m_timeDown = null;
        }
    }

    /// <summary>
    /// Ticks on real time, so pausing or scaling game time does not slow the timer. The loop never
    /// ends by itself; it runs until the bar is hidden or coroutines are stopped.
    /// </summary>
    private IEnumerator BarCountDownCoroutine(float time, float duration,bool showWhenTimeout)
    {
        var timeStart = Time.realtimeSinceStartup;
        var nextWarnTime = WarnTime;
        while (true)
        {
            var timeCost = Time.realtimeSinceStartup - timeStart;
            var remainTime = time - timeCost;
            // Each warning lowers the next threshold by 1.5 s. With a WarnTime of 5, the clock
            // sound plays as the remaining time drops under 5, 3.5, 2 and 0.5 seconds.
            if (nextWarnTime > remainTime && remainTime >= 0)
            {
                PHZAudioSourceMgr.instance().playClockWarning(GameBase.TSeatType.stHost);
                nextWarnTime -= 1.5f;
            }
            if (remainTime < 0)
            {
                if (showWhenTimeout==false)
                {
                    HideOperationBar();
                }
                else
                {
                    TxtTime.text = "0";   
                }
            }
            else
            {
                // Rounds up, so 2.3 s left shows 3.
                TxtTime.text = Mathf.CeilToInt(remainTime).ToString();
            }
            yield return new WaitForSeconds(duration);
        }
    }

    public void OnButtonEatClick()
    {
        RequestOperation(Operation.Eat);
    }

    public void OnButtonBumpClick()
    {
        RequestOperation(Operation.Bump);
    }

    public void OnButtonWinClick()
    {
        RequestOperation(Operation.Win);
    }

    public void OnButtonCancleClick()
    {
        RequestOperation(Operation.Cancle);
    }

    private void RequestOperation(Operation ope)
    {
        Vibration(ope);
        if (onOperation!=null)
        {
            onOperation(ope);

        }
        // Fires after the model callback, so both the handler set in code and the inspector
        // listeners see each click.
        OperationEvent.Invoke(ope);
    }

    void Vibration(Operation ope)
    {
        switch (ope)
        {
            case Operation.Eat:
                MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.MediumImpact);
                break;
            case Operation.Bump:
                MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.MediumImpact);
                break;
            case Operation.Win:
                MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact);
                break;
            case Operation.Cancle:
                break;
            default:
                // Reached only by values outside the four enum members.
                throw new ArgumentOutOfRangeException("ope", ope, null);
        }

    }
}
