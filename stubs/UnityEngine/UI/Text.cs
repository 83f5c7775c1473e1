// Stand-in for Unity UI (UnityEngine.UI.Text, Image, RawImage, FontData, TextGenerator): they hold what is set on them;
// Text's preferred size is estimated from its characters (no font rasteriser).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    [Serializable]
    public class FontData
    {
        public static FontData defaultFontData => new FontData { fontSize = 14, lineSpacing = 1f, fontStyle = FontStyle.Normal, bestFit = false, minSize = 10, maxSize = 40, alignment = TextAnchor.UpperLeft, horizontalOverflow = HorizontalWrapMode.Wrap, verticalOverflow = VerticalWrapMode.Truncate, richText = true, alignByGeometry = false };
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool bestFit { get; set; }
        public int minSize { get; set; }
        public int maxSize { get; set; }
        public TextAnchor alignment { get; set; }
        public bool alignByGeometry { get; set; }
        public bool richText { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public float lineSpacing { get; set; }
    }

    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] FontData m_FontData = FontData.defaultFontData;
        [TextArea(3, 10)] [SerializeField] protected string m_Text = string.Empty;
        TextGenerator m_TextCache, m_TextCacheForLayout;
        protected static Material s_DefaultText;

        public TextGenerator cachedTextGenerator => m_TextCache ??= new TextGenerator();
        public TextGenerator cachedTextGeneratorForLayout => m_TextCacheForLayout ??= new TextGenerator();
        public override Texture mainTexture => font != null && font.material != null ? font.material.mainTexture : base.mainTexture;
        public Font font { get => m_FontData.font; set { m_FontData.font = value; SetAllDirty(); } }
        public virtual string text
        {
            get => m_Text;
            set
            {
                if (string.IsNullOrEmpty(value)) { if (string.IsNullOrEmpty(m_Text)) return; m_Text = ""; SetVerticesDirty(); }
                else if (m_Text != value) { m_Text = value; SetVerticesDirty(); SetLayoutDirty(); }
            }
        }
        public bool supportRichText { get => m_FontData.richText; set => m_FontData.richText = value; }
        public bool resizeTextForBestFit { get => m_FontData.bestFit; set => m_FontData.bestFit = value; }
        public int resizeTextMinSize { get => m_FontData.minSize; set => m_FontData.minSize = value; }
        public int resizeTextMaxSize { get => m_FontData.maxSize; set => m_FontData.maxSize = value; }
        public TextAnchor alignment { get => m_FontData.alignment; set => m_FontData.alignment = value; }
        public bool alignByGeometry { get => m_FontData.alignByGeometry; set => m_FontData.alignByGeometry = value; }
        public int fontSize { get => m_FontData.fontSize; set { m_FontData.fontSize = value; SetAllDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get => m_FontData.horizontalOverflow; set => m_FontData.horizontalOverflow = value; }
        public VerticalWrapMode verticalOverflow { get => m_FontData.verticalOverflow; set => m_FontData.verticalOverflow = value; }
        public float lineSpacing { get => m_FontData.lineSpacing; set => m_FontData.lineSpacing = value; }
        public FontStyle fontStyle { get => m_FontData.fontStyle; set => m_FontData.fontStyle = value; }
        /// <summary>
        /// Fixed at 1 in this stub; Unity derives it from the parent canvas's scale factor.
        /// </summary>
        public float pixelsPerUnit => 1f;

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0f;
        public virtual float preferredWidth => cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight
        {
            get
            {
                var w = rectTransform != null ? rectTransform.rect.size.x : 0f;
                return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(w, 0f)));
            }
        }
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;

        /// <summary>
        /// Unlike Unity's, this leaves pivot, the best-fit min and max sizes and alignByGeometry at
        /// their defaults and fixes scaleFactor at 1 instead of using pixelsPerUnit and the
        /// RectTransform pivot.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            generationExtents = extents, font = font, fontSize = fontSize, fontStyle = fontStyle, lineSpacing = lineSpacing,
            richText = supportRichText, textAnchor = alignment, resizeTextForBestFit = resizeTextForBestFit, color = color,
            horizontalOverflow = horizontalOverflow, verticalOverflow = verticalOverflow, scaleFactor = 1f, updateBounds = false
        };
        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            int i = (int)anchor;
            return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
        }
        public void FontTextureChanged() => SetAllDirty();
        /// <summary>
        /// Leaves the mesh empty, so nothing is drawn; Unity fills it with a quad per glyph from
        /// cachedTextGenerator.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper toFill) { toFill.Clear(); }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize, resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    public struct UILineInfo { public int startCharIdx; public int height; public float topY; public float leading; }
    public struct UICharInfo { public Vector2 cursorPos; public float charWidth; }

    // TextGenerator: no font rasteriser; a character is half the font size wide (a CJK one the whole size), rich-text tags
    // take no room, a line is fontSize * lineSpacing high.
    public sealed class TextGenerator
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
        readonly List<UICharInfo> m_Chars = new List<UICharInfo>();
        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }
        public IList<UIVertex> verts => m_Verts;
        public IList<UICharInfo> characters => m_Chars;
        public IList<UILineInfo> lines => m_Lines;
        public int vertexCount => m_Verts.Count;
        public int characterCount => m_Chars.Count;
        public int characterCountVisible => m_Chars.Count;
        public int lineCount => m_Lines.Count;
        public Rect rectExtents { get; private set; }
        public int fontSizeUsedForBestFit { get; private set; }

        static string Plain(string s) => s == null ? "" : System.Text.RegularExpressions.Regex.Replace(s, "<[^<>]+>", "");
        static float CharWidth(char c, int size) => c > 0xff ? size : size * 0.5f;

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            float best = 0f;
            foreach (var line in Plain(str).Split('\n'))
            {
                float w = 0f;
                foreach (var c in line) w += CharWidth(c, settings.fontSize);
                best = Math.Max(best, w);
            }
            return best;
        }
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            return m_Lines.Count * settings.fontSize * (settings.lineSpacing == 0 ? 1f : settings.lineSpacing);
        }
        /// <summary>
        /// verts stays empty here, while Unity's fills it with glyph geometry; lines and characters
        /// carry only the estimated positions.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Lines.Clear(); m_Chars.Clear(); m_Verts.Clear();
            // Best fit is not simulated: the reported size is always settings.fontSize, whereas
            // Unity shrinks it to fit the extents when resizeTextForBestFit is set.
            fontSizeUsedForBestFit = settings.fontSize;
            // Only the width wraps, and mid-word rather than at spaces as Unity does;
            // generationExtents.y and verticalOverflow are ignored, so Truncate never drops lines.
            // Example: fontSize 20 and width 50 fit five Latin characters (10 each) on a line, and
            // the sixth starts a new one.
            float maxW = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0 ? settings.generationExtents.x : float.MaxValue;
            float lineH = settings.fontSize * (settings.lineSpacing == 0 ? 1f : settings.lineSpacing);
            var text = Plain(str);
            float x = 0f; int lineStart = 0;
            m_Lines.Add(new UILineInfo { startCharIdx = 0, height = settings.fontSize, topY = 0f });
            for (int i = 0; i < text.Length; i++)
            {
                float cw = CharWidth(text[i], settings.fontSize);
                if (text[i] == '\n' || (x + cw > maxW && i > lineStart))
                {
                    lineStart = text[i] == '\n' ? i + 1 : i;
                    m_Lines.Add(new UILineInfo { startCharIdx = lineStart, height = settings.fontSize, topY = -lineH * m_Lines.Count });
                    x = 0f;
                    if (text[i] == '\n') { m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, -lineH * (m_Lines.Count - 1)), charWidth = 0 }); continue; }
                }
                m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, -lineH * (m_Lines.Count - 1)), charWidth = cw });
                x += cw;
            }
            rectExtents = new Rect(0, -lineH * m_Lines.Count, GetPreferredWidth(str, settings), lineH * m_Lines.Count);
            return true;
        }
        public bool PopulateWithErrors(string str, TextGenerationSettings settings, GameObject context) => Populate(str, settings);
        public void Invalidate() { m_Lines.Clear(); m_Chars.Clear(); m_Verts.Clear(); }
        public UIVertex[] GetVerticesArray() => m_Verts.ToArray();
        public UICharInfo[] GetCharactersArray() => m_Chars.ToArray();
        public UILineInfo[] GetLinesArray() => m_Lines.ToArray();
    }

    public class Image : MaskableGraphic, ILayoutElement, ICanvasRaycastFilter, ISerializationCallbackReceiver
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }
        public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
        public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
        public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get => m_Sprite; set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get => m_OverrideSprite != null ? m_OverrideSprite : sprite; set { m_OverrideSprite = value; SetAllDirty(); } }
        public Sprite activeSprite => overrideSprite;
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public bool fillCenter { get; set; } = true;
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
        [Obsolete] public float eventAlphaThreshold { get => 1 - alphaHitTestMinimumThreshold; set => alphaHitTestMinimumThreshold = 1 - value; }
        public bool useSpriteMesh { get; set; }
        public float pixelsPerUnitMultiplier { get; set; } = 1f;
        public bool hasBorder => overrideSprite != null && overrideSprite.border.sqrMagnitude > 0f;
        /// <summary>
        /// Divides by a fixed 100; Unity divides by the canvas referencePixelsPerUnit, which is 100
        /// only by default.
        /// </summary>
        public float pixelsPerUnit => overrideSprite != null ? overrideSprite.pixelsPerUnit / 100f : 1f;
        public static Material defaultETC1GraphicMaterial => defaultGraphicMaterial;
        public override Texture mainTexture => overrideSprite != null && overrideSprite.texture != null ? overrideSprite.texture : base.mainTexture;
        public override Material material { get => base.material; set => base.material = value; }

        public override void SetNativeSize()
        {
            if (overrideSprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width / pixelsPerUnit, overrideSprite.rect.height / pixelsPerUnit);
            SetAllDirty();
        }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0f;
        public virtual float preferredWidth => overrideSprite == null ? 0f : overrideSprite.rect.size.x / pixelsPerUnit;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight => overrideSprite == null ? 0f : overrideSprite.rect.size.y / pixelsPerUnit;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
        /// <summary>
        /// Always true in this stub; Unity rejects points where the sprite's alpha is below
        /// alphaHitTestMinimumThreshold when that threshold is above zero.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) => true;
        public virtual void OnBeforeSerialize() { }
        public virtual void OnAfterDeserialize() { }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);
        public Texture texture { get => m_Texture; set { if (m_Texture == value) return; m_Texture = value; SetMaterialDirty(); } }
        public Rect uvRect { get => m_UVRect; set { m_UVRect = value; SetVerticesDirty(); } }
        public override Texture mainTexture => m_Texture != null ? m_Texture : base.mainTexture;
        public override void SetNativeSize()
        {
            var tex = mainTexture;
            if (tex == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // Unity rounds each product to a whole number; this stub keeps the fraction, so a
            // 100-pixel texture with a uvRect width of 0.333 gives 33.3 here rather than 33.
            rectTransform.sizeDelta = new Vector2(tex.width * uvRect.width, tex.height * uvRect.height);
        }
    }
}
