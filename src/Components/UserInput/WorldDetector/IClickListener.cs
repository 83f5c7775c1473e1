namespace Components.UserInput.WorldDetector
{
    /// <summary>
    /// Receives a click with its world input data and returns a bool result.
    /// </summary>
    public interface IClickListener
    {
        bool OnClick(WorldInputData data);
    }
}
