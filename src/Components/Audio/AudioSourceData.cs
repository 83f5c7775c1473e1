/*
 * Pairs a registered AudioSource with its group for AudioPlayerHub. It wraps one-shot playback,
 * looping setup and stopping, and treats a missing source as a no-op.
 */
using UnityEngine;

namespace Components.Audio
{
    /// <summary>
    /// 在AudioPlayerHub中存储AudioSource
    /// </summary>
    internal class AudioSourceData
    {
        public AudioGroupType groupType;
        public AudioSource source;

        public float PlayOneShot(AudioClip audioClip)
        {
            if (audioClip == null)
            {
                return 0;
            }

            if (source != null)
            {
                source.PlayOneShot(audioClip);
                // The clip length in seconds is returned so callers can wait for the sound to
                // finish. Null clips and missing sources return 0.
                return audioClip.length;
            }
            return 0;
        }

        public void SetLoop(AudioClip audioClip, bool play)
        {
            if (source != null)
            {
                source.clip = audioClip;
                source.loop = true;
                // The loop settings are stored first and playback starts only when allowed, so the
                // source can be resumed later.
                if (play)
                {
                    source.Play();
                }
            }
        }

        public void Stop()
        {
            if (source != null)
            {
                // Clearing loop makes IsLooping false, which is the flag the hub uses to decide
                // which sources to stop or restart.
                source.clip = null;
                source.loop = false;
                source.Stop();
            }
        }

        public bool IsLooping()
        {
            return source != null && source.loop;
        }
    }
}
