namespace Components.Audio
{
    /// <summary>
    /// Each type is one channel slot in the hub; a new registration replaces the old one.
    /// </summary>
    public enum AudioSourceType
    {
        Sound = 0,
        BGM = 1,
        Player = 2,
    }
}
