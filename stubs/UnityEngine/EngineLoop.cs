// Stand-in for the Unity engine's player loop: the frame (Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate,
// end of frame, Destroy), the list of live GameObjects, and the main-thread queue that async continuations post to.
// The start program (stubs/Player) and the tests drive it with Frame/RunFrames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        internal sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At, Repeat;
            public bool Cancelled;
        }

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> s_Destroys = new List<(Object, float)>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly MainThreadContext s_Context = new MainThreadContext();

        public const float DefaultDeltaTime = 1f / 60f;

        /// <summary>Raised after Update and the coroutines, before LateUpdate (tween and reactive stand-ins tick here).</summary>
        public static event Action Updated;
        /// <summary>Raised after LateUpdate.</summary>
        public static event Action LateUpdated;

        internal static void Register(GameObject go) { lock (s_GameObjects) s_GameObjects.Add(go); }
        internal static void Unregister(GameObject go) { lock (s_GameObjects) s_GameObjects.Remove(go); }
        internal static GameObject[] AllGameObjects() { lock (s_GameObjects) return s_GameObjects.Where(g => !g.m_Destroyed).ToArray(); }
        internal static void PendingStart(MonoBehaviour mb) { if (!s_PendingStart.Contains(mb)) s_PendingStart.Add(mb); }
        internal static void AddCoroutine(Coroutine co) => s_Coroutines.Add(co);
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            var e = new InvokeEntry { Owner = mb, Method = method, At = Time.time + time, Repeat = repeat };
            mb.m_Invokes.Add(e);
            s_Invokes.Add(e);
        }
        internal static void ScheduleDestroy(Object obj, float delay) => s_Destroys.Add((obj, Time.time + delay));

        /// <summary>Queues an action to run on the player's thread at the start of the next frame.</summary>
        public static void Post(Action action) => s_Posted.Enqueue(action);

        /// <summary>The SynchronizationContext that Unity installs on its main thread: continuations run in the frames.</summary>
        public static SynchronizationContext Context => s_Context;

        public static void RunFrames(int frames, float deltaTime = DefaultDeltaTime)
        {
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        public static void RunSeconds(float seconds, float deltaTime = DefaultDeltaTime)
        {
            for (float t = 0; t < seconds; t += deltaTime) Frame(deltaTime);
        }

        public static void Frame(float deltaTime = DefaultDeltaTime)
        {
            if (SynchronizationContext.Current != s_Context) SynchronizationContext.SetSynchronizationContext(s_Context);
            Time.Advance(deltaTime);
            SceneManagement.SceneManager.ProcessPending();
            while (s_Posted.TryDequeue(out var action)) Safe(action);
            RunStarts();
            Dispatch("FixedUpdate");
            Dispatch("Update");
            ResumeCoroutines(false);
            RunInvokes();
            Safe(() => Updated?.Invoke());
            Dispatch("LateUpdate");
            Safe(() => LateUpdated?.Invoke());
            ResumeCoroutines(true);
            RunDestroys();
        }

        static void Safe(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                var batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (var mb in batch)
                {
                    if (mb.m_Started || mb.m_Destroyed) continue;
                    if (!mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    mb.CallMessage("Start", null);
                }
            }
        }

        static void Dispatch(string message)
        {
            foreach (var go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed && mb.HasMessage(message))
                        mb.CallMessage(message, null);
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_Owner == null || co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                if (co.Ready(endOfFrame)) co.Step();
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.Cancelled || e.Owner.m_Destroyed) { s_Invokes.Remove(e); continue; }
                if (Time.time < e.At || !e.Owner.isActiveAndEnabled) continue;
                if (e.Repeat > 0f) e.At += e.Repeat;
                else { s_Invokes.Remove(e); e.Owner.m_Invokes.Remove(e); }
                e.Owner.CallMessage(e.Method, null);
            }
        }

        static void RunDestroys()
        {
            foreach (var d in s_Destroys.ToArray())
            {
                if (d.at > Time.time) continue;
                s_Destroys.Remove(d);
                if (!Object.IsNull(d.obj)) d.obj.DestroyNow();
            }
        }

        /// <summary>Destroys every object and sets the clock back: a new run of the player (used between tests), on this
        /// thread, which holds the main thread's SynchronizationContext from here on, as Unity's main thread does.</summary>
        public static void Reset()
        {
            SynchronizationContext.SetSynchronizationContext(s_Context);
            // An object made while the others go (an OnDestroy that asks for a singleton) goes too: kept out of the
            // list it would live on without its Start or Update.
            for (int pass = 0; pass < 10 && AllGameObjects().Length > 0; pass++)
                foreach (var go in AllGameObjects().Where(g => g.transform.parent == null)) go.DestroyNow();
            lock (s_GameObjects) s_GameObjects.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            Time.Reset();
            SceneManagement.SceneManager.Reset();
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => s_Posted.Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
