// Stand-in for the Unity engine (UnityEngine.Events): UnityAction delegates and UnityEvent, whose Invoke calls its
// persistent listeners (set in a prefab's data: a target object's method, with a fixed argument or the event's own),
// then the listeners added at run time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }
    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Calls = new List<Delegate>();
        internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // A listener of the prefab's data (Unity's persistent call): the target's method, called with the fixed argument
        // where one is set, else with the event's own arguments, or none where the method takes none.
        internal sealed class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object[] arguments;
            public UnityEventCallState state = UnityEventCallState.RuntimeOnly;
        }

        protected void AddCall(Delegate d) { if (d != null) m_Calls.Add(d); }
        protected void RemoveCall(Delegate d) { int i = m_Calls.LastIndexOf(d); if (i >= 0) m_Calls.RemoveAt(i); }
        // A copy: a listener may add or remove listeners while the event runs.
        protected Delegate[] Calls() => m_Calls.ToArray();

        public int GetPersistentEventCount() => m_PersistentCalls.Count;
        public string GetPersistentMethodName(int index) => m_PersistentCalls[index].method.Name;
        public Object GetPersistentTarget(int index) => m_PersistentCalls[index].target;
        public void SetPersistentListenerState(int index, UnityEventCallState state) => m_PersistentCalls[index].state = state;
        // As Unity's: only the listeners added at run time; the persistent ones stay.
        public void RemoveAllListeners() => m_Calls.Clear();
        // What Instantiate gives a clone: Unity copies only persistent (serialized) listeners, each pointing at the
        // clone's copy of its target where the target is in the cloned hierarchy; not the listeners added at run time.
        internal UnityEventBase CopyForInstantiate(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.m_PersistentCalls = m_PersistentCalls.Select(c => new PersistentCall
                { target = remap(c.target), method = c.method, arguments = c.arguments, state = c.state }).ToList();
            return copy;
        }

        // A persistent listener: the target's public or private method by name, taking the one argument given, else the
        // event's own arguments, else none (Unity's modes: a fixed argument, event-defined, void). False: no such method.
        internal bool AddPersistentListener(Object target, string methodName, bool withArgument, object argument)
        {
            var eventArgs = EventArgumentTypes();
            var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == methodName && m.ReturnType == typeof(void)).ToList();
            MethodInfo method;
            object[] arguments = null;
            if (withArgument)
            {
                method = methods.FirstOrDefault(m => m.GetParameters().Length == 1);
                if (method == null) return false;
                var type = method.GetParameters()[0].ParameterType;
                arguments = new[] { argument == null || type.IsInstanceOfType(argument) ? argument
                    : Convert.ChangeType(argument, type, System.Globalization.CultureInfo.InvariantCulture) };
            }
            else
            {
                method = methods.FirstOrDefault(m => m.GetParameters().Select(p => p.ParameterType).SequenceEqual(eventArgs))
                    ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                if (method == null) return false;
            }
            m_PersistentCalls.Add(new PersistentCall { target = target, method = method, arguments = arguments });
            return true;
        }

        Type[] EventArgumentTypes()
        {
            for (var t = GetType(); t != null; t = t.BaseType)
                if (t.IsGenericType && t.Namespace == typeof(UnityEventBase).Namespace) return t.GetGenericArguments();
            return Type.EmptyTypes;
        }

        // Unity calls the persistent listeners before the run-time ones; one whose target is destroyed is left out.
        protected void InvokePersistent(params object[] args)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.state == UnityEventCallState.Off || Object.IsNull(call.target)) continue;
                try
                {
                    call.method.Invoke(call.target, call.arguments ?? (call.method.GetParameters().Length == 0 ? null : args));
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
        public override string ToString() => base.ToString() + " " + GetType().FullName;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(arg0, arg1); foreach (UnityAction<T0, T1> a in Calls()) a(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokePersistent(arg0, arg1, arg2); foreach (UnityAction<T0, T1, T2> a in Calls()) a(arg0, arg1, arg2); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) => AddCall(call);
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => RemoveCall(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { InvokePersistent(arg0, arg1, arg2, arg3); foreach (UnityAction<T0, T1, T2, T3> a in Calls()) a(arg0, arg1, arg2, arg3); }
    }
}
