using Components;
using Components.Audio;
using UnityEngine;

namespace GameBase
{
    /// <summary>
    /// The sound manager of one part of a scene (chat, prop store, ...): a scene singleton found
    /// with FindInstance whose sounds play once through App.audioPlayer's system channel.
    /// </summary>
    public class AudioSourceMgr<T> : SingletonSceneMonoBehaviour<T>
        where T : MonoBehaviour
    {
        /// <summary>
        /// Returns how long the clip plays; a missing clip plays nothing.
        /// </summary>
        protected float playOneShot(AudioClip clip)
        {
            return App.audioPlayer.PlayOneShot(clip, AudioSourceType.SYSTEM);
        }
    }
}
