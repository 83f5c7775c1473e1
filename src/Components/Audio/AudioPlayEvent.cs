/*
 * Message published on the event hub to play a clip. AudioPlayerHub plays it looping via PlayLoop
 * when IsLoop is set, otherwise as a one-shot. It defaults to the Sound slot.
 */
using UnityEngine;

namespace Components.Audio
{
    /// <summary>
    /// 播放声音文件事件
    /// </summary>
    public class AudioPlayEvent
    {
        public AudioClip AudioClip;
        public AudioSourceType AudioSourceType;
        public bool IsLoop;

        public AudioPlayEvent(AudioClip audioClip, AudioSourceType audioSourceType = AudioSourceType.Sound,
            bool isLoop = false)
        {
            AudioClip = audioClip;
            AudioSourceType = audioSourceType;
            IsLoop = isLoop;
        }
    }
}
