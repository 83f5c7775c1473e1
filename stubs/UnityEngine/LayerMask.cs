// Stand-in for the Unity engine (UnityEngine.LayerMask, JsonUtility): layer bits, and JSON of an object's public fields
// through LitJson.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct LayerMask
    {
        int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public static partial class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var w = new LitJson.JsonWriter { PrettyPrint = prettyPrint };
            LitJson.JsonMapper.ToJson(obj, w);
            return w.ToString();
        }
        public static T FromJson<T>(string json) => LitJson.JsonMapper.ToObject<T>(json);
        public static object FromJson(string json, Type type) => LitJson.JsonMapper.ToObject(json, type);
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            var fresh = LitJson.JsonMapper.ToObject(json, objectToOverwrite.GetType());
            var data = LitJson.JsonMapper.ToObject(json);
            foreach (var f in objectToOverwrite.GetType().GetFields())
                if (data.IsObject && data.ContainsKey(f.Name)) f.SetValue(objectToOverwrite, f.GetValue(fresh));
        }
    }
}
