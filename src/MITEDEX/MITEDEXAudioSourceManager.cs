/*
 * Adds this game's bird and HZ sound effects to the shared mahjong audio manager and uses the CSMJ
 * dialect. Each effect plays as a one-shot on the system audio source.
 */
using Mahjong;
using UnityEngine;

namespace MITEDEX
{
    public class MITEDEXAudioSourceManager: MahjongAudioSourceManagerGeneric<MITEDEXAudioSourceManager>
    {
        [SerializeField]
        private AudioClip _birdResultClip;
        [SerializeField]
        private AudioClip _birdClickClip;
        [SerializeField]
        private AudioClip _getHZClip;

        /// <summary>
        /// Calls the base restartGame once when the component starts.
        /// </summary>
        private void Start() 
        {
            restartGame();
        }

        protected override MahjongDialect InitDialect()
        {
            return  new CSMJ.Room.CSMJDialect();
        }

        /// <summary>
        /// Returns whatever playOneShot returns for the clip, just as the other Play methods do.
        /// </summary>
        public float PlayBirdResultSfx()
        {
            return playOneShot(m_SystemAudio, _birdResultClip);
        }

        public float PlayBirdSfx()
        {
            return playOneShot(m_SystemAudio, _birdClickClip);
        }
        [Cheers.ClickMe]
        public float PlayGetHZSfx()
        {
            return playOneShot(m_SystemAudio, _getHZClip);
        }
    }
}
