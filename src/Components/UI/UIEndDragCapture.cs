using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Components.UI
{
    /// <summary>
    /// Calls m_EndDragEvent when a drag on the UI element it sits on ends.
    /// </summary>
    public class UIEndDragCapture : MonoBehaviour, IEndDragHandler
    {
        public UnityEvent m_EndDragEvent = new UnityEvent();

        public void OnEndDrag(PointerEventData eventData)
        {
            m_EndDragEvent.Invoke();
        }
    }
}
