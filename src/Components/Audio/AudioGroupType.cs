namespace Components.Audio
{
    /// <summary>
    /// 声音组类型
    /// </summary>
    public enum AudioGroupType
    {
        /// <summary>
        /// Each registered source belongs to one group, which mute switches act on.
        /// </summary>
        Sound = 0, //声音
        BGM = 1, //背景音乐

        // Names other callers use for the same groups.
        MONO = Sound,
        System = Sound,
        Sfx = Sound,
        AudioSource = Sound,
        AudioGroupTypeSFX = Sound,
        MUSIC = BGM,
        Music = BGM,
        Background = BGM,
        MusicSource = BGM,
        AudioGroupTypeMusic = BGM,
    }
}
