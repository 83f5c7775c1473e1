using UnityEngine.EventSystems;

namespace Components.UI
{
    /// <summary>
    /// One drag phase reported by UIDragCapture, with the pointer data of that phase.
    /// </summary>
    public class DragEventArgs
    {
        public DragType Type;
        public PointerEventData EventData;

        public DragEventArgs(DragType type, PointerEventData eventData)
        {
            Type = type;
            EventData = eventData;
        }
    }
}
