// Stand-in for DOTween (DG.Tweening.Tween, Tweener): a tween's clock, loops, delay and callbacks. The player's frames
// (EngineLoop.Updated, see TweenManager) advance it by Time.deltaTime to its end value; eases are not applied (linear).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;
        public bool isBackwards;
        public object id;
        public string stringId;
        public int intId = -999;
        public object target;
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;

        internal TweenCallback onStart;
        internal float duration, delay, elapsedDelay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool isIndependentUpdate;
        internal UpdateType updateType = UpdateType.Normal;
        internal bool active = true, isPlaying = true, isComplete;
        internal bool delayComplete = true, startupDone, playedOnce;
        internal int completedLoops;
        internal float position; // inside the current loop
        internal bool isSequenced;
        internal Sequence sequenceParent;
        internal float sequencedPosition, sequencedEndPosition;

        public float fullPosition
        {
            get => completedLoops * duration + position;
            set => Goto(value, false, true);
        }

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        // Reads the start values (tweeners) or sorts the items (sequences) when the tween first plays.
        internal abstract void Startup();
        // Puts the target where it stands at the given time of loop number loopIndex (localPos in 0..duration).
        internal abstract void ApplyAt(int loopIndex, float fromLocal, float toLocal, bool withCallbacks);
        internal virtual void ResetForLoop() { }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        // One frame of a tween that is not inside a sequence.
        internal void Tick(float dt)
        {
            if (!active || !isPlaying) return;
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                delayComplete = true;
            }
            if (!playedOnce) BeginPlay();
            if (!active) return;
            Goto(fullPosition + (isBackwards ? -dt : dt), true, true);
        }

        internal void BeginPlay()
        {
            if (!startupDone) { startupDone = true; Startup(); }
            playedOnce = true;
            Fire(onStart);
            Fire(onPlay);
        }

        // Moves the tween to a time measured over all its loops, firing the callbacks passed on the way.
        internal void Goto(float toFull, bool fromUpdate, bool withCallbacks)
        {
            if (!active) return;
            if (!startupDone) { startupDone = true; Startup(); }
            float full = FullDuration;
            if (toFull < 0f) toFull = 0f;
            if (toFull > full) toFull = full;
            int prevLoop = completedLoops;
            float prevPos = position;
            int loop;
            float local;
            if (duration <= 0f)
            {
                loop = loops < 0 ? 0 : Math.Max(0, loops - 1);
                local = 0f;
                if (loops < 0) toFull = 0f;
            }
            else
            {
                loop = (int)(toFull / duration);
                local = toFull - loop * duration;
                if (loops >= 0 && loop >= loops) { loop = loops - 1; local = duration; }
            }
            bool wasComplete = isComplete;
            // Loops passed on the way forward: finish each one and restart from its beginning.
            while (prevLoop < loop)
            {
                ApplyAt(prevLoop, prevPos, duration, withCallbacks);
                if (!active) return;
                prevLoop++;
                prevPos = 0f;
                if (loopType == LoopType.Restart) ResetForLoop();
                if (fromUpdate) Fire(onStepComplete);
            }
            while (prevLoop > loop)
            {
                ApplyAt(prevLoop, prevPos, 0f, withCallbacks);
                if (!active) return;
                prevLoop--;
                prevPos = duration;
            }
            completedLoops = loop;
            position = local;
            ApplyAt(loop, prevPos, local, withCallbacks);
            if (!active) return;
            if (fromUpdate) Fire(onUpdate);
            if (!active) return;
            bool atEnd = toFull >= full && !isBackwards;
            bool atStart = toFull <= 0f && isBackwards;
            if (atEnd && !wasComplete)
            {
                isComplete = true;
                if (!isSequenced) isPlaying = false;
                if (fromUpdate && duration > 0f) Fire(onStepComplete);
                Fire(onComplete);
                if (active && autoKill && !isSequenced && isComplete) TweenManager.Kill(this);
            }
            else if (atStart && fromUpdate && !isSequenced)
            {
                isPlaying = false;
                Fire(onRewind);
            }
            else if (!atEnd) isComplete = false;
        }

        internal void Rewind(bool includeDelay, bool fireRewind)
        {
            if (!active) return;
            if (startupDone && (fullPosition > 0f || isComplete))
            {
                Goto(0f, false, false);
                ResetForLoop();
            }
            completedLoops = 0;
            position = 0f;
            isComplete = false;
            isPlaying = false;
            if (includeDelay) { elapsedDelay = 0f; delayComplete = delay <= 0f; }
            if (fireRewind) Fire(onRewind);
        }
    }

    public abstract class Tweener : Tween
    {
    }
}
