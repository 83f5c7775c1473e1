/*
 * Adds two one-shot sound effects, a barcode scan and a consortia-creation success, to the shared
 * audio manager. Both are played through the inherited system audio source.
 */
using GameBase;
using UnityEngine;

namespace Common {

    [Components.Attributes.AllowNone]
    public class ServerAudioSourceMgr : AudioSourceMgr
    {

        [SerializeField]
        private AudioClip m_BarcodeScanClip;

        [SerializeField]
		private AudioClip m_createConsortiaSuccClip;
		
        new public static ServerAudioSourceMgr Ins
        {
            get
            {
                // The as cast yields null when the shared instance is not this subclass.
                return AudioSourceMgr.instance() as ServerAudioSourceMgr;
            }
        }

        public void PlayBarcodeScan() {
            // If either the source or the clip is missing, the sound is silently skipped.
            if(m_SystemAudio == null || m_BarcodeScanClip == null) {
                return;
            }

            m_SystemAudio.PlayOneShot(m_BarcodeScanClip);
        }

        public void playCreateConsortiaSuccess() {
            if(m_SystemAudio == null) {
                return;
            }

            m_SystemAudio.PlayOneShot(m_createConsortiaSuccClip);
        }
    }
}
