using UnityEngine;

namespace Components.Audio
{
    /// <summary>
    /// 音频音乐类
    /// </summary>
    public interface IAudioPlayer
    {
        /// <summary>
        /// 播放一次，返回播放时长
        /// </summary>
        float PlayOneShot(AudioClip audioClip);
    }
}
