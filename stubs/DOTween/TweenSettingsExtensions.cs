// Stand-in for DOTween (DG.Tweening.TweenSettingsExtensions): the chained settings (SetId, SetEase, SetDelay, SetLoops,
// SetUpdate, SetAutoKill, SetTarget, On... callbacks) and the Sequence builders (Append, Join, Insert, Prepend, ...).
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t) where T : Tween => SetAutoKill(t, true);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t == null || !t.active) return t;
            if (!t.isSequenced) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.id = objectId;
            return t;
        }
        public static T SetId<T>(this T t, string stringId) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.stringId = stringId;
            return t;
        }
        public static T SetId<T>(this T t, int intId) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.intId = intId;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.target = target;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, t == null ? LoopType.Restart : t.loopType);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.isSequenced) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.easeType = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null || !t.active || t.isSequenced) return t;
            t.delay = delay;
            t.delayComplete = delay <= 0f;
            return t;
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => SetUpdate(t, UpdateType.Normal, isIndependentUpdate);
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t == null || !t.active) return t;
            // The update type is only stored: this stub's manager advances every tween once a
            // frame on the same loop, whatever the type, whereas DOTween runs Late and Fixed
            // tweens in LateUpdate and FixedUpdate.
            t.updateType = updateType;
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onPlay = action; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onPause = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onRewind = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null && t.active) t.onKill = action; return t; }

        // Sequences

        static bool CanAdd(Sequence s, Tween t) => s != null && s.active && t != null && t.active && !t.isSequenced && t != s;

        /// <summary>
        /// This stub refuses a tween only when either side is null or killed, the tween is already
        /// in a sequence, or it is the sequence itself; DOTween also refuses once the Sequence has
        /// started, because it is then locked.
        /// </summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (CanAdd(s, t)) s.DoInsert(s.duration, t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (!CanAdd(s, t)) return s;
            s.DoPrepend(t.delay + t.duration * (t.loops < 0 ? 1 : t.loops));
            s.DoInsert(0f, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (CanAdd(s, t)) s.DoInsert(s.lastTweenInsertTime, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (CanAdd(s, t)) s.DoInsert(atPosition, t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            if (s != null && s.active) s.duration += interval;
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            if (s != null && s.active) s.DoPrepend(interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && callback != null) s.DoInsertCallback(s.duration, callback);
            return s;
        }

        public static Sequence PrependCallback(this Sequence s, TweenCallback callback)
        {
            if (s != null && s.active && callback != null) s.DoInsertCallback(0f, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            if (s != null && s.active && callback != null) s.DoInsertCallback(atPosition, callback);
            return s;
        }
    }
}
