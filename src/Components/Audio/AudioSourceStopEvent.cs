/*
 * Message that stops the source registered for a slot and clears its clip and looping.
 */
namespace Components.Audio
{
    /// <summary>
    /// 停止播放声音文件事件
    /// </summary>
    public class AudioSourceStopEvent
    {
        public AudioSourceType AudioSourceType;

        public AudioSourceStopEvent(AudioSourceType audioSourceType)
        {
            AudioSourceType = audioSourceType;
        }
    }
}
