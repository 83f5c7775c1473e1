using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Components.UI
{
    /// <summary>
    /// Hands the drag of the UI element it sits on to DragEvent: Start, then Draging for each move,
    /// then Stop.
    /// </summary>
    public class UIDragCapture : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class DragEventHandler : UnityEvent<DragEventArgs> {}

        public DragEventHandler DragEvent = new DragEventHandler();

        public void OnBeginDrag(PointerEventData eventData)
        {
            DragEvent.Invoke(new DragEventArgs(DragType.Start, eventData));
        }

        public void OnDrag(PointerEventData eventData)
        {
            DragEvent.Invoke(new DragEventArgs(DragType.Draging, eventData));
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            DragEvent.Invoke(new DragEventArgs(DragType.Stop, eventData));
        }
    }
}
