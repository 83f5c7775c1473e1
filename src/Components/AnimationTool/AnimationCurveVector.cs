/*
 * Blends a per-axis change over normalized time through three curves, each linear from 0 to 1 by
 * default. A nonzero axis change is scaled by its curve. An axis with almost no change instead
 * gets an offset from the curve's departure from a straight line.
 */
using System;
using UnityEngine;

namespace Components.AnimationTool
{
    [Serializable]
    public class AnimationCurveVector
    {
        public AnimationCurve X = AnimationCurve.Linear(0, 0, 1, 1);
        public AnimationCurve Y = AnimationCurve.Linear(0, 0, 1, 1);
        public AnimationCurve Z = AnimationCurve.Linear(0, 0, 1, 1);

        [Header("变化值为0时的动画变化系数")]
        public Vector3 FixedScaleWhenNoChange = new Vector3(1, 1, 1);
        public Vector3 Evaluate(Vector3 delta, float time)
        {
            return new Vector3(
                Evaluate(delta.x, FixedScaleWhenNoChange.x, X, time),
                Evaluate(delta.y, FixedScaleWhenNoChange.y, Y, time),
                Evaluate(delta.z, FixedScaleWhenNoChange.z, Z, time)
            );
        }

        private float Evaluate(float delta, float fixedScale, AnimationCurve curve, float time)
        {
            // Changes under 0.001 count as none. For example, with a curve value of 1.2 at t 0.5
            // and fixedScale 1, the result is 0.7. A linear curve yields 0 here, so the axis stays
            // put.
            if (Math.Abs(delta) < 0.001f)
            {
                return fixedScale * (curve.Evaluate(time) - time);
            }
            else
            {
                // For example, delta 10 with curve(0.5) of 0.8 gives 8.
                return delta * curve.Evaluate(time);
            }
        }
    }
}
