namespace Components.UserInput.WorldDetector
{
    /// <summary>
    /// What the world detector hands its click and drag listeners about one input.
    /// </summary>
    public class WorldInputData
    {
    }
}
