// Stand-in for Unity UI's layout (UnityEngine.UI layout groups, LayoutElement, ContentSizeFitter, AspectRatioFitter,
// LayoutRebuilder, LayoutUtility, CanvasScaler, Mask, RectMask2D, GraphicRaycaster): they hold their settings; a rebuild
// lays a group's active children out in a row, column or grid of their preferred sizes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Settings-holding copies of Unity UI's layout types. Sizes flow through
    /// LayoutRebuilder.ForceRebuildLayoutImmediate, which asks each component for its input sizes
    /// and then calls its controllers, and through LayoutUtility, which the groups and
    /// ContentSizeFitter use to read a child's min and preferred size from its highest-priority
    /// enabled layout element.
    /// </summary>
    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    public static class LayoutUtility
    {
        static float Get(RectTransform rect, Func<ILayoutElement, float> prop, float def)
        {
            if (rect == null) return 0;
            float result = def; int priority = int.MinValue;
            foreach (var e in rect.GetComponents<ILayoutElement>())
            {
                if (e is Behaviour b && !b.isActiveAndEnabled) continue;
                float v = prop(e);
                if (v < 0) continue;
                if (e.layoutPriority > priority) { priority = e.layoutPriority; result = v; }
                else if (e.layoutPriority == priority && v > result) result = v;
            }
            return result;
        }
        public static float GetMinSize(RectTransform rect, int axis) => axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect);
        public static float GetPreferredSize(RectTransform rect, int axis) => axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect);
        public static float GetFlexibleSize(RectTransform rect, int axis) => axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect);
        public static float GetMinWidth(RectTransform rect) => Get(rect, e => e.minWidth, 0);
        public static float GetPreferredWidth(RectTransform rect) => Mathf.Max(GetMinWidth(rect), Get(rect, e => e.preferredWidth, 0));
        public static float GetFlexibleWidth(RectTransform rect) => Get(rect, e => e.flexibleWidth, 0);
        public static float GetMinHeight(RectTransform rect) => Get(rect, e => e.minHeight, 0);
        public static float GetPreferredHeight(RectTransform rect) => Mathf.Max(GetMinHeight(rect), Get(rect, e => e.preferredHeight, 0));
        public static float GetFlexibleHeight(RectTransform rect) => Get(rect, e => e.flexibleHeight, 0);
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue) => Get(rect, property, defaultValue);
    }

    public class LayoutRebuilder
    {
        // Lays out the groups and fitters at and under the rect, children first.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            // Each rect here runs both steps children first and only on its own components. Unity
            // computes inputs children first, skips disabled layout elements, then applies
            // controllers parent first, and finishes the whole horizontal pass before the vertical
            // one.
            if (layoutRoot == null) return;
            foreach (Transform child in layoutRoot) if (child is RectTransform rc && rc.gameObject.activeInHierarchy) ForceRebuildLayoutImmediate(rc);
            foreach (var e in layoutRoot.GetComponents<ILayoutElement>()) { e.CalculateLayoutInputHorizontal(); e.CalculateLayoutInputVertical(); }
            foreach (var c in layoutRoot.GetComponents<ILayoutController>()) { if (c is Behaviour b && !b.isActiveAndEnabled) continue; c.SetLayoutHorizontal(); c.SetLayoutVertical(); }
        }
        /// <summary>
        /// Does nothing here. Unity queues the rect for rebuild at the next canvas update, so in
        /// this stub a layout changes only through ForceRebuildLayoutImmediate.
        /// </summary>
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    [ExecuteAlways]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get; set; } = -1;
        public virtual float minHeight { get; set; } = -1;
        public virtual float preferredWidth { get; set; } = -1;
        public virtual float preferredHeight { get; set; } = -1;
        public virtual float flexibleWidth { get; set; } = -1;
        public virtual float flexibleHeight { get; set; } = -1;
        public virtual int layoutPriority { get; set; } = 1;
    }

    [DisallowMultipleComponent, ExecuteAlways, RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        [System.NonSerialized] protected DrivenRectTransformTracker m_Tracker;
        Vector2 m_TotalMin, m_TotalPreferred, m_TotalFlexible;
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
        protected RectTransform rectTransform => transform as RectTransform;
        protected List<RectTransform> rectChildren { get; } = new List<RectTransform>();

        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildren.Clear();
            foreach (Transform t in transform)
            {
                if (!(t is RectTransform rt) || !t.gameObject.activeInHierarchy) continue;
                var ig = t.GetComponent<ILayoutIgnorer>();
                if (ig != null && ig.ignoreLayout) continue;
                rectChildren.Add(rt);
            }
        }
        public abstract void CalculateLayoutInputVertical();
        public virtual float minWidth => GetTotalMinSize(0);
        public virtual float preferredWidth => GetTotalPreferredSize(0);
        public virtual float flexibleWidth => GetTotalFlexibleSize(0);
        public virtual float minHeight => GetTotalMinSize(1);
        public virtual float preferredHeight => GetTotalPreferredSize(1);
        public virtual float flexibleHeight => GetTotalFlexibleSize(1);
        public virtual int layoutPriority => 0;
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        protected float GetTotalMinSize(int axis) => m_TotalMin[axis];
        protected float GetTotalPreferredSize(int axis) => m_TotalPreferred[axis];
        protected float GetTotalFlexibleSize(int axis) => m_TotalFlexible[axis];
        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMin[axis] = totalMin; m_TotalPreferred[axis] = totalPreferred; m_TotalFlexible[axis] = totalFlexible;
        }
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float available = rectTransform.rect.size[axis];
            float surplus = available - required;
            float alignment = axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
            return (axis == 0 ? padding.left : padding.top) + surplus * alignment;
        }
        protected float GetAlignmentOnAxis(int axis) => axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos) => SetChildAlongAxisWithScale(rect, axis, pos, 1f);
        protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float scaleFactor)
        {
            if (rect == null) return;
            // Here scaleFactor scales the size that is set. Unity leaves the child's size as is
            // and uses the scaled size only to offset its position by the pivot.
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, rect.sizeDelta[axis] * scaleFactor);
        }
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size) => SetChildAlongAxisWithScale(rect, axis, pos, size, 1f);
        protected void SetChildAlongAxisWithScale(RectTransform rect, int axis, float pos, float size, float scaleFactor)
        {
            if (rect == null) return;
            // scaleFactor is ignored here, unlike Unity, which uses it with the pivot when placing
            // the child.
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }
        protected void SetLayoutInputForAxis(int axis) { }
        /// <summary>
        /// SetDirty and the change callbacks below do nothing here, while in Unity they mark the
        /// layout for rebuild.
        /// </summary>
        protected void SetDirty() { }
        protected override void OnEnable() { base.OnEnable(); }
        protected override void OnDisable() { base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { }
        protected virtual void OnTransformChildrenChanged() { }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool childScaleWidth { get; set; }
        public bool childScaleHeight { get; set; }
        public bool reverseArrangement { get; set; }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0;
            foreach (var child in rectChildren)
            {
                bool control = axis == 0 ? childControlWidth : childControlHeight;
                float min = control ? LayoutUtility.GetMinSize(child, axis) : child.sizeDelta[axis];
                float preferred = control ? LayoutUtility.GetPreferredSize(child, axis) : child.sizeDelta[axis];
                if (alongOtherAxis) { totalMin = Mathf.Max(min + combinedPadding, totalMin); totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred); }
                else { totalMin += min + spacing; totalPreferred += preferred + spacing; }
            }
            if (!alongOtherAxis && rectChildren.Count > 0) { totalMin -= spacing; totalPreferred -= spacing; }
            // Flexible totals stay 0 and childScale is ignored here. Unity sums the children's
            // flexible sizes, counts a force-expanded child as at least 1, and scales sizes when
            // childScale is set.
            SetLayoutInputForAxis(totalMin, Mathf.Max(totalMin, totalPreferred), totalFlexible, axis);
        }
        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            bool control = axis == 0 ? childControlWidth : childControlHeight;
            if ((axis == 0) ^ isVertical)
            {
                // Along the main axis children get their preferred sizes from the padding onward.
                // Unlike Unity, surplus space goes to no flexible or force-expanded child, min
                // sizes are not used when space is short, and childAlignment does not shift the
                // row.
                float pos = axis == 0 ? padding.left : padding.top;
                var children = reverseArrangement ? rectChildren.AsEnumerable().Reverse() : rectChildren;
                foreach (var child in children)
                {
                    float size = control ? LayoutUtility.GetPreferredSize(child, axis) : child.sizeDelta[axis];
                    SetChildAlongAxis(child, axis, pos, size);
                    pos += size + spacing;
                }
            }
            else
            {
                float inner = rectTransform.rect.size[axis] - (axis == 0 ? padding.horizontal : padding.vertical);
                foreach (var child in rectChildren)
                {
                    float size = control ? LayoutUtility.GetPreferredSize(child, axis) : child.sizeDelta[axis];
                    bool expand = axis == 0 ? childForceExpandWidth : childForceExpandHeight;
                    if (control && expand) size = inner;
                    SetChildAlongAxis(child, axis, GetStartOffset(axis, size), size);
                }
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected HorizontalLayoutGroup() { }
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, false); }
        public override void CalculateLayoutInputVertical() => CalcAlongAxis(1, false);
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, false);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, false);
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected VerticalLayoutGroup() { }
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, true); }
        public override void CalculateLayoutInputVertical() => CalcAlongAxis(1, true);
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, true);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, true);
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
        protected GridLayoutGroup() { }

        int Columns()
        {
            int n = rectChildren.Count;
            if (constraint == Constraint.FixedColumnCount) return Math.Max(1, constraintCount);
            if (constraint == Constraint.FixedRowCount) return Math.Max(1, (n + constraintCount - 1) / Math.Max(1, constraintCount));
            float width = rectTransform.rect.size.x;
            return Math.Max(1, Mathf.FloorToInt((width - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
        }
        /// <summary>
        /// Min and preferred width are both the column count that fits the current width. In
        /// Flexible mode Unity reports one column as the minimum and the rounded-up square root of
        /// the child count as preferred.
        /// </summary>
        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int cols = Columns();
            float w = padding.horizontal + (cellSize.x + spacing.x) * cols - spacing.x;
            SetLayoutInputForAxis(w, w, -1, 0);
        }
        public override void CalculateLayoutInputVertical()
        {
            int cols = Columns();
            int rows = (rectChildren.Count + cols - 1) / cols;
            float h = padding.vertical + (cellSize.y + spacing.y) * rows - spacing.y;
            SetLayoutInputForAxis(h, h, -1, 1);
        }
        public override void SetLayoutHorizontal() => SetCells(0);
        public override void SetLayoutVertical() => SetCells(1);
        /// <summary>
        /// startCorner and childAlignment are ignored here, so cells always fill from the top-left.
        /// Unity mirrors the order from the chosen corner and aligns the whole grid.
        /// </summary>
        void SetCells(int axis)
        {
            int cols = Columns();
            for (int i = 0; i < rectChildren.Count; i++)
            {
                int x = startAxis == Axis.Horizontal ? i % cols : i / Math.Max(1, (rectChildren.Count + cols - 1) / cols);
                int y = startAxis == Axis.Horizontal ? i / cols : i % Math.Max(1, (rectChildren.Count + cols - 1) / cols);
                if (axis == 0) SetChildAlongAxis(rectChildren[i], 0, padding.left + (cellSize.x + spacing.x) * x, cellSize.x);
                else SetChildAlongAxis(rectChildren[i], 1, padding.top + (cellSize.y + spacing.y) * y, cellSize.y);
            }
        }
    }

    [ExecuteAlways, RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
        RectTransform rectTransform => transform as RectTransform;
        void Fit(int axis, FitMode mode)
        {
            if (mode == FitMode.Unconstrained) return;
            rectTransform.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rectTransform, axis) : LayoutUtility.GetPreferredSize(rectTransform, axis));
        }
        public virtual void SetLayoutHorizontal() => Fit(0, horizontalFit);
        public virtual void SetLayoutVertical() => Fit(1, verticalFit);
        protected void SetDirty() { }
    }

    [ExecuteAlways, RequireComponent(typeof(RectTransform)), DisallowMultipleComponent]
    public class AspectRatioFitter : UIBehaviour, ILayoutSelfController
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
        public AspectMode aspectMode { get; set; }
        public float aspectRatio { get; set; } = 1;
        /// <summary>
        /// Empty here, and nothing reads aspectMode or aspectRatio, so the rect is never resized as
        /// Unity's fitter does.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    [RequireComponent(typeof(Canvas)), ExecuteAlways, DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }
        public ScaleMode uiScaleMode { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100;
        public float scaleFactor { get; set; } = 1;
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public Unit physicalUnit { get; set; } = Unit.Points;
        public float fallbackScreenDPI { get; set; } = 96;
        public float defaultSpriteDPI { get; set; } = 96;
        public float dynamicPixelsPerUnit { get; set; } = 1;
        /// <summary>
        /// Empty here, so no setting changes the Canvas scale factor as Unity's scaler does.
        /// </summary>
        protected virtual void Handle() { }
        protected virtual void Update() { Handle(); }
    }

    [ExecuteAlways, RequireComponent(typeof(RectTransform)), DisallowMultipleComponent]
    public class Mask : UIBehaviour, ICanvasRaycastFilter, IMaterialModifier
    {
        public RectTransform rectTransform => transform as RectTransform;
        public bool showMaskGraphic { get; set; } = true;
        public Graphic graphic => GetComponent<Graphic>();
        public virtual bool MaskEnabled() => IsActive() && graphic != null;
        /// <summary>
        /// Always true here, while Unity rejects points outside the enabled mask's rect.
        /// GetModifiedMaterial below returns the base material where Unity adds stencil settings.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }

    [ExecuteAlways, DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour, IClipper, ICanvasRaycastFilter
    {
        public Vector4 padding { get; set; }
        public Vector2Int softness { get; set; }
        /// <summary>
        /// The local rect here; Unity gives the rect in the root canvas's space.
        /// </summary>
        public Rect canvasRect => rectTransform.rect;
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// Always true, and PerformClipping does nothing, so children are never clipped and
        /// raycasts never filtered, unlike Unity.
        /// </summary>
        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => true;
        public virtual void PerformClipping() { }
        public void AddClippable(IClippable clippable) { }
        public void RemoveClippable(IClippable clippable) { }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
        public LayerMask blockingMask { get; set; } = -1;
        public override Camera eventCamera
        {
            // A Screen Space - Camera canvas with no camera set gets Camera.main here, where Unity
            // returns null.
            get { var c = GetComponent<Canvas>(); return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera != null ? c.worldCamera : Camera.main; }
        }
        /// <summary>
        /// Appends nothing, so no graphic is ever hit.
        /// </summary>
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }

    public static class Clipping
    {
        /// <summary>
        /// Always reports an invalid rect; Unity intersects the masks' rects.
        /// </summary>
        public static Rect FindCullAndClipWorldRect(List<RectMask2D> rectMaskParents, out bool validRect) { validRect = false; return default; }
    }

    public static class MaskUtilities
    {
        public static void Notify2DMaskStateChanged(Component mask) { }
        public static void NotifyStencilStateChanged(Component mask) { }
        /// <summary>
        /// Always the root canvas here. Unity stops at the nearest ancestor canvas that overrides
        /// sorting.
        /// </summary>
        public static Transform FindRootSortOverrideCanvas(Transform start) { var c = start.GetComponentInParent<Canvas>(); return c != null ? c.rootCanvas.transform : null; }
        /// <summary>
        /// Always 0 here; Unity counts the masks between the transform and stopAfter.
        /// </summary>
        public static int GetStencilDepth(Transform transform, Transform stopAfter) => 0;
        public static RectMask2D GetRectMaskForClippable(IClippable clippable) => clippable.gameObject.GetComponentInParent<RectMask2D>();
    }
}
