using Components.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Components.Card
{
    /// <summary>
    /// Turns pointer events on a card sprite into its Tap and Drag events. A drag is reported only
    /// once the pointer has moved at least the square root of SqrThreshold from where it was
    /// pressed; a press released without a drag is a tap.
    /// </summary>
    public class CardSpriteDrag : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Squared pointer distance in pixels before a drag starts; 0 starts at once.
        /// </summary>
        public float SqrThreshold;

        private bool m_Dragging;

        private CardSpriteBase Card
        {
            get { return GetComponent<CardSpriteBase>(); }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (m_Dragging)
                return;
            var card = Card;
            if (card != null)
                card.OnTap();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_Dragging = false;
            TryBeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging)
            {
                TryBeginDrag(eventData);
                return;
            }
            Report(DragType.Draging, eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!m_Dragging)
                return;
            m_Dragging = false;
            Report(DragType.Stop, eventData);
        }

        private void TryBeginDrag(PointerEventData eventData)
        {
            if ((eventData.position - eventData.pressPosition).sqrMagnitude < SqrThreshold)
                return;
            m_Dragging = true;
            Report(DragType.BeginDrag, eventData);
        }

        private void Report(DragType type, PointerEventData eventData)
        {
            var card = Card;
            if (card != null)
                card.OnDrag(new DragEventArgs(type, eventData));
        }
    }
}
