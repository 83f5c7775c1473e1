// Stand-in for DOTween (DG.Tweening.DOTween): Init, Sequence, To (generic tweens over a getter and setter), and the
// Kill/Play/Pause/Complete operations over tweens found by target or id.
using System;
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public interface IDOTweenInit { }

    public class DOTween
    {
        public static float timeScale = 1f;
        public static bool defaultAutoKill = true;
        public static bool defaultAutoPlay = true;
        public static Ease defaultEaseType = Ease.OutQuad;
        public static LoopType defaultLoopType = LoopType.Restart;

        sealed class Init_ : IDOTweenInit { }

        /// <summary>
        /// Both arguments are ignored in this stub and nothing is set up, unlike DOTween, which
        /// applies them to its recycling and safe-mode settings.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null)
            => new Init_();

        public static Sequence Sequence()
        {
            var s = new Sequence();
            Setup(s);
            return s;
        }

        static void Setup(Tween t)
        {
            t.autoKill = defaultAutoKill;
            t.isPlaying = defaultAutoPlay;
            t.easeType = defaultEaseType;
            t.loopType = defaultLoopType;
            TweenManager.AddRoot(t);
        }

        internal static TweenerCore<T1, T2, TOptions> Make<T1, T2, TOptions>(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue,
            float duration, Func<T2, T2, float, T2> lerp) where TOptions : struct, IPlugOptions
        {
            var t = new TweenerCore<T1, T2, TOptions>(getter, setter, endValue, duration, lerp);
            Setup(t);
            return t;
        }

        static float LerpF(float a, float b, float t) => a + (b - a) * t;

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Make<float, float, FloatOptions>(getter, setter, endValue, duration, LerpF);

        public static TweenerCore<double, double, NoOptions> To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
            => Make<double, double, NoOptions>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Make<int, int, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));

        public static TweenerCore<long, long, NoOptions> To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
            => Make<long, long, NoOptions>(getter, setter, endValue, duration, (a, b, t) => (long)Math.Round(a + (b - a) * (double)t));

        public static TweenerCore<Vector2, Vector2, VectorOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => Make<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, Vector2.LerpUnclamped);

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Make<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3.LerpUnclamped);

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Make<Color, Color, ColorOptions>(getter, setter, endValue, duration, Color.LerpUnclamped);

        /// <summary>Tweens a virtual value from startValue to endValue, handing each step to the setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            var t = Make<float, float, FloatOptions>(() => startValue, setter, endValue, duration, LerpF);
            t.startValue = startValue;
            t.hasStartValue = true;
            return t;
        }

        /// <summary>Tweens only the alpha of a colour.</summary>
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            TweenerCore<Color, Color, ColorOptions> t = null;
            t = Make<Color, Color, ColorOptions>(getter, setter, default(Color), duration, Color.LerpUnclamped);
            t.plugOptions.alphaOnly = true;
            t.onStartup = () => { var c = getter(); c.a = endValue; t.endValue = c; };
            return t;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            var found = TweenManager.Filter(targetOrId);
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        public static int KillAll(bool complete = false) => Kill(null, complete);

        public static int Play(object targetOrId) => Count(targetOrId, t => { bool was = t.isPlaying; t.Play(); return !was; });
        public static int Pause(object targetOrId) => Count(targetOrId, t => { bool was = t.isPlaying; t.Pause(); return was; });
        public static int Complete(object targetOrId, bool withCallbacks = false) => Count(targetOrId, t => { t.Complete(withCallbacks); return true; });
        public static int Restart(object targetOrId, bool includeDelay = true) => Count(targetOrId, t => { t.Restart(includeDelay); return true; });
        public static int Rewind(object targetOrId, bool includeDelay = true) => Count(targetOrId, t => { t.Rewind(includeDelay); return true; });

        static int Count(object targetOrId, Func<Tween, bool> op) => TweenManager.Filter(targetOrId).Count(op);
    }
}
