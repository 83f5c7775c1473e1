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
        BGM = 1 //背景音乐
    }
}
