namespace Components.UserInput.WorldDetector
{
    public interface IDragListener
    {
        /// <summary>
        /// Drags go through StartDrag, then DoDragging, then StopDrag, with IsDragging reporting
        /// the current state.
        /// </summary>
        bool StartDrag(WorldInputData data);
        void DoDragging(WorldInputData data);
        bool StopDrag(WorldInputData data);

        bool IsDragging { get; }
    }
}
