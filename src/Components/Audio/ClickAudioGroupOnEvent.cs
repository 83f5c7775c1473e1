namespace Components.Audio
{
    /// <summary>
    /// Message carrying an audio group and whether it is requested to be turned on.
    /// </summary>
    public class ClickAudioGroupOnEvent
    {
        public readonly AudioGroupType AudioGroupType;
        public readonly bool IsReqOn;

        public ClickAudioGroupOnEvent(AudioGroupType audioGroupType, bool isReqOn)
        {
            AudioGroupType = audioGroupType;
            IsReqOn = isReqOn;
        }
    }
}
