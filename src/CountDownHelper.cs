using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The countdown loop the timers share: onTimer gets the seconds left at once and then every
/// tick, and a last time with -1 when the time is up.
/// </summary>
public static class CountDownHelper
{
    public static IEnumerator CountDownCoroutine(float seconds, float tickDuration, Action<float> onTimer)
    {
        var endTime = Time.time + seconds;
        var left = seconds;
        while (left > 0)
        {
            onTimer(left);
            yield return new WaitForSeconds(tickDuration);
            left = endTime - Time.time;
        }
        onTimer(-1f);
    }

    public static Coroutine StartCountDown(MonoBehaviour owner, float seconds, float tickDuration, Action<float> onTimer)
    {
        return owner.StartCoroutine(CountDownCoroutine(seconds, tickDuration, onTimer));
    }
}
