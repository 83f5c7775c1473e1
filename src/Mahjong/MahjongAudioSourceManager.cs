/*
 * Plays mahjong background music, sound effects and dialect voice lines on top of AudioSourceMgr,
 * with the clips held in serialized fields. A subclass supplies a MahjongDialect through
 * InitDialect, and Awake stores it after the base setup. The tile, fan, action and trash-talk
 * methods ask that dialect for a clip and return 0 when none is found. Most effects play on the
 * system source, while voices and the desk-knock play on the player source. Methods that take a
 * WindDirection convert it to a seat by integer value, read that seat's voice data through
 * GetVoice and forward its sex and region to the matching overload.
 */
using GameBase;
using Components;
using Components.Audio;
using UnityEngine;

namespace Mahjong
{
    public abstract class MahjongAudioSourceManager : AudioSourceMgr
    {
        /// <summary>
        /// Source for voice lines, trash talk and the desk-knock effect. GetPlayerAudioSource and
        /// getTrashTalkAudioSource both return it.
        /// </summary>
        [SerializeField]
        protected AudioSource m_PlayerAudio = null;
        [SerializeField]
        protected AudioSource m_TileSfxAudio = null;

        [SerializeField]
        protected AudioClip _dragonSfx = null;
        [SerializeField]
        protected AudioClip _huangzhuangSfx = null;
        [SerializeField]
        protected AudioClip _rollDiceSfx = null;
        [SerializeField]
        protected AudioClip _dealTilesSfx = null;
        [SerializeField]
        protected AudioClip _drawTileSfx = null;
        [SerializeField]
        protected AudioClip _discardTileSfx = null;
        [SerializeField]
        protected AudioClip _winSfx = null;
        [SerializeField]
        protected AudioClip _loseSfx = null;
        /// <summary>
        /// Indexed by (int)TSex in PlayWinLaughSfx, so it needs one entry per sex value, in enum
        /// order.
        /// </summary>
        [SerializeField]
        protected AudioClip[] _winLaughSfx = null;
        [SerializeField]
        protected AudioClip _moneyChangeSfx = null;
        [SerializeField]
        protected AudioClip _tileBaseTone = null;
        /// <summary>
        /// Takes a pitch in PlayTileMusicBox along with a callback that plays _tileBaseTone on a
        /// source the box supplies.
        /// </summary>
        [SerializeField]
        protected TileMusicBoxPlayer _tileMusicBox = null;
        [SerializeField]
        protected AudioClip _tilePutSfx = null;
        [SerializeField]
        protected AudioClip _hurryClickDeskSfx = null;

        [SerializeField]
        protected AudioClip _huangzhuangVocal = null;

        /// <summary>
        /// Set in Awake from InitDialect. The dialect-based vocal methods dereference it without a
        /// null check, so they must not run before Awake.
        /// </summary>
        protected MahjongDialect _dialect = null;
        protected abstract MahjongDialect InitDialect();
        protected override AudioSource GetPlayerAudioSource()
        {
            return m_PlayerAudio;
        }

