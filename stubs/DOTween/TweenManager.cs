// Stand-in for DOTween's tween manager (DG.Tweening.Core.TweenManager): the list of playing tweens, advanced once a
// frame on the player loop's EngineLoop.Updated. Tweens whose target object was destroyed are killed (DOTween's safe
// mode); a new run of the player (EngineLoop.Reset sets the frame count back) drops the tweens of the old run.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> s_Roots = new List<Tween>();
        static int s_LastFrame;
        static bool s_Hooked;

        internal static void AddRoot(Tween t)
        {
            CheckNewRun();
            Hook();
            s_Roots.Add(t);
        }

        internal static void RemoveRoot(Tween t) => s_Roots.Remove(t);

        internal static IEnumerable<Tween> Roots => s_Roots;

        static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            EngineLoop.Updated += Update;
        }

        static void CheckNewRun()
        {
            if (Time.frameCount < s_LastFrame)
            {
                foreach (var t in s_Roots) t.active = false;
                s_Roots.Clear();
            }
            s_LastFrame = Time.frameCount;
        }

        static void Update()
        {
            CheckNewRun();
            foreach (var t in s_Roots.ToArray())
            {
                if (!t.active) { s_Roots.Remove(t); continue; }
                if (t.TargetGone) { Kill(t); continue; }
                if (!t.isPlaying) continue;
                float dt = t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                t.Tick(dt * t.timeScale * DOTween.timeScale);
            }
        }

        internal static void Kill(Tween t)
        {
            if (!t.active) return;
            t.active = false;
            t.isPlaying = false;
            s_Roots.Remove(t);
            Tween.Fire(t.onKill);
            if (t is Sequence s)
                foreach (var i in s.items)
                    if (i.tween != null) Kill(i.tween);
        }

        internal static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null) return false;
            if (ReferenceEquals(t.target, targetOrId) || Equals(t.id, targetOrId)) return true;
            if (targetOrId is string s && t.stringId == s) return true;
            return targetOrId is int n && t.intId == n;
        }

        internal static List<Tween> Filter(object targetOrId) =>
            s_Roots.Where(t => t.active && (targetOrId == null || Matches(t, targetOrId))).ToList();
    }
}
