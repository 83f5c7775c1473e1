/*
 * Layout helper owned by a RecyclerView. It adds children at the top or bottom, places a child by
 * item index, reports the item count and the first visible index, clears children, and scrolls to
 * a position either at once or smoothly.
 */
using UnityEngine;

namespace UI.Extensions.RecyclerView
{
    /// <summary>
    /// 列表布局器，从属于RecyclerView，负责RecyclerView中Child布局相关逻辑
    /// </summary>
    public interface ILayoutHolder
    {
        /// <summary>
        /// The up flag selects which end of the list receives the child.
        /// </summary>
        void AddChild(RectTransform child, bool up);

        int GetFirstVisibleChildIndex();

        int GetSize();

        void ClearChildren();

        void PositionChild(RectTransform child, int index);

        /// <summary>
        /// ScrollTo jumps straight to the item; SmoothScrollTo animates there.
        /// </summary>
        void ScrollTo(int position);

        void SmoothScrollTo(int position);
    }
}
