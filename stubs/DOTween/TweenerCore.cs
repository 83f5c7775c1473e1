// Stand-in for DOTween (DG.Tweening.Core.TweenerCore): a tweener that reads its start value from the getter when it
// first plays and writes the linear blend toward the end value through the setter on each frame.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        public T2 startValue, endValue, changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;

        internal Func<T2, T2, float, T2> lerp;
        internal Func<T1, T2> toT2 = v => (T2)(object)v;
        internal Func<T2, T1> toT1 = v => (T1)(object)v;
        internal bool hasStartValue;
        internal Action onStartup;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T2, T2, float, T2> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            if (!hasStartValue && getter != null)
            {
                try { startValue = toT2(getter()); }
                catch (Exception e) { Debug.LogException(e); }
            }
            onStartup?.Invoke();
        }

        internal override void ApplyAt(int loopIndex, float fromLocal, float toLocal, bool withCallbacks)
        {
            if (TargetGone || setter == null) return;
            // Progress here is linear, and the ease set by SetEase is never applied, unlike
            // DOTween, which eases it.
            float t = duration <= 0f ? 1f : toLocal / duration;
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) t = 1f - t;
            try { setter(toT1(lerp(startValue, endValue, t))); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
