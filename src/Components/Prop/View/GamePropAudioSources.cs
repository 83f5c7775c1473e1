/*
 * Registers this object's system and background AudioSources with the shared App.audioPlayer while
 * it exists, and plays fixed clips through that player. Effects go out as one-shots on the system
 * source, and the background clip loops. A static accessor hands out the live instance.
 */
using Components;
using UnityEngine;

namespace Components.Prop.View
{
    public class GamePropAudioSources : MonoBehaviour
    {
        [SerializeField] private AudioSource m_BackgroundAudio;
        [SerializeField] private AudioSource m_SystemAudio;
        [SerializeField] private AudioClip m_BackgroundClip;
        [SerializeField] private AudioClip clickButtonClip;
        [SerializeField] private AudioClip newPropClip;
        [SerializeField] private AudioClip openBoxClip;
        [SerializeField] private AudioClip tableClip;
        /// <summary>
        /// Set by Awake and cleared by OnDestroy; g_IsDone tells instance() whether a scene search
        /// is still needed.
        /// </summary>
        private static GamePropAudioSources g_SourceMsg;
        private static bool g_IsDone;

        private void Awake()
        {
            g_SourceMsg = this;
            g_IsDone = true;
            App.audioPlayer.Register(Components.Audio.AudioSourceType.system, m_SystemAudio, Components.Audio.AudioGroupType.System);
            App.audioPlayer.Register(Components.Audio.AudioSourceType.background, m_BackgroundAudio, Components.Audio.AudioGroupType.Background);
        }

        private void OnDestroy()
        {
            g_SourceMsg = null;
            g_IsDone = false;
            // Removes the same two registrations that Awake made.
            App.audioPlayer.Unregister(Components.Audio.AudioSourceType.system, m_SystemAudio);
            App.audioPlayer.Unregister(Components.Audio.AudioSourceType.background, m_BackgroundAudio);
        }

        /// <summary>
        /// Searches the scene only when no instance is recorded. A failed search caches null and
        /// marks the lookup done, so later calls return null without searching until Awake or
        /// OnDestroy runs again.
        /// </summary>
        public static GamePropAudioSources instance()
        {
            if (!g_IsDone)
            {
                g_SourceMsg = (GamePropAudioSources) FindObjectOfType(typeof(GamePropAudioSources));
                g_IsDone = true;
            }

            return g_SourceMsg;
        }

        //播放背景音乐
        public void playBackground()
        {
            App.audioPlayer.PlayLoop(m_BackgroundClip, Components.Audio.AudioSourceType.background);
        }

        //播放按钮点击音效
        public void PlayClickButtonSound()
        {
            App.audioPlayer.PlayOneShot(clickButtonClip, Components.Audio.AudioSourceType.system);
        }

        //播放查看新道具音效
        public void PlayNewPropSound()
        {
            App.audioPlayer.PlayOneShot(newPropClip, Components.Audio.AudioSourceType.system);
        }

        //播放开箱子音效
        public void PlayOpenBoxSound()
        {
            App.audioPlayer.PlayOneShot(openBoxClip, Components.Audio.AudioSourceType.system);
        }


        //播放叩桌子音效
        public void PlayTableSound()
        {
            App.audioPlayer.PlayOneShot(tableClip, Components.Audio.AudioSourceType.system);
        }
    }
}
