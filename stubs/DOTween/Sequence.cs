// Stand-in for DOTween (DG.Tweening.Sequence): tweens and callbacks placed on one timeline (Append, Join, Insert,
// Prepend, intervals), played by the sequence's clock; nested tweens start when the timeline reaches them.
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal sealed class Item
        {
            public Tween tween;
            public TweenCallback callback;
            public float at, end;
            public bool fired;
        }

        internal readonly List<Item> items = new List<Item>();
        internal float lastTweenInsertTime;

        internal Sequence() { }

        internal void DoInsert(float atPosition, Tween t)
        {
            TweenManager.RemoveRoot(t);
            atPosition += t.delay;
            lastTweenInsertTime = atPosition;
            t.isSequenced = true;
            t.sequenceParent = this;
            if (t.loops < 0) t.loops = 1;
            t.autoKill = false;
            t.delay = t.elapsedDelay = 0f;
            t.delayComplete = true;
            t.isPlaying = true;
            t.sequencedPosition = atPosition;
            t.sequencedEndPosition = atPosition + t.duration * t.loops;
            items.Add(new Item { tween = t, at = t.sequencedPosition, end = t.sequencedEndPosition });
            if (t.sequencedEndPosition > duration) duration = t.sequencedEndPosition;
        }

        internal void DoInsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { callback = callback, at = atPosition, end = atPosition });
            if (atPosition > duration) duration = atPosition;
        }

        internal void DoPrepend(float shift)
        {
            foreach (var i in items)
            {
                i.at += shift;
                i.end += shift;
                if (i.tween != null) { i.tween.sequencedPosition += shift; i.tween.sequencedEndPosition += shift; }
            }
            duration += shift;
        }

        internal override void Startup()
        {
            var sorted = items.OrderBy(i => i.at).ToList();
            items.Clear();
            items.AddRange(sorted);
        }

        internal override void ResetForLoop()
        {
            for (int n = items.Count - 1; n >= 0; n--)
            {
                var i = items[n];
                i.fired = false;
                if (i.tween != null && i.tween.startupDone) i.tween.Rewind(false, false);
            }
        }

        internal override void ApplyAt(int loopIndex, float fromLocal, float toLocal, bool withCallbacks)
        {
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) { fromLocal = duration - fromLocal; toLocal = duration - toLocal; }
            if (toLocal >= fromLocal)
            {
                foreach (var i in items.ToArray())
                {
                    if (!active) return;
                    if (i.at > toLocal) continue;
                    if (i.tween == null)
                    {
                        if (i.fired) continue;
                        i.fired = true;
                        if (withCallbacks) Fire(i.callback);
                        continue;
                    }
                    var t = i.tween;
                    if (!t.active) continue;
                    if (i.end <= fromLocal && t.playedOnce && t.fullPosition >= t.FullDuration) continue;
                    if (!t.playedOnce) t.BeginPlay();
                    t.Goto(toLocal - i.at, true, withCallbacks);
                }
            }
            else
            {
                for (int n = items.Count - 1; n >= 0; n--)
                {
                    if (!active) return;
                    var i = items[n];
                    if (i.at > fromLocal) continue;
                    if (i.tween == null)
                    {
                        if (!i.fired || i.at < toLocal) continue;
                        i.fired = false;
                        if (withCallbacks) Fire(i.callback);
                        continue;
                    }
                    var t = i.tween;
                    if (!t.active || !t.startupDone) continue;
                    if (i.end <= toLocal && t.fullPosition >= t.FullDuration) continue;
                    bool back = t.isBackwards;
                    t.isBackwards = true;
                    t.Goto(toLocal - i.at, true, withCallbacks);
                    t.isBackwards = back;
                }
            }
        }
    }
}
