// Stand-in for the Unity engine's platform and utility types: AndroidJavaClass/Object/Proxy and AndroidJNI (this is not
// an Android machine: calls log nothing and answer the default; a static field or method asked of a Java class throws
// as Unity does off Android), QualitySettings, LightmapSettings, ColorUtility, StackTraceUtility, UnityException,
// DrivenRectTransformTracker, Graphics (no GPU: Blit copies nothing), CombineInstance, WWW.EscapeURL/UnEscapeURL.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Gives the platform and utility types the code compiles against, most of them holding values.
    /// Java calls answer defaults, and quality and lightmap settings are plain stored values.
    /// Colour parsing and formatting, stack text, URL escaping and the sprite atlas list do real
    /// work.
    /// </summary>
    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
    public class MissingReferenceException : Exception { public MissingReferenceException() { } public MissingReferenceException(string message) : base(message) { } }
    public class MissingComponentException : Exception { public MissingComponentException() { } public MissingComponentException(string message) : base(message) { } }
    public class UnassignedReferenceException : Exception { public UnassignedReferenceException() { } public UnassignedReferenceException(string message) : base(message) { } }

    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
        internal string ClassName { get; }
        // Off Android, Unity's AndroidJavaObject cannot reach a JVM: calls answer their type's default.
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => default;
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => default;
        public T Get<T>(string fieldName) => default;
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName) => default;
        public void SetStatic<T>(string fieldName, T val) { }
        public IntPtr GetRawObject() => IntPtr.Zero;
        public IntPtr GetRawClass() => IntPtr.Zero;
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args) => null;
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() => -1;
        public static int DetachCurrentThread() => -1;
        public static IntPtr FindClass(string name) => IntPtr.Zero;
        public static IntPtr ExceptionOccurred() => IntPtr.Zero;
        public static void ExceptionClear() { }
    }

    public static class AndroidJNIHelper
    {
        public static bool debug { get; set; }
    }

    public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }
    public enum ShadowQuality { Disable = 0, HardOnly = 1, All = 2 }
    public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }

    public static class QualitySettings
    {
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_Level = 3;
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index) => s_Level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = index;
        public static void IncreaseLevel(bool applyExpensiveChanges = false) => s_Level = Math.Min(names.Length - 1, s_Level + 1);
        public static void DecreaseLevel(bool applyExpensiveChanges = false) => s_Level = Math.Max(0, s_Level - 1);
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static int masterTextureLimit { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static int maximumLODLevel { get; set; }
        public static float shadowDistance { get; set; } = 150f;
        public static ShadowQuality shadows { get; set; } = ShadowQuality.All;
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
        public static bool softParticles { get; set; }
        public static bool realtimeReflectionProbes { get; set; }
        public static bool billboardsFaceCameraPosition { get; set; }
        public static int asyncUploadTimeSlice { get; set; } = 2;
        public static int asyncUploadBufferSize { get; set; } = 4;
        /// <summary>
        /// Both are always Gamma here; Unity reports the project's colour space.
        /// </summary>
        public static ColorSpace activeColorSpace => ColorSpace.Gamma;
        public static ColorSpace desiredColorSpace => ColorSpace.Gamma;
    }

    public enum LightmapsMode { NonDirectional = 0, CombinedDirectional = 1 }

    public sealed class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D lightmapDir { get; set; }
        public Texture2D shadowMask { get; set; }
        [Obsolete] public Texture2D lightmapLight { get => lightmapColor; set => lightmapColor = value; }
        [Obsolete] public Texture2D lightmapFar { get => lightmapColor; set => lightmapColor = value; }
        [Obsolete] public Texture2D lightmapNear { get => lightmapDir; set => lightmapDir = value; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
        public static LightmapsMode lightmapsMode { get; set; }
    }

    public static class ColorUtility
    {
        // #RGB, #RRGGBB, #RGBA, #RRGGBBAA and the named colours Unity knows.
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            color = Color.black;
            if (string.IsNullOrEmpty(htmlString)) return false;
            var named = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase)
            {
                ["red"] = Color.red, ["cyan"] = Color.cyan, ["blue"] = Color.blue, ["darkblue"] = new Color(0, 0, 0.627451f), ["lightblue"] = new Color(0.6784314f, 0.8470588f, 0.9019608f),
                ["purple"] = new Color(0.5019608f, 0, 0.5019608f), ["yellow"] = Color.yellow, ["lime"] = Color.green, ["fuchsia"] = Color.magenta, ["magenta"] = Color.magenta,
                ["white"] = Color.white, ["silver"] = new Color(0.7529412f, 0.7529412f, 0.7529412f), ["grey"] = Color.grey, ["gray"] = Color.grey, ["black"] = Color.black,
                ["orange"] = new Color(1, 0.6470588f, 0), ["brown"] = new Color(0.6470588f, 0.1647059f, 0.1647059f), ["maroon"] = new Color(0.5019608f, 0, 0),
                ["green"] = new Color(0, 0.5019608f, 0), ["olive"] = new Color(0.5019608f, 0.5019608f, 0), ["navy"] = new Color(0, 0, 0.5019608f), ["teal"] = new Color(0, 0.5019608f, 0.5019608f),
                ["aqua"] = Color.cyan
            };
            if (htmlString[0] != '#') return named.TryGetValue(htmlString, out color);
            var hex = htmlString.Substring(1);
            if (hex.Length == 3 || hex.Length == 4) { var s = ""; foreach (var c in hex) s += new string(c, 2); hex = s; }
            if (hex.Length != 6 && hex.Length != 8) return false;
            if (!uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return false;
            if (hex.Length == 6) v = (v << 8) | 0xFF;
            color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
            return true;
        }
        static byte B(float f) => (byte)Mathf.Clamp(Mathf.RoundToInt(f * 255f), 0, 255);
        public static string ToHtmlStringRGB(Color color) => $"{B(color.r):X2}{B(color.g):X2}{B(color.b):X2}";
        public static string ToHtmlStringRGBA(Color color) => $"{B(color.r):X2}{B(color.g):X2}{B(color.b):X2}{B(color.a):X2}";
    }

    public static class StackTraceUtility
    {
        /// <summary>
        /// Gives the .NET stack trace text, laid out unlike Unity's.
        /// </summary>
        public static string ExtractStackTrace() => new System.Diagnostics.StackTrace(1, true).ToString();
        public static string ExtractStringFromException(object exception) => exception?.ToString() ?? "";
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0, All = -1, AnchoredPositionX = 2, AnchoredPositionY = 4, AnchoredPositionZ = 8, Rotation = 16, ScaleX = 32, ScaleY = 64, ScaleZ = 128,
        AnchorMinX = 256, AnchorMinY = 512, AnchorMaxX = 1024, AnchorMaxY = 2048, SizeDeltaX = 4096, SizeDeltaY = 8192, PivotX = 16384, PivotY = 32768,
        AnchoredPosition = 6, AnchoredPosition3D = 14, Scale = 224, AnchorMin = 768, AnchorMax = 3072, Anchors = 3840, SizeDelta = 12288, Pivot = 49152
    }

    public struct DrivenRectTransformTracker
    {
        public static bool CanRecordModifications() => true;
        /// <summary>
        /// Records nothing; Unity in the editor marks these properties as driven.
        /// </summary>
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
        public void Clear() { }
        public void Clear(bool revertValues) { }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
        public Vector4 lightmapScaleOffset { get; set; }
    }

    public class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
        public static void Blit(Texture source, Material mat) { }
        public static void Blit(Texture source, Material mat, int pass) { }
        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset) { }
        /// <summary>
        /// CopyTexture copies nothing either, and DrawMesh and DrawTexture draw nothing.
        /// </summary>
        public static void CopyTexture(Texture src, Texture dst) { }
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
        public static RenderTexture activeColorBuffer => null;
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
    }

    // WWW: only the URL escaping the parts call (Unity escapes as application/x-www-form-urlencoded, upper-case hex).
    public class WWW : IDisposable
    {
        public static string EscapeURL(string s) => EscapeURL(s, System.Text.Encoding.UTF8);
        public static string EscapeURL(string s, System.Text.Encoding e)
        {
            if (s == null) return null;
            if (s == "") return "";
            var sb = new System.Text.StringBuilder();
            foreach (var b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.!*'()".IndexOf(c) >= 0) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
        /// <summary>
        /// The encoding is ignored, and percent escapes are always decoded as UTF-8.
        /// </summary>
        public static string UnEscapeURL(string s, System.Text.Encoding e) => UnEscapeURL(s);
        public void Dispose() { }
    }
}

namespace UnityEngine.U2D
{
    // SpriteAtlas: a named set of sprites; an atlas built in code holds what was packed into it.
    public class SpriteAtlas : Object
    {
        internal readonly List<Sprite> m_Sprites = new List<Sprite>();
        public string tag { get; set; } = "";
        public bool isVariant => false;
        public int spriteCount => m_Sprites.Count;
        public bool CanBindTo(Sprite sprite) => sprite != null && m_Sprites.Contains(sprite);
        public Sprite GetSprite(string name) { var s = m_Sprites.Find(x => x.name == name); return s != null ? Object.Instantiate(s) : null; }
        public int GetSprites(Sprite[] sprites) { int n = Math.Min(sprites.Length, m_Sprites.Count); for (int i = 0; i < n; i++) sprites[i] = m_Sprites[i]; return m_Sprites.Count; }
        public int GetSprites(Sprite[] sprites, string name) { int n = 0; foreach (var s in m_Sprites) if (s.name == name && n < sprites.Length) sprites[n++] = s; return n; }
    }

    public static class SpriteAtlasManager
    {
        /// <summary>
        /// Neither event is ever raised here, so a late-bound atlas request never reaches
        /// listeners; Unity raises atlasRequested when such an atlas is needed.
        /// </summary>
        public static event Action<string, Action<SpriteAtlas>> atlasRequested;
        public static event Action<SpriteAtlas> atlasRegistered;
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        /// <summary>
        /// Inner and outer UVs are always the full 0..1 rectangle and the padding is zero, where
        /// Unity derives them from the sprite's place in its texture.
        /// </summary>
        public static Vector4 GetInnerUV(Sprite sprite) => new Vector4(0, 0, 1, 1);
        public static Vector4 GetOuterUV(Sprite sprite) => new Vector4(0, 0, 1, 1);
        public static Vector4 GetPadding(Sprite sprite) => Vector4.zero;
        public static Vector2 GetMinSize(Sprite sprite) => new Vector2(sprite.border.x + sprite.border.z, sprite.border.y + sprite.border.w);
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Social platforms (Game Center and the like): none on this machine; the files import the namespace only.
    public interface ILocalUser { bool authenticated { get; } string userName { get; } string id { get; } }
}

namespace UnityEngine.Test
{
    // Some files import this namespace and use nothing from it.
    internal static class Namespace { }
}

namespace UnityEngine.UI.CircularMask
{
    // A file imports this namespace and uses nothing from it.
    internal static class Namespace { }
}
