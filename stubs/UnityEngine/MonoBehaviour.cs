// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): the message methods (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy, ...) called by the stand-in's player loop, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal List<EngineLoop.InvokeEntry> m_Invokes = new List<EngineLoop.InvokeEntry>();

        public bool useGUILayout { get; set; } = true;
        public bool runInEditMode { get; set; }

        internal void ResetRuntimeState()
        {
            m_Coroutines = new List<Coroutine>();
            m_Invokes = new List<EngineLoop.InvokeEntry>();
        }

        internal override void OnHierarchyActivated()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                CallMessage("Awake", null);
                if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
            }
            if (enabled && !m_EnabledCalled)
            {
                m_EnabledCalled = true;
                CallMessage("OnEnable", null);
                if (!m_Started) EngineLoop.PendingStart(this);
            }
        }

        internal override void OnHierarchyDeactivated()
        {
            if (!m_EnabledCalled) return;
            m_EnabledCalled = false;
            CallMessage("OnDisable", null);
        }

        internal override void DestroyComponent()
        {
            StopAllCoroutines();
            CancelInvoke();
            if (m_Awoken) CallMessage("OnDestroy", null);
            base.DestroyComponent();
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                s_Methods[(type, name)] = m;
                return m;
            }
        }

        internal bool HasMessage(string name) => FindMethod(GetType(), name) != null;

        // Calls a message method by name, as Unity does; an exception is logged and the loop goes on.
        internal bool CallMessage(string name, object arg)
        {
            var m = FindMethod(GetType(), name);
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                var result = m.Invoke(this, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                // In this stub an IEnumerator returned by Awake or OnEnable is run as a coroutine,
                // just as one from Start or from any message declared to return IEnumerator is.
                // Unity runs a Start coroutine this way but logs a script error for an Awake or
                // OnEnable coroutine.
                if (result is IEnumerator routine && (name == "Start" || name == "Awake" || name == "OnEnable" || m.ReturnType == typeof(IEnumerator)))
                    StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, this);
            }
            return true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            EngineLoop.AddCoroutine(co);
            co.Step();
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError($"Coroutine '{methodName}' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(routine);
            if (co != null) co.m_MethodName = methodName;
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in m_Coroutines.ToArray()) if (c.m_Root == routine) c.Stop(); }
        public void StopCoroutine(string methodName) { foreach (var c in m_Coroutines.ToArray()) if (c.m_MethodName == methodName) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in m_Coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() { foreach (var i in m_Invokes) i.Cancelled = true; m_Invokes.Clear(); }
        public void CancelInvoke(string methodName)
        {
            foreach (var i in m_Invokes.Where(i => i.Method == methodName).ToArray()) { i.Cancelled = true; m_Invokes.Remove(i); }
        }
        public bool IsInvoking() => m_Invokes.Count > 0;
        public bool IsInvoking(string methodName) => m_Invokes.Any(i => i.Method == methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
