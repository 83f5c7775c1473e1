/*
 * Audio manager for this variant. It supplies NCMJDialect as its dialect, resets game audio on
 * Start, plays four system sound effects through the system source, and plays win-type voice lines
 * through the player source, using the voice sex and region stored for the seat.
 */
using GameBase;
using UnityEngine;

namespace NCMJ.Audio
{
    public class NCMJAudioSourceManager : Mahjong.MahjongAudioSourceManagerGeneric<NCMJAudioSourceManager>
    {
        [SerializeField]
        private AudioClip _chaozhuangClip;
        [SerializeField]
        private AudioClip _getJingClip;
        [SerializeField]
        private AudioClip _haveXiaJingClip;
        [SerializeField]
        private AudioClip _missXiaJingClip;

        void Start()
        {
            restartGame();
        }

        protected override Mahjong.MahjongDialect InitDialect()
        {
            return new NCMJDialect();
        }

        public void PlayChaoZhuangSfx()
        {
            playOneShot(m_SystemAudio, _chaozhuangClip);
        }

        public void PlayGetJingSfx()
        {
            playOneShot(m_SystemAudio, _getJingClip);
        }

        public void PlayHaveXiaJingSfx()
        {
            playOneShot(m_SystemAudio, _haveXiaJingClip);
        }

        public void PlayMissXiaJingClip()
        {
            playOneShot(m_SystemAudio, _missXiaJingClip);
        }


        public override float PlayWinTypeVocal(string winType, Mahjong.WindDirection wind)
        {
            // The wind direction is cast through int to a seat type, so winds map to seats by
            // numeric value.
            PlayerVoiceInfo playerInfo = GetVoice((TSeatType)(int)wind);
            var clip = ((NCMJDialect)_dialect).GetFanClipBySex(winType, playerInfo.sex, playerInfo.region.regionID);
            // When no clip is found the method returns 0 and plays nothing; otherwise it passes
            // back the value playOneShot returns.
            if (clip == null)
            {
                return 0;
            }
            else
            {
                return playOneShot(m_PlayerAudio, clip);
            }
        }
    }
}
