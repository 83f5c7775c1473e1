// Stand-in for DOTween (DG.Tweening.TweenExtensions): control of a created tween (Play, Pause, Restart, Rewind,
// Complete, Kill, PlayBackwards/Forward), its state (IsActive, IsPlaying, IsComplete, Duration, Elapsed) and
// WaitForCompletion, a YieldInstruction that ends when the tween completes or is killed.
using System.Collections;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.isSequenced) return t;
            if (!t.isPlaying && (!t.isComplete || t.isBackwards))
            {
                t.isPlaying = true;
                if (t.playedOnce) Tween.Fire(t.onPlay);
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.isSequenced) return t;
            if (t.isPlaying)
            {
                t.isPlaying = false;
                Tween.Fire(t.onPause);
            }
            return t;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.isBackwards = true;
            if (t.fullPosition > 0f) { t.isComplete = false; t.Play(); }
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.isBackwards = false;
            t.Play();
        }

        public static void TogglePause(this Tween t)
        {
            if (t == null || !t.active) return;
            if (t.isPlaying) t.Pause(); else t.Play();
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.isBackwards = false;
            t.Rewind(includeDelay, false);
            t.isPlaying = true;
            if (t.playedOnce) Tween.Fire(t.onPlay);
        }

        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t == null || !t.active || t.isSequenced) return;
            t.isBackwards = false;
            t.Rewind(includeDelay, t.startupDone);
        }

        public static void Complete(this Tween t) => Complete(t, false);

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null || !t.active || t.isSequenced || t.loops < 0) return;
            if (!t.playedOnce) t.BeginPlay();
            bool back = t.isBackwards;
            t.isBackwards = false;
            t.Goto(t.FullDuration, false, withCallbacks);
            t.isBackwards = back;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced) return;
            if (complete)
            {
                t.Complete();
                if (!t.active) return;
            }
            TweenManager.Kill(t);
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null || !t.active || t.isSequenced) return;
            if (!t.playedOnce) t.BeginPlay();
            t.Goto(to, false, false);
            t.isPlaying = andPlay && t.active && !t.isComplete;
        }

        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.isComplete;
        public static bool IsBackwards(this Tween t) => t != null && t.isBackwards;
        public static float Duration(this Tween t, bool includeLoops = true) =>
            t == null ? 0f : includeLoops ? t.FullDuration : t.duration;
        public static float Elapsed(this Tween t, bool includeLoops = true) =>
            t == null ? 0f : includeLoops ? t.fullPosition : t.position;
        public static int CompletedLoops(this Tween t) => t == null ? 0 : t.completedLoops;
        public static float Delay(this Tween t) => t == null ? 0f : t.delay;

        /// <summary>
        /// A null or killed tween still gets a coroutine here, one that ends at once; DOTween
        /// instead returns null for such a tween.
        /// </summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return Core.DOTweenComponent.Instance.StartCoroutine(WaitFor(t));
        }

        static IEnumerator WaitFor(Tween t)
        {
            while (t != null && t.active && !t.isComplete) yield return null;
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden object that runs DOTween's coroutines (WaitForCompletion), as the library's own does.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent s_Instance;

        internal static DOTweenComponent Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("[DOTween]");
                    DontDestroyOnLoad(go);
                    s_Instance = go.AddComponent<DOTweenComponent>();
                }
                return s_Instance;
            }
        }
    }
}
