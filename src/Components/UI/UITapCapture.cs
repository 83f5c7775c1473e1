using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Components.UI
{
    /// <summary>
    /// Calls MouseDownEvent when the pointer presses the UI element it sits on and MouseUpEvent
    /// when it lets go.
    /// </summary>
    public class UITapCapture : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent MouseDownEvent = new UnityEvent();
        public UnityEvent MouseUpEvent = new UnityEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            MouseDownEvent.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            MouseUpEvent.Invoke();
        }
    }
}
