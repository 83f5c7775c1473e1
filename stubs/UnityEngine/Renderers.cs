// Stand-in for the Unity engine's renderers (Renderer, MeshRenderer, SkinnedMeshRenderer, SpriteRenderer, SpriteMask,
// LineRenderer, TrailRenderer, MeshFilter, TextMesh, Light): they hold their settings; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
    public enum SpriteSortPoint { Center = 0, Pivot = 1 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LineAlignment { View = 0, TransformZ = 1, Local = 1 }

    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// Unity sets this when any camera sees the renderer; this stub has no cameras, so it is
        /// true whenever the renderer is enabled and its object is active.
        /// </summary>
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public Material material
        {
            get { if (m_Materials.Length == 0) return null; if (!m_Instanced[0]) { m_Materials[0] = new Material(m_Materials[0]); m_Instanced[0] = true; } return m_Materials[0]; }
            set { sharedMaterial = value; }
        }
        bool[] m_Instanced = new bool[0];
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) { m_Materials = new Material[1]; m_Instanced = new bool[1]; } m_Materials[0] = value; m_Instanced[0] = false; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) if (!m_Instanced[i] && m_Materials[i] != null) { m_Materials[i] = new Material(m_Materials[i]); m_Instanced[i] = true; } return (Material[])m_Materials.Clone(); }
            set => sharedMaterials = value;
        }
        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_Instanced = new bool[m_Materials.Length]; }
        }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Unity gives the world-space box around what the renderer draws; this stub gives an empty
        /// box at the transform's position.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
        public int lightmapIndex { get; set; } = -1;
        public Rendering.LightProbeUsage lightProbeUsage { get; set; } = Rendering.LightProbeUsage.BlendProbes;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
        public void GetPropertyBlock(MaterialPropertyBlock properties) { properties.CopyFrom(m_Block); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block.CopyFrom(properties); }
        readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        internal void CopyFrom(MaterialPropertyBlock o) { m_Values.Clear(); foreach (var kv in o.m_Values) m_Values[kv.Key] = kv.Value; }
        public void Clear() => m_Values.Clear();
        public bool isEmpty => m_Values.Count == 0;
        public void SetFloat(string n, float v) => m_Values[n] = v;
        /// <summary>
        /// In Unity an id from Shader.PropertyToID names the same property as its string, so either
        /// overload reads it; this stub files ids under a separate key, which GetFloat and GetColor
        /// by name never see.
        /// </summary>
        public void SetFloat(int id, float v) => m_Values["#" + id] = v;
        public void SetColor(string n, Color v) => m_Values[n] = v;
        public void SetColor(int id, Color v) => m_Values["#" + id] = v;
        public void SetVector(string n, Vector4 v) => m_Values[n] = v;
        public void SetVector(int id, Vector4 v) => m_Values["#" + id] = v;
        public void SetTexture(string n, Texture v) => m_Values[n] = v;
        public void SetTexture(int id, Texture v) => m_Values["#" + id] = v;
        public float GetFloat(string n) => m_Values.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public Color GetColor(string n) => m_Values.TryGetValue(n, out var v) && v is Color c ? c : default;
    }

    public class MeshRenderer : Renderer { public Mesh additionalVertexStreams { get; set; } }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Transform[] bones { get; set; } = new Transform[0];
        public Transform rootBone { get; set; }
        public bool updateWhenOffscreen { get; set; }
        readonly Dictionary<int, float> m_Weights = new Dictionary<int, float>();
        public float GetBlendShapeWeight(int index) => m_Weights.TryGetValue(index, out var w) ? w : 0f;
        public void SetBlendShapeWeight(int index, float value) => m_Weights[index] = value;
        /// <summary>
        /// Unity writes the current skinned pose into the given mesh; this stub leaves the mesh
        /// unchanged.
        /// </summary>
        public void BakeMesh(Mesh mesh) { }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public SpriteSortPoint spriteSortPoint { get; set; }
        public float adaptiveModeThreshold { get; set; }
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
        public float alphaCutoff { get; set; } = 0.2f;
        public bool isCustomRangeActive { get; set; }
        public int frontSortingOrder { get; set; }
        public int backSortingOrder { get; set; }
        public int frontSortingLayerID { get; set; }
        public int backSortingLayerID { get; set; }
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        public int positionCount { get => m_Positions.Length; set => System.Array.Resize(ref m_Positions, value); }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public Gradient colorGradient { get; set; } = new Gradient();
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { System.Array.Copy(m_Positions, positions, System.Math.Min(positions.Length, m_Positions.Length)); return m_Positions.Length; }
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        /// <summary>
        /// Unity drops the trail's points here; this stub keeps no points, so the call does
        /// nothing.
        /// </summary>
        public void Clear() { }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh sharedMesh { get; set; }
        /// <summary>
        /// Unity's first read of mesh duplicates the shared mesh and makes the copy the shared one
        /// too; this stub returns the shared mesh itself, with no copy, and leaves sharedMesh as it
        /// was.
        /// </summary>
        public Mesh mesh { get => m_Mesh ??= sharedMesh ?? new Mesh(); set { m_Mesh = value; sharedMesh = value; } }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public float offsetZ { get; set; }
        public TextAlignment alignment { get; set; }
        public TextAnchor anchor { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float tabSize { get; set; } = 4f;
        public bool richText { get; set; } = true;
        public Color color { get; set; } = Color.white;
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
    }
}

namespace UnityEngine.Rendering
{
    public enum LightProbeUsage { Off = 0, BlendProbes = 1, UseProxyVolume = 2, CustomProvided = 4 }
    public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
    public enum StencilOp { Keep = 0, Zero = 1, Replace = 2, IncrementSaturate = 3, DecrementSaturate = 4, Invert = 5, IncrementWrap = 6, DecrementWrap = 7 }
    public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
    public enum CameraEvent { BeforeDepthTexture = 0, AfterDepthTexture = 1, BeforeForwardOpaque = 4, AfterForwardOpaque = 5, BeforeImageEffects = 17, AfterImageEffects = 19, AfterEverything = 21 }

    public class CommandBuffer : System.IDisposable
    {
        public string name { get; set; }
        public void Clear() { }
        public void Release() { }
        public void Dispose() { }
    }

    // SortingGroup: holds its sorting layer and order.
    public sealed class SortingGroup : Behaviour
    {
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}