        /// <summary>
        /// Hides the base Instance. The 'as' cast yields null when the registered singleton is not
        /// a MahjongAudioSourceManager.
        /// </summary>
        public static new MahjongAudioSourceManager Instance
        {
            get
            {
                return instance() as MahjongAudioSourceManager;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _dialect = InitDialect();
        }

        /// <summary>
        /// Index last passed to playBackground. It starts at -1, which never matches a requested
        /// index, so the first request is never skipped.
        /// </summary>
        protected int _playingBgmIndex = -1;
        public override void playBackground(int clipIndex)
        {
            // Skips the restart when the requested track is the one already loaded. For example,
            // calling PlayTingBGM twice keeps index 4 playing without restarting it. A null clip
            // forces a reload even for the same index.
            if (m_BackgroundAudio.clip != null && _playingBgmIndex == clipIndex)
            {
                return;
            }

            _playingBgmIndex = clipIndex;
            base.playBackground(clipIndex);
        }

        public override void startGame()
        {
            // Background volume is lowered to 0.3 before track 1 starts. restartGame does the same
            // before track 2.
            if (m_BackgroundAudio != null)
            {
                m_BackgroundAudio.volume = 0.3f;
            }

            playBackground(1);
        }

        public override void restartGame()
        {
            if (m_BackgroundAudio != null)
            {
                m_BackgroundAudio.volume = 0.3f;
            }

            playBackground(2);
        }

        public void PlayWaitingBGM()
        {
            playBackground(3);
        }

        public void PlayTingBGM()
        {
            playBackground(4);
        }

        public float PlayDragonSfx()
        {
            return playOneShot(m_SystemAudio, _dragonSfx);
        }

        public float PlayHuangZhuangSfx()
        {
            return playOneShot(m_SystemAudio, _huangzhuangSfx);
        }

        public float PlayRollDiceSfx()
        {
            return playOneShot(m_SystemAudio, _rollDiceSfx);
        }

        public float PlayDealTilesSfx()
        {
            return playOneShot(m_SystemAudio, _dealTilesSfx);
        }

        public float PlayDrawTileSfx()
        {
            return playOneShot(m_SystemAudio, _drawTileSfx);
        }

        public float PlayDiscardTileSfx()
        {
            return playOneShot(m_SystemAudio, _discardTileSfx);
        }

        public float PlayWinSfx()
        {
            return playOneShot(m_SystemAudio, _winSfx);
        }

        public float PlayLoseSfx()
        {
            return playOneShot(m_SystemAudio, _loseSfx);
        }

        /// <summary>
        /// The sex value is used directly as the array index, so a value outside the array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float PlayWinLaughSfx(TSex sex)
        {
            return playOneShot(m_SystemAudio, _winLaughSfx[(int)sex]);
        }

        /// <summary>
        /// Maps the wind to a seat by integer value: a wind with value 2 becomes the TSeatType with
        /// value 2. That seat's voice sex then picks the laugh.
        /// </summary>
        public float PlayWinLaughSfx(WindDirection wind)
        {
            var player = GetVoice((TSeatType)(int)wind);
            return PlayWinLaughSfx(player.sex);
        }


        public float PlayWinPutTileSfx()
        {
            return playOneShot(m_SystemAudio, _tilePutSfx);
        }

        public float PlayHurryKickDeskSfx()
        {
            return playOneShot(m_PlayerAudio, _hurryClickDeskSfx);
        }

        /// <summary>
        /// Works on a source the caller owns. If the effect is turned off, or the Sfx group is off
        /// in App.audioPlayer, the source is stopped and its clip cleared. Otherwise it loads the
        /// money-change clip and calls Play, which restarts the clip if it is already playing.
        /// </summary>
        public void ToggleMoneyChangeSfx(AudioSource src, bool isOn)
        {
            if (src == null)
            {
                return;
            }

            if (!isOn || !App.audioPlayer.IsAudioGroupOn(AudioGroupType.Sfx))
            {
                src.Stop();
                src.clip = null;
                return;
            }

            src.clip = _moneyChangeSfx;
            src.Play();
        }


        public void PlayTileMusicBox(float pitch)
        {
            // A NaN pitch is dropped before it reaches the music box.
            if (float.IsNaN(pitch))
            {
                return;
            }

            _tileMusicBox.Play(pitch, box => playOneShot(box, _tileBaseTone));
        }


        public float PlayHuangZhuangVocal()
        {
            return playOneShot(m_PlayerAudio, _huangzhuangVocal);
        }

        /// <summary>
        /// The dialect tries the caller's region first and then the default region. A return of 0
        /// means neither place has a clip.
        /// </summary>
        public float PlayTileVocal(Tile tile, TSex sex, string regionId)
        {
            var clip = _dialect.GetTileClip(tile, sex, regionId);
            if (clip == null)
            {
                return 0;
            }
            return playOneShot(m_PlayerAudio, clip);
        }

        public float PlayTileVocal(Tile tile, WindDirection wind)
        {
            var player = GetVoice((TSeatType)(int)wind);
            return PlayTileVocal(tile, player.sex, player.region.regionID);
        }

        /// <summary>
        /// Reads the fan clip's length in seconds without playing it, so callers can time other
        /// steps around the voice line. Returns 0 when no clip exists.
        /// </summary>
        public float GetWinTypeVocalDuration(string winType, string regionId)
        {
            var clip = _dialect.GetFanClip(winType, regionId);
            if (clip == null)
            {
                return 0;
            }
            return clip.length;
        }

        public float GetWinTypeVocalDuration(string winType, WindDirection wind)
        {
            var player = GetVoice((TSeatType)(int)wind);
            return GetWinTypeVocalDuration(winType, player.region.regionID);
        }

        public float PlayWinTypeVocal(string winType, string regionId)
        {
            var clip = _dialect.GetFanClip(winType, regionId);
            if (clip == null)
            {
                return 0;
            }
            return playOneShot(m_PlayerAudio, clip);
        }

        /// <summary>
        /// This is the only virtual overload, so a subclass can change how a wind becomes a region
        /// before the lookup.
        /// </summary>
        public virtual float PlayWinTypeVocal(string winType, WindDirection wind)
        {
            var player = GetVoice((TSeatType)(int)wind);
            return PlayWinTypeVocal(winType, player.region.regionID);
        }

        public float PlayActionVocal(MahjongActionVocalType type, TSex sex, string regionId)
        {
            var clip = _dialect.GetActionClip(type, sex, regionId);
            if (clip == null)
            {
                return 0;
            }
            return playOneShot(m_PlayerAudio, clip);
        }

        public float PlayActionVocal(MahjongActionVocalType type, WindDirection wind)
        {
            var player = GetVoice((TSeatType)(int)wind);
            return PlayActionVocal(type, player.sex, player.region.regionID);
        }

        /// <summary>
        /// Plays the clip but returns its full length in seconds instead of playOneShot's result.
        /// getTrashTalkDuration does the same lookup without playing anything.
        /// </summary>
        public override float playTrashTalk(TSex sex, string regionId, string talkId)
        {
            var clip = _dialect.GetTrashTalkClip(talkId, sex, regionId);
            if (clip == null)
            {
                return 0;
            }

            playOneShot(m_PlayerAudio, clip);
            return clip.length;
        }

        public override float getTrashTalkDuration(TSex sex, string regionId, string talkId)
        {
            var clip = _dialect.GetTrashTalkClip(talkId, sex, regionId);
            if (clip == null)
            {
                return 0;
            }

            return clip.length;
        }

        /// <summary>
        /// All seats share the player source, whatever seat is passed in.
        /// </summary>
        public override AudioSource getTrashTalkAudioSource(TSeatType seat)
        {
            return m_PlayerAudio;
        }
    }

    /// <summary>
    /// Lets a concrete manager expose Instance typed as itself. The cast throws
    /// InvalidCastException when the registered singleton is a different manager type, and returns
    /// null when there is no singleton.
    /// </summary>
    public abstract class MahjongAudioSourceManagerGeneric<T> : MahjongAudioSourceManager where T : MahjongAudioSourceManager
    {
        public new static T Instance
        {
            get
            {
                return (T)MahjongAudioSourceManager.Instance;
            }
        }
    }
}
