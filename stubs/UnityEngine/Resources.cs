// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset, ScriptableObject): there are no built assets, so a
// load answers null as Unity does for a missing one. Only what is shipped as a file under one of Resources.Roots
// (default: a Resources folder beside the program) is found: a text asset (any file), a ScriptableObject asset
// whose serialized fields are kept as JSON (`<path>.json`), or a blank placeholder prefab (`<path>.prefab.json`): its
// root object's components, each a type name or {"type": ..., "fields": {...}}, and its "children", each with a
// "name", "active" (default true), components and children of its own. A field that points at an object is written
// {"ref": "Child/Path"} (in the prefab; "" is the root), {"asset": "path"} (under Resources) or {"blank": "name"} (a
// blank placeholder: no art is shipped). A control's persistent listeners, as Unity's prefab data holds them, are its
// event field written {"listeners": [{"target", "component", "method", "argument"}]} (WirePersistentListeners).
// A prefab is an asset, not in any scene, until it is instantiated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        public static List<string> Roots { get; } = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            bool text = systemTypeInstance.IsAssignableFrom(typeof(TextAsset));
            bool asset = typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract;
            bool component = typeof(Component).IsAssignableFrom(systemTypeInstance);
            bool prefab = component || systemTypeInstance.IsAssignableFrom(typeof(GameObject));
            if (!text && !asset && !prefab) return null;
            foreach (var root in Roots)
            {
                var dir = Path.GetDirectoryName(Path.Combine(root, path));
                if (!Directory.Exists(dir)) continue;
                var files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
                var prefabFile = files.FirstOrDefault(f => f.EndsWith(".prefab.json", StringComparison.Ordinal));
                if (prefab && prefabFile != null)
                {
                    var go = LoadPrefab(prefabFile, Path.GetFileName(path));
                    return component ? go.GetComponent(systemTypeInstance) : go; // a prefab loaded as its root's component
                }
                var file = files.FirstOrDefault(f => f != prefabFile);
                if (file == null || !text && !asset) continue;
                if (text) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                var saved = JsonUtility.s_ObjectReader;
                JsonUtility.s_ObjectReader = AssetReference;
                try
                {
                    var so = (ScriptableObject)JsonUtility.FromJson(File.ReadAllText(file), systemTypeInstance);
                    so.name = Path.GetFileName(path);
                    return so;
                }
                finally { JsonUtility.s_ObjectReader = saved; }
            }
            return null;
        }
        static GameObject LoadPrefab(string file, string name)
        {
            var data = LitJson.JsonMapper.ToObject(File.ReadAllText(file));
            var go = new GameObject(name, true);
            var fields = new List<(Component, LitJson.JsonData)>();
            Build(go, data, fields);
            var saved = JsonUtility.s_ObjectReader;
            JsonUtility.s_ObjectReader = (d, type) => PrefabReference(go, d, type);
            try
            {
                foreach (var (component, values) in fields)
                    foreach (var key in values.Keys)
                        if (!JsonUtility.SetMember(component, key, values[key]))
                            Debug.LogError($"prefab {name}: {component.GetType().Name} has no field {key}");
            }
            finally { JsonUtility.s_ObjectReader = saved; }
            WirePersistentListeners(go, fields);
            return go;
        }

        // A control's persistent listeners, as Unity's prefab data holds them: an event field or property of a component
        // written {"listeners": [{"target": "Child/Path", "component": "Type", "method": "Name", "argument": value}]}; the
        // target is the object at the path ("" is the root) or its component of that type, and "argument" is set only
        // where the method is called with a fixed one (else it gets the event's own arguments, or none).
        static void WirePersistentListeners(GameObject root, List<(Component, LitJson.JsonData)> fields)
        {
            foreach (var (component, values) in fields)
                foreach (var key in values.Keys)
                {
                    var data = values[key];
                    if (!data.IsObject || !data.ContainsKey("listeners")) continue;
                    var member = JsonUtility.GetMember(component, key);
                    foreach (LitJson.JsonData listener in data["listeners"])
                    {
                        var path = (string)listener["target"];
                        var method = (string)listener["method"];
                        var t = path.Length == 0 ? root.transform : root.transform.Find(path);
                        Object target = t == null ? null : listener.ContainsKey("component")
                            ? t.gameObject.GetComponent(FindType((string)listener["component"])) : t.gameObject;
                        var argument = listener.ContainsKey("argument") ? listener["argument"] : null;
                        if (!(member is Events.UnityEventBase ev) || target == null ||
                            !ev.AddPersistentListener(target, method, argument != null, argument == null ? null : JsonUtility.Scalar(argument)))
                            Debug.LogError($"prefab {root.name}: {component.GetType().Name}.{key} has no listener {path} {method}");
                    }
                }
        }

        // An object of the prefab: {"name", "active", "components": ["Type" | {"type", "fields"}], "children": [...]}
        static void Build(GameObject go, LitJson.JsonData data, List<(Component, LitJson.JsonData)> fields)
        {
            if (data.ContainsKey("active") && !(bool)data["active"]) go.m_ActiveSelf = false;
            if (data.ContainsKey("components"))
                foreach (LitJson.JsonData entry in data["components"])
                {
                    string typeName = entry.IsString ? (string)entry : (string)entry["type"];
                    var type = FindType(typeName);
                    if (type == null) { Debug.LogError($"prefab {go.name}: no component {typeName}"); continue; }
                    var component = go.GetComponent(type) ?? go.AddComponent(type);
                    if (entry.IsObject && entry.ContainsKey("fields")) fields.Add((component, entry["fields"]));
                }
            if (data.ContainsKey("children"))
                foreach (LitJson.JsonData childData in data["children"])
                {
                    var child = new GameObject((string)childData["name"], true);
                    child.transform.SetParent(go.transform, false);
                    Build(child, childData, fields);
                }
        }

        static Type FindType(string name) =>
            AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);

        // A field that points at an object: {"ref": "Child/Path"} in the prefab ("" is its root), {"asset": "path"}
        // under Resources, or {"blank": "name"}, a blank placeholder of the field's type (no art is shipped).
        static object PrefabReference(GameObject root, LitJson.JsonData d, Type type)
        {
            if (d.ContainsKey("ref"))
            {
                var path = (string)d["ref"];
                var t = path.Length == 0 ? root.transform : root.transform.Find(path);
                if (t == null) { Debug.LogError($"prefab {root.name}: no object {path}"); return null; }
                if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
                return t.gameObject.GetComponent(type);
            }
            return AssetReference(d, type);
        }

        static object AssetReference(LitJson.JsonData d, Type type)
        {
            if (d.ContainsKey("asset")) return Load((string)d["asset"], type);
            if (d.ContainsKey("blank"))
            {
                var blank = (Object)Activator.CreateInstance(type, true);
                blank.name = (string)d["blank"];
                return blank;
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            r.Complete();
            return r;
        }
        public static Object[] LoadAll(string path) => new Object[0];
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static Object[] LoadAll(string path, Type systemTypeInstance) => new Object[0];
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static T GetBuiltinResource<T>(string path) where T : Object => null;
        public static Object[] FindObjectsOfTypeAll(Type type) => Object.FindObjectsOfType(type, true);
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true);
    }

    public partial class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public partial class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            MonoBehaviour.FindMethod(type, "Awake")?.Invoke(so, null);
            MonoBehaviour.FindMethod(type, "OnEnable")?.Invoke(so, null);
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(string className) =>
            CreateInstance(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).First(t => t != null));
    }
}
