/*
 * Implements ILayoutHolder for a RecyclerView adapter. The constructor sets the scroll direction
 * and sizes the view port and the content once, from the counts it is given. Every later method
 * places or scrolls rows by a fixed step of one element plus spacing, measured from the content's
 * top-left corner: downward for a vertical list, rightward for a horizontal one. Scrolling writes
 * the content's anchoredPosition directly and raises the ScrollRect's onValueChanged itself. The
 * row count stays as given at construction.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Extensions.RecyclerView
{
    /// <summary>
    /// Lays the rows of a RecyclerView out in one line, top to bottom or left to right, in the
    /// content of a ScrollRect; the view port is sized to show showCount rows.
    /// </summary>
    public class HorizontalOrVerticalLayoutHolder : ILayoutHolder
    {
        [Serializable]
        public class LayoutParams
        {
            public bool vertical = true;
            public float spacing;
            public float smoothScrollDuration = 0.3f;
        }

        private readonly LayoutParams _params;
        private readonly ScrollRect _scrollRect;
        private readonly Vector2 _elementSize;
        private readonly int _dataCount;

        public HorizontalOrVerticalLayoutHolder(LayoutParams layoutParams, ScrollRect scrollRect, RectTransform parentRect, Vector2 elementSize, int showCount, int dataCount)
        {
            // A null layoutParams falls back to the defaults: vertical, no spacing and a 0.3
            // second smooth scroll.
            _params = layoutParams ?? new LayoutParams();
            _scrollRect = scrollRect;
            _elementSize = elementSize;
            _dataCount = dataCount;

            _scrollRect.vertical = _params.vertical;
            _scrollRect.horizontal = !_params.vertical;
            if (parentRect != null)
            {
                parentRect.sizeDelta = AlongAxis(parentRect.sizeDelta, Length(showCount));
            }
            var content = _scrollRect.content;
            if (content != null)
            {
                // The content is sized for every row and moved back to the start, only along the
                // scroll axis; the other component is kept.
                content.sizeDelta = AlongAxis(content.sizeDelta, Length(dataCount));
                content.anchoredPosition = AlongAxis(content.anchoredPosition, 0f);
            }
        }

        private float Step => (_params.vertical ? _elementSize.y : _elementSize.x) + _params.spacing;

        /// <summary>
        /// For example, an element height of 100, spacing of 10 and 3 rows give 3*110-10 = 320,
        /// because no spacing follows the last row.
        /// </summary>
        private float Length(int count) => count <= 0 ? 0f : count * Step - _params.spacing;

        private Vector2 AlongAxis(Vector2 v, float value)
        {
            if (_params.vertical) v.y = value;
            else v.x = value;
            return v;
        }

        /// <summary>
        /// How far the content has scrolled: up for a vertical list, left for a horizontal one.
        /// </summary>
        private float Scrolled
        {
            get
            {
                var content = _scrollRect.content;
                if (content == null) return 0f;
                // The signs differ because a vertical list scrolls by raising y, while a
                // horizontal one scrolls by moving x negative.
                return _params.vertical ? content.anchoredPosition.y : -content.anchoredPosition.x;
            }
        }

        public void AddChild(RectTransform child, bool up)
        {
            child.SetParent(_scrollRect.content, false);
            // up makes the view the first child of the content, otherwise it becomes the last;
            // PositionChild sets its place either way.
            if (up) child.SetAsFirstSibling();
            else child.SetAsLastSibling();
        }

        public int GetFirstVisibleChildIndex()
        {
            // With a step of 110 and 250 scrolled, this gives row 2; the result is clamped to the
            // last row, and a step of zero or less returns 0.
            return Step <= 0f ? 0 : Mathf.Clamp((int)(Scrolled / Step), 0, Mathf.Max(0, _dataCount - 1));
        }

        public int GetSize()
        {
            return _dataCount;
        }

        public void ClearChildren()
        {
            var content = _scrollRect.content;
            if (content == null) return;
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                // Destroy takes effect only at the end of the frame, so the children are still
                // counted until then.
                UnityEngine.Object.Destroy(content.GetChild(i).gameObject);
            }
        }

        public void PositionChild(RectTransform child, int index)
        {
            // Putting anchors and pivot at the top-left makes anchoredPosition the row's top-left
            // corner within the content.
            child.anchorMin = child.anchorMax = child.pivot = new Vector2(0f, 1f);
            child.sizeDelta = _elementSize;
            child.anchoredPosition = _params.vertical ? new Vector2(0f, -index * Step) : new Vector2(index * Step, 0f);
        }

        private Vector2 PositionOf(int position)
        {
            var content = _scrollRect.content;
            float offset = position * Step;
            // This mirrors PositionChild with the opposite signs, so scrolling to a row brings its
            // top-left edge to the start of the view port.
            return _params.vertical ? new Vector2(content.anchoredPosition.x, offset) : new Vector2(-offset, content.anchoredPosition.y);
        }

        public void ScrollTo(int position)
        {
            if (_scrollRect.content == null) return;
            _scrollRect.content.anchoredPosition = PositionOf(position);
            // Raised right away, so listeners see the new position within this same call.
            _scrollRect.onValueChanged.Invoke(_scrollRect.normalizedPosition);
        }

        public void SmoothScrollTo(int position)
        {
            var content = _scrollRect.content;
            if (content == null) return;
            // Each tween step sets the position and raises onValueChanged, so rows are rebound
            // while the content is still moving.
            DOTween.To(() => content.anchoredPosition, v =>
            {
                content.anchoredPosition = v;
                _scrollRect.onValueChanged.Invoke(_scrollRect.normalizedPosition);
            }, PositionOf(position), _params.smoothScrollDuration);
        }
    }
}
