/*
 * Moves this element's pivot and both anchors to the anchor reported by the linked DraggableUI
 * after a drag, so the element stays fixed to that point of its parent.
 */
using Components.UI;
using UnityEngine;

namespace Components.ServerEvent
{
    [RequireComponent(typeof(RectTransform))]
    public class FloatingLayout : MonoBehaviour
    {
        [SerializeField]
        DraggableUI   draggableUI;

        RectTransform m_rectTf;

        RectTransform RectTf
        {
            // The cast is cached on first use, and RequireComponent means the cast finds a
            // RectTransform.
            get { return m_rectTf ?? (m_rectTf = transform as RectTransform); }
        }

        public void OnDragEnd(TextAnchor anchor)
        {
            RectTf.pivot = draggableUI.Anchor;
            RectTf.anchorMin = RectTf.anchorMax = draggableUI.Anchor;
        }
    }
}
