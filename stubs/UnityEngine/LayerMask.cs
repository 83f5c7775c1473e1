// Stand-in for the Unity engine (UnityEngine.LayerMask, JsonUtility): layer bits, and JSON of an object's serialized
// fields (read and written with LitJson's reader and writer).
using System;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        /// <summary>
        /// Only Unity's built-in layer names are known here, at fixed indices, so a layer named in
        /// the project's settings gives -1 from NameToLayer and is skipped by GetMask, and
        /// LayerToName of any higher layer gives an empty string; Unity reads these names from the
        /// project's settings.
        /// </summary>
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    // As Unity's: the public fields and the [SerializeField] private ones, of the object and of the [Serializable]
    // classes, arrays and lists it holds; properties are not serialized.
    public static partial class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var w = new LitJson.JsonWriter { PrettyPrint = prettyPrint };
            Write(obj, w);
            return w.ToString();
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            // This stub makes a ScriptableObject through CreateInstance and fills it, unlike
            // Unity's FromJson, which rejects types derived from MonoBehaviour or ScriptableObject
            // with an exception and leaves them to FromJsonOverwrite.
            var target = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, target);
            return target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => Fill(objectToOverwrite, LitJson.JsonMapper.ToObject(json));

        static System.Collections.Generic.IEnumerable<System.Reflection.FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) yield return f;
        }

        static void Fill(object target, LitJson.JsonData data)
        {
            if (data == null || !data.IsObject) return;
            foreach (var f in Fields(target.GetType()))
                if (data.ContainsKey(f.Name)) f.SetValue(target, Read(data[f.Name], f.FieldType, f.GetValue(target)));
        }

        static object Read(LitJson.JsonData d, Type type, object existing)
        {
            if (d == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return d.IsString ? (string)d : d.ToString();
            if (type.IsEnum) return Enum.ToObject(type, d.IsString ? Enum.Parse(type, (string)d) : Convert.ToInt64(Scalar(d)));
            if (type.IsPrimitive || type == typeof(decimal)) return Convert.ChangeType(Scalar(d), type, System.Globalization.CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                var et = type.GetElementType();
                var arr = Array.CreateInstance(et, d.IsArray ? d.Count : 0);
                for (int i = 0; i < arr.Length; i++) arr.SetValue(Read(d[i], et, null), i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
            {
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                if (d.IsArray) for (int i = 0; i < d.Count; i++) list.Add(Read(d[i], type.GetGenericArguments()[0], null));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type)) return d.IsObject && s_ObjectReader != null ? s_ObjectReader(d, type) : existing;
            // As Unity's serializer: a class with no parameterless constructor is made without one.
            var obj = existing ?? (type.IsValueType || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
            Fill(obj, d);
            return obj;
        }

        // Set while Resources reads a shipped asset: resolves a field that points at an object (an asset, a blank
        // placeholder, an object of the prefab). Unity's JsonUtility reads no object references.
        [ThreadStatic] internal static Func<LitJson.JsonData, Type, object> s_ObjectReader;

        // A serialized field, else a settable property (a placeholder prefab's values: a Text's text, ...).
        internal static bool SetMember(object target, string name, LitJson.JsonData d)
        {
            var f = Fields(target.GetType()).FirstOrDefault(x => x.Name == name);
            if (f != null) { f.SetValue(target, Read(d, f.FieldType, f.GetValue(target))); return true; }
            var p = target.GetType().GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            if (p == null || !p.CanWrite) return false;
            p.SetValue(target, Read(d, p.PropertyType, p.CanRead ? p.GetValue(target) : null));
            return true;
        }

        // The value of the member that SetMember sets: a serialized field, else a public property.
        internal static object GetMember(object target, string name)
        {
            var f = Fields(target.GetType()).FirstOrDefault(x => x.Name == name);
            return f != null ? f.GetValue(target)
                : target.GetType().GetProperty(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)?.GetValue(target);
        }

        internal static object Scalar(LitJson.JsonData d) =>
            d.IsBoolean ? (object)(bool)d : d.IsInt ? (int)d : d.IsLong ? (long)d : d.IsDouble ? (double)d : d.IsString ? (object)(string)d : 0;

        static void Write(object value, LitJson.JsonWriter w)
        {
            switch (value)
            {
                case null: w.Write(null); return;
                case string s: w.Write(s); return;
                case bool b: w.Write(b); return;
                case Enum e: w.Write(Convert.ToInt64(e)); return;
                case int i: w.Write(i); return;
                case long l: w.Write(l); return;
                case float f: w.Write(f); return;
                case double db: w.Write(db); return;
                // A field referencing an engine object is written as null in this stub, while
                // Unity's ToJson writes such a reference as an object holding its instance ID.
                case Object _: w.Write(null); return;
                case System.Collections.IList list:
                    w.WriteArrayStart();
                    foreach (var item in list) Write(item, w);
                    w.WriteArrayEnd();
                    return;
            }
            if (value.GetType().IsPrimitive) { w.Write(Convert.ToDouble(value)); return; }
            w.WriteObjectStart();
            foreach (var f in Fields(value.GetType()))
            {
                w.WritePropertyName(f.Name);
                Write(f.GetValue(value), w);
            }
            w.WriteObjectEnd();
        }
    }
}
