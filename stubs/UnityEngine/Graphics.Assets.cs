// Stand-in for the Unity engine's graphics assets (Texture, Texture2D, RenderTexture, Sprite, Material, Shader, Mesh,
// Font): they hold their settings and pixels in memory; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Texture, Sprite, Material, Shader, Mesh and Font objects here only store what is set on them
    /// in managed memory. Nothing reaches a GPU and image files are not decoded, so most queries
    /// answer from those stored fields or from fixed values.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47, ASTC_4x4 = 48 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum SpriteMeshType { FullRect = 0, Tight = 1 }
    public enum SpritePackingMode { Tight = 0, Rectangle = 1 }
    public enum RenderTextureReadWrite { Default = 0, Linear = 1, sRGB = 2 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
        public Vector2 texelSize => new Vector2(width == 0 ? 0 : 1f / width, height == 0 ? 0 : 1f / height);
        /// <summary>
        /// Always IntPtr.Zero here, where Unity returns the texture's native graphics resource
        /// pointer.
        /// </summary>
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
    }

    public sealed class Texture2D : Texture
    {
        Color32[] m_Pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Resize(width, height); format = textureFormat; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        /// <summary>
        /// Each read builds a new 4x4 texture, while Unity hands back one shared built-in texture,
        /// so two reads are never the same object.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.white)); return t; } }
        public static Texture2D blackTexture { get { var t = new Texture2D(4, 4); t.SetPixels(Fill(16, Color.black)); return t; } }
        static Color[] Fill(int n, Color c) { var a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }

        public bool Resize(int w, int h) { width = w; height = h; m_Pixels = new Color32[Math.Max(0, w * h)]; return true; }
        public bool Resize(int w, int h, TextureFormat f, bool hasMipMap) { format = f; return Resize(w, h); }
        public void Reinitialize(int w, int h) => Resize(w, h);
        /// <summary>
        /// Off-texture coordinates give Color.clear here, where Unity clamps or repeats them
        /// according to wrapMode.
        /// </summary>
        public Color GetPixel(int x, int y) => InRange(x, y) ? (Color)m_Pixels[y * width + x] : Color.clear;
        /// <summary>
        /// There is no filtering: the coordinate is truncated to one pixel, so u 0.5 on a width of
        /// 4 reads column 1, where Unity blends neighbouring pixels.
        /// </summary>
        public Color GetPixelBilinear(float u, float v) => GetPixel((int)(u * (width - 1)), (int)(v * (height - 1)));
        public void SetPixel(int x, int y, Color c) { if (InRange(x, y)) m_Pixels[y * width + x] = c; }
        public Color[] GetPixels() { var a = new Color[m_Pixels.Length]; for (int i = 0; i < a.Length; i++) a[i] = m_Pixels[i]; return a; }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var a = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) a[j * blockWidth + i] = GetPixel(x + i, y + j);
            return a;
        }
        public void SetPixels(Color[] colors) { for (int i = 0; i < colors.Length && i < m_Pixels.Length; i++) m_Pixels[i] = colors[i]; }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();
        public void SetPixels32(Color32[] colors) { for (int i = 0; i < colors.Length && i < m_Pixels.Length; i++) m_Pixels[i] = colors[i]; }
        /// <summary>
        /// Does nothing, since set pixels are already visible to GetPixel; Unity needs Apply to
        /// upload them to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        /// <summary>
        /// Leaves the pixels untouched, where Unity copies them from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        // Image files are not decoded: the bytes are kept, the size stays.
        internal byte[] m_Encoded;
        /// <summary>
        /// Returns true for any non-empty array and keeps width and height, where Unity decodes PNG
        /// or JPG, resizes the texture and returns false on data it cannot decode.
        /// </summary>
        public bool LoadImage(byte[] data) { m_Encoded = data; return data != null && data.Length > 0; }
        public bool LoadImage(byte[] data, bool markNonReadable) => LoadImage(data);
        public void LoadRawTextureData(byte[] data) { m_Encoded = data; }
        public byte[] GetRawTextureData() => m_Encoded ?? new byte[0];
        /// <summary>
        /// Hands back the bytes last loaded rather than encoding the current pixels as Unity does.
        /// </summary>
        public byte[] EncodeToPNG() => m_Encoded ?? new byte[0];
        public byte[] EncodeToJPG() => m_Encoded ?? new byte[0];
        public byte[] EncodeToJPG(int quality) => EncodeToJPG();
        bool InRange(int x, int y) => x >= 0 && y >= 0 && x < width && y < height;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth, format) { }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public bool useMipMap { get; set; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
        public bool IsCreated() => true;
        public void DiscardContents() { }
        /// <summary>
        /// Builds a new texture on each call with no pooling, unlike Unity's temporary pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 textureRectOffset => Vector2.zero;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        /// <summary>
        /// The bounds are centred at the origin whatever the pivot, while in Unity they shift with
        /// the pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public bool packed => false;
        /// <summary>
        /// A fixed unit quad, not the rect's place in the texture as in Unity.
        /// </summary>
        public Vector2[] uv => new[] { Vector2.zero, Vector2.up, Vector2.one, Vector2.right };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        /// <summary>
        /// Never null here: a Shader is made even for a name no shader has, where Unity returns
        /// null.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) { lock (s_Ids) { if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1; return id; } }
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalColor(string name, Color value) { }
        public static void SetGlobalTexture(string name, Texture value) { }
        public bool isSupported => true;
        public int renderQueue => 2000;
        public static void WarmupAllShaders() { }
    }

    // Material: keeps the values set on it, by name (and by Shader.PropertyToID id).
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        readonly HashSet<string> m_Keywords = new HashSet<string>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value;
            foreach (var k in source.m_Keywords) m_Keywords.Add(k);
        }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public string[] shaderKeywords { get => new List<string>(m_Keywords).ToArray(); set { m_Keywords.Clear(); foreach (var k in value) m_Keywords.Add(k); } }

        /// <summary>
        /// Id-based values live under "#" plus the id, apart from the name-based ones, so a value
        /// set by name is not seen when read by its PropertyToID id; in Unity both reach the same
        /// property.
        /// </summary>
        static string Key(int id) { lock (typeof(Shader)) return "#" + id; }
        T Get<T>(string n, T d) => m_Values.TryGetValue(n, out var v) && v is T t ? t : d;
        /// <summary>
        /// True for any name once a shader is set, where Unity checks the shader's own properties.
        /// </summary>
        public bool HasProperty(string n) => m_Values.ContainsKey(n) || shader != null;
        public bool HasProperty(int id) => HasProperty(Key(id));
        public void SetFloat(string n, float v) => m_Values[n] = v;
        public void SetFloat(int id, float v) => m_Values[Key(id)] = v;
        public float GetFloat(string n) => Get(n, 0f);
        public float GetFloat(int id) => Get(Key(id), 0f);
        public void SetInt(string n, int v) => m_Values[n] = (float)v;
        public void SetInt(int id, int v) => m_Values[Key(id)] = (float)v;
        public int GetInt(string n) => (int)Get(n, 0f);
        public int GetInt(int id) => (int)Get(Key(id), 0f);
        public void SetColor(string n, Color v) => m_Values[n] = v;
        public void SetColor(int id, Color v) => m_Values[Key(id)] = v;
        public Color GetColor(string n) => Get(n, Color.white);
        public Color GetColor(int id) => Get(Key(id), Color.white);
        public void SetVector(string n, Vector4 v) => m_Values[n] = v;
        public void SetVector(int id, Vector4 v) => m_Values[Key(id)] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public Vector4 GetVector(int id) => Get(Key(id), Vector4.zero);
        public void SetTexture(string n, Texture v) => m_Values[n] = v;
        public void SetTexture(int id, Texture v) => m_Values[Key(id)] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public Texture GetTexture(int id) => Get<Texture>(Key(id), null);
        public void SetTextureOffset(string n, Vector2 v) => m_Values[n + "_ST_off"] = v;
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST_off", Vector2.zero);
        public void SetTextureScale(string n, Vector2 v) => m_Values[n + "_ST_scale"] = v;
        public Vector2 GetTextureScale(string n) => Get(n + "_ST_scale", Vector2.one);
        public void SetMatrix(string n, Matrix4x4 v) => m_Values[n] = v;
        public void SetFloatArray(string n, float[] v) => m_Values[n] = v;
        public void SetVectorArray(string n, Vector4[] v) => m_Values[n] = v;
        public void EnableKeyword(string k) => m_Keywords.Add(k);
        public void DisableKeyword(string k) => m_Keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => m_Keywords.Contains(k);
        public void CopyPropertiesFromMaterial(Material mat) { foreach (var kv in mat.m_Values) m_Values[kv.Key] = kv.Value; }
        public bool SetPass(int pass) => true;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector2[] uv2 { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
        public int vertexCount => vertices.Length;
        public int subMeshCount { get; set; } = 1;
        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; }
        public void Clear(bool keepVertexLayout) => Clear();
        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices.ToArray();
        public void SetColors(List<Color> inColors) => colors = inColors.ToArray();
        public void SetColors(List<Color32> inColors) => colors32 = inColors.ToArray();
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) uv = uvs.ToArray(); else uv2 = uvs.ToArray(); }
        /// <summary>
        /// The submesh argument is ignored, so one triangle list serves every submesh, while Unity
        /// keeps one list per submesh.
        /// </summary>
        public void SetTriangles(int[] t, int submesh) => triangles = t;
        public void SetTriangles(List<int> t, int submesh) => triangles = t.ToArray();
        public int[] GetTriangles(int submesh) => triangles;
        /// <summary>
        /// Does nothing, so normals stay as set, where Unity computes them from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void GetUVs(int channel, List<Vector2> uvs) { uvs.Clear(); uvs.AddRange(channel == 0 ? uv : uv2); }
        public void GetVertices(List<Vector3> verts) { verts.Clear(); verts.AddRange(vertices); }

        // Blend shapes: named frames of vertex, normal and tangent deltas.
        sealed class BlendShape { public string Name; public readonly List<(float weight, Vector3[] dv, Vector3[] dn, Vector3[] dt)> Frames = new List<(float, Vector3[], Vector3[], Vector3[])>(); }
        readonly List<BlendShape> m_Shapes = new List<BlendShape>();
        public int blendShapeCount => m_Shapes.Count;
        public string GetBlendShapeName(int shapeIndex) => m_Shapes[shapeIndex].Name;
        public int GetBlendShapeIndex(string blendShapeName) => m_Shapes.FindIndex(s => s.Name == blendShapeName);
        public int GetBlendShapeFrameCount(int shapeIndex) => m_Shapes[shapeIndex].Frames.Count;
        public float GetBlendShapeFrameWeight(int shapeIndex, int frameIndex) => m_Shapes[shapeIndex].Frames[frameIndex].weight;
        public void GetBlendShapeFrameVertices(int shapeIndex, int frameIndex, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            var f = m_Shapes[shapeIndex].Frames[frameIndex];
            void Copy(Vector3[] src, Vector3[] dst) { if (src != null && dst != null) Array.Copy(src, dst, Math.Min(src.Length, dst.Length)); }
            Copy(f.dv, deltaVertices); Copy(f.dn, deltaNormals); Copy(f.dt, deltaTangents);
        }
        public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents)
        {
            var s = m_Shapes.Find(x => x.Name == shapeName);
            if (s == null) m_Shapes.Add(s = new BlendShape { Name = shapeName });
            s.Frames.Add((frameWeight, (Vector3[])deltaVertices?.Clone(), (Vector3[])deltaNormals?.Clone(), (Vector3[])deltaTangents?.Clone()));
        }
        public void ClearBlendShapes() => m_Shapes.Clear();

        // CombineMeshes: the meshes' vertices (moved by each instance's matrix unless useMatrices is false) and triangles, one after another.
        public void CombineMeshes(CombineInstance[] combine) => CombineMeshes(combine, true, true);
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes) => CombineMeshes(combine, mergeSubMeshes, true);
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            var v = new List<Vector3>(); var n = new List<Vector3>(); var uvs = new List<Vector2>(); var c = new List<Color32>(); var t = new List<int>();
            foreach (var ci in combine)
            {
                if (ci.mesh == null) continue;
                int start = v.Count;
                foreach (var p in ci.mesh.vertices) v.Add(useMatrices ? ci.transform.MultiplyPoint3x4(p) : p);
                n.AddRange(ci.mesh.normals); uvs.AddRange(ci.mesh.uv); c.AddRange(ci.mesh.colors32);
                foreach (var i in ci.mesh.triangles) t.Add(start + i);
            }
            vertices = v.ToArray(); normals = n.ToArray(); uv = uvs.ToArray(); colors32 = c.ToArray(); triangles = t.ToArray();
            subMeshCount = mergeSubMeshes ? 1 : Math.Max(1, combine.Length);
            RecalculateBounds();
        }
        public void MarkDynamic() { }
        public void UploadMeshData(bool markNoLongerReadable) { }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }
    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public struct CharacterInfo
    {
        public int index, size, advance;
        public FontStyle style;
        public int glyphWidth, glyphHeight, bearing, minX, maxX, minY, maxY;
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public bool dynamic => true;
        public int fontSize { get; set; } = 14;
        public int lineHeight => fontSize;
        public string[] fontNames { get; set; } = new string[0];
        public static event Action<Font> textureRebuilt;
        public bool HasCharacter(char c) => true;
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        // No glyph metrics: each character is half the size wide.
        public bool GetCharacterInfo(char ch, out CharacterInfo info) => GetCharacterInfo(ch, out info, fontSize, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            int s = size == 0 ? fontSize : size;
            info = new CharacterInfo { index = ch, size = s, style = style, advance = ch > 0xff ? s : s / 2, glyphWidth = ch > 0xff ? s : s / 2, glyphHeight = s, maxX = ch > 0xff ? s : s / 2, maxY = s };
            return true;
        }
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname) { fontSize = size };
        public static string[] GetOSInstalledFontNames() => new string[0];
    }
}
