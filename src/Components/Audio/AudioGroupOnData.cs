namespace Components.Audio
{
    /// <summary>
    /// Whether an audio group is on; the event that switches it and the state that is kept.
    /// </summary>
    public class AudioGroupOnData
    {
        public readonly AudioGroupType AudioGroupType;
        public readonly bool IsOn;

        public AudioGroupOnData(AudioGroupType audioGroupType, bool isOn)
        {
            AudioGroupType = audioGroupType;
            IsOn = isOn;
        }
    }
}
