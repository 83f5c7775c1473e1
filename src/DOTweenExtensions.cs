/*
 * Defines two small serializable holders: a top/bottom colour pair that converts implicitly to a
 * two-element Color array with the top colour first, and a tween paired with its expected
 * duration.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class Color2{
    public Color topColor;
    public Color bottomColor;

    public static implicit operator Color[](Color2 c2) => new Color[] { c2.topColor, c2.bottomColor };
}

[Serializable]
public struct AnimResult
{
    public Tween tween;
    /// <summary>
    /// 动画预期播放时间
    /// </summary>
    public float duration;

    public AnimResult(Tween tween, float duration)
    {
        this.tween = tween;
        this.duration = duration;
    }

    /// <summary>
    /// The id is set only when a tween exists, so a result with no tween can be bound without
    /// checking for null first.
    /// </summary>
    public void BindId(object id)
    {
        if (this.tween != null)
        {
            this.tween.id = id;
        }
    }
}
