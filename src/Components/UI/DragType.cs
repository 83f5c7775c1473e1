/*
 * Names the phases of a slider drag; Begin and BeginDrag are aliases of Start.
 */
namespace Components.UI
{
    /// <summary>
    /// Slider拖动的阶段
    /// </summary>
    public enum DragType
    {
        Start,
        Draging,
        Stop,
        Begin = Start,
        BeginDrag = Start,
    }
}
