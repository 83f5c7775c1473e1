// Stand-in for the Unity engine (UnityEngine.Object): identity, Unity's `== null` for destroyed objects,
// Instantiate (a clone of the hierarchy with references inside it remapped and its serialized [Serializable] classes
// copied), Destroy and the Find calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextId = 1;
        readonly int m_InstanceID = s_NextId++;
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DontDestroyOnLoad;

        public virtual string name { get => m_Name; set => m_Name = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && IsNull(this));
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);

        // Destroy: at the end of the current frame, as Unity does.
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so any object is marked destroyed at
        /// once; Unity refuses to destroy an asset unless the flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            obj.DestroyNow();
        }
        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) { go.transform.root.gameObject.m_DontDestroyOnLoad = true; SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject); }
            else target.m_DontDestroyOnLoad = true;
        }

        internal virtual void DestroyNow() { m_Destroyed = true; }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
        public static Object Instantiate(Object original) => Instantiate(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var o = Instantiate(original, null, false);
            var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var o = Instantiate(original, parent, false);
            var t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneHierarchy(go, parent, instantiateInWorldSpace);
            if (original is Component c)
            {
                var cloneRoot = CloneHierarchy(c.gameObject, parent, instantiateInWorldSpace);
                int index = c.gameObject.m_Components.IndexOf(c);
                return cloneRoot.m_Components[index];
            }
            // Any other object is copied member by member here, so its arrays, lists and nested
            // class instances stay shared with the original; Unity copies such an object through
            // its serialization, giving the clone its own serialized data.
            var copy = (Object)original.MemberwiseCloneObject();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal object MemberwiseCloneObject()
        {
            var copy = (Object)MemberwiseClone();
            typeof(Object).GetField("m_InstanceID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, s_NextId++);
            return copy;
        }

        static GameObject CloneHierarchy(GameObject original, Transform parent, bool worldStays)
        {
            var map = new Dictionary<Object, Object>();
            var clone = CloneObjects(original, map);
            foreach (var pair in map) RemapFields(pair.Value, map);
            clone.name = original.name + "(Clone)";
            clone.transform.SetParent(parent, worldStays);
            clone.m_DontDestroyOnLoad = false;
            if (clone.activeInHierarchy) clone.ActivateTree();
            return clone;
        }

        static GameObject CloneObjects(GameObject original, Dictionary<Object, Object> map)
        {
            var go = (GameObject)original.MemberwiseCloneObject();
            go.m_Components = new List<Component>();
            go.m_IsPrefabAsset = false;
            go.m_SceneHandle = SceneManagement.SceneManager.ActiveSceneHandle;
            map[original] = go;
            foreach (var c in original.m_Components)
            {
                // The fields of a component that are not serialized keep the original's values in
                // this memberwise copy, and RemapFields still remaps the references they hold into
                // the cloned hierarchy; in Unity a clone's non-serialized fields are not copied
                // from the original.
                var cc = (Component)c.MemberwiseCloneObject();
                cc.m_GameObject = go;
                cc.m_Awoken = false; cc.m_Started = false; cc.m_EnabledCalled = false;
                if (cc is MonoBehaviour mb) mb.ResetRuntimeState();
                OwnCollections(cc);
                go.m_Components.Add(cc);
                map[c] = cc;
            }
            var t = (Transform)map[original.transform];
            t.m_Children = new List<Transform>();
            t.m_Parent = null;
            foreach (var child in original.transform.m_Children)
            {
                var childClone = CloneObjects(child.gameObject, map);
                childClone.transform.m_Parent = t;
                t.m_Children.Add(childClone.transform);
            }
            EngineLoop.Register(go);
            return go;
        }

        // The engine's own collections in a component (an Animator's parameters and states, a renderer's blend weights,
        // ...) are its runtime state: a clone gets its own, as Unity builds a clone's afresh, not the original's.
        static void OwnCollections(Component clone)
        {
            for (var type = clone.GetType(); type != null; type = type.BaseType)
                if (type.Assembly == typeof(Object).Assembly)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.IsInitOnly && f.GetValue(clone) is ICollection c && !(c is Array))
                            f.SetValue(clone, Activator.CreateInstance(c.GetType(), c));
        }

        static void RemapFields(Object target, Dictionary<Object, Object> map)
        {
            if (target is GameObject) return;
            RemapMembers(target, map, 0);
        }

        static void RemapMembers(object target, Dictionary<Object, Object> map, int depth)
        {
            for (var type = target.GetType(); type != null && type != typeof(Component) && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && f.DeclaringType.Namespace == "UnityEngine") continue;
                    var v = f.GetValue(target);
                    // A readonly field outside UnityEngine still counts as serialized here when it
                    // is public or marked SerializeField, so it is remapped and copied by value;
                    // Unity does not serialize readonly fields.
                    bool serialized = !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
                    var n = Remap(v, map, serialized ? depth : -1);
                    if (!ReferenceEquals(n, v)) f.SetValue(target, n);
                }
            }
        }

        // A serialized [Serializable] class is held by value, as Unity's serialization copies it: each clone gets its own
        // copy (to Unity's depth of 10), with the references inside it remapped. depth -1: a field that is not serialized.
        static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is Object o) return map.TryGetValue(o, out var n) ? n : v;
            if (v is Events.UnityEventBase ev) return ev.CopyForInstantiate(t => Object.IsNull(t) || !map.TryGetValue(t, out var n) ? t : n);
            if (v is Array arr && (typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()) || depth >= 0 && HeldByValue(arr.GetType().GetElementType())))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in list) copy.Add(e is Object || depth >= 0 ? Remap(e, map, depth) : e);
                return copy;
            }
            if (v != null && depth >= 0 && depth < 10 && HeldByValue(v.GetType()))
            {
                var copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                RemapMembers(copy, map, depth + 1);
                return copy;
            }
            return v;
        }

        static bool HeldByValue(Type t) =>
            t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string) &&
            !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => FindObjectsOfType(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            foreach (var go in EngineLoop.AllGameObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.m_Components)
                    if (type.IsInstanceOfType(c) && (includeInactive || !(c is Behaviour b) || b.enabled)) result.Add(c);
            }
            return result.ToArray();
        }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
}
