/*
 * Builds a DOTween tween that moves a transform's local position, rotation and scale to a
 * TransformConfig. It drives a value from 0 to 1 over the given time. Each step applies the
 * rotation curve and the two curve vectors to the start state captured when the tween is created.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Components.AnimationTool
{
    /// <summary>
    /// 变换动画配置
    /// </summary>
    [Serializable]
    public class TransformAnimationConfig
    {
        public AnimationCurveVector Position = new AnimationCurveVector();
        public AnimationCurveVector Scale = new AnimationCurveVector();
        public AnimationCurve Rotation = AnimationCurve.Linear(0, 0, 1, 1);

        public Tweener DoLocalTransform(Transform transform, TransformConfig target, float time)
        {
            var p0 = transform.localPosition;
            var r0 = transform.localRotation;
            var s0 = transform.localScale;

            // Position and scale are animated as start plus a curve-shaped share of the
            // difference, so they need the deltas. Rotation instead needs the absolute target.
            var p1 = target.Position - p0;
            var r1 = Quaternion.Euler(target.Rotation);
            var s1 = target.Scale - s0;

            return
                DOTween
                .To(t =>
                {
                    // Quaternion.Slerp clamps its factor to 0..1, so rotation curve values outside
                    // that range have no extra effect.
                    transform.localRotation = Quaternion.Slerp(r0, r1, Rotation.Evaluate(t));
                    transform.localPosition = p0 + Position.Evaluate(p1, t);
                    transform.localScale = s0 + Scale.Evaluate(s1, t);
                }, 0, 1, time)
                .OnComplete(() =>
                {
                    // Curves need not reach exactly 1 at t = 1, and near-zero axes end at an
                    // offset. Completion therefore snaps every property to the exact target.
                    transform.localScale = s0 + s1;
                    transform.localRotation = r1;
                    transform.localPosition = p0 + p1;
                });
        }
    }
}
