/*
 * Message asking AudioPlayerHub to add or remove an AudioSource under a slot and group. It
 * defaults to the Sound slot and Sound group.
 */
using UnityEngine;

namespace Components.Audio
{
    /// <summary>
    /// 声音注册事件
    /// </summary>
    public class AudioSourceRegisterEvent
    {
        /// <summary>
        /// False means unregister. In that case the hub uses only the slot and source, not
        /// AudioGroupType.
        /// </summary>
        public bool IsRegister;
        public AudioSource AudioSource;
        public AudioSourceType AudioSourceType;
        public AudioGroupType AudioGroupType;

        public AudioSourceRegisterEvent(bool isRegister, AudioSource audioSource,
            AudioSourceType audioSourceType = AudioSourceType.Sound,
            AudioGroupType audioGroupType = AudioGroupType.Sound)
        {
            IsRegister = isRegister;
            AudioSource = audioSource;
            AudioSourceType = audioSourceType;
            AudioGroupType = audioGroupType;
        }
    }
}
