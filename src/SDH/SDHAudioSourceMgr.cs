/*
 * Plays the SDH table's sounds on two channels. Inspector-assigned clips go to the inherited
 * system source. Player voice lines are loaded by name from Resources under a male or female
 * folder and played on _playerAudioSrc. Voice clip names come from serialized fields or from the
 * CardColorClipName and ScoreRankClipName tables, where the first match in array order wins.
 * Trash-talk clips come from a DialectManager that only Awake creates, so playTrashTalk and
 * getTrashTalkDuration depend on Awake having run.
 */
using System;
using System.Linq;
using UnityEngine;
using SITUAN.AI;
using Spine.Unity;
using Cheers;
using AudioAgent = ChinesePoker.SDH.AudioString;
using GameBase;
using ChinesePokerAI.SDH;

namespace SDH
{
    public class SDHAudioSourceMgr : AudioSourceMgr
    {
        public static SDHAudioSourceMgr Instance
        {
            get
            {
                // The cast yields null when the shared instance is not an SDHAudioSourceMgr.
                return AudioSourceMgr.instance() as SDHAudioSourceMgr;
            }
        }

        [HeaderAttribute("======玩家人声======")]
        [SerializeField]
        private string _rootFolder = "SDHAudio";
        [SerializeField]
        private string _maleFolder = "Male";
        [SerializeField]
        private string _femaleFolder = "Female";

        [SerializeField]
        [Cheers.Help("玩家音源")]
        private AudioSource _playerAudioSrc;

        [Header("======牌面音效======")]
        [SerializeField]
        private AudioClip	_dealCardsClip;
        [SerializeField]
        private AudioClip[] _outCardsClips;

        [Header("======流程提示======")]
        [SerializeField]
        private AudioClip	_askScoreClip;
        [SerializeField]
        private AudioClip	_chooseHostClip;
        [SerializeField]
        private AudioClip	_pickBaseCardsClip;
        [SerializeField]
        private AudioClip	_shuaiErrorClip;

        [Header("======游戏音效======")]
        [SerializeField]
        private AudioClip   _gotScoreClip;
        [SerializeField]
        private AudioClip   _rankUpClip;
        [SerializeField]
        private AudioClip   _winResultClip;
        [SerializeField]
        private AudioClip   _loseResultClip;
        [SerializeField]
        private AudioClip   _winBalanceClip;
        [SerializeField]
        private AudioClip   _loseBalanceClip;
        [SerializeField]
        private AudioClip   _giveUpBgmClip;
        [SerializeField]
        [Components.Attributes.AllowNone]
        private AudioClip   _chongGuanFxClip;
        [SerializeField]
        private AudioClip	_chooseHostClickClip;

        [Space]
        //	可以不叫的分数
        [SerializeField]
        private int _skipScore;
        [SerializeField]
        private string _skipAskClipName;
        [SerializeField]
        private string _giveUpClipName;
        [SerializeField]
        private string _giveUpBalanceClipName;
        [SerializeField]
        private CardColorClipName[] _cardColorClipNames;
        [SerializeField]
        private string _pairClipName;
        [SerializeField]
        private string _tractorClipName;
        [SerializeField]
        private string _shuaiClipName;
        [SerializeField]
        private ScoreRankClipName[] _scoreRankClipNames;
	
        protected override AudioSource GetPlayerAudioSource () {
            return _playerAudioSrc;
        }

		void Start()
		{
			// The scene opens on background index 0, the waiting music; PlayBgm(false) switches to
			// index 1.
			PlayBgm (true);
		}

		public void PlayBgm( bool isWaiting )
		{
            if (isWaiting)
            {
                playBackground(0);
            }
            else
            {
                playBackground(1);
            }
		}

		public void PlayDealCards()
		{
			// This uses the third entry of _outCardsClips, so that array needs at least three
			// clips.
			playOneShot (m_SystemAudio, _outCardsClips[2]);
		}

		public void PlayAskingScore()
		{
			playOneShot (m_SystemAudio, _askScoreClip);
		}

		public void PlayChoosingHost()
		{
			playOneShot (m_SystemAudio, _chooseHostClip);
		}

		public void PlayPickingBaseCards()
		{
			playOneShot (m_SystemAudio, _pickBaseCardsClip);
		}

		public void PlayResultSfx( bool isWin )
		{
			playOneShot (m_SystemAudio, isWin ? _winResultClip : _loseResultClip);
		}

		public void PlayBalanceSfx( bool isWin )
		{
			playOneShot (m_SystemAudio, isWin ? _winBalanceClip : _loseBalanceClip);
		}
        	
	    public void PlayGotScore()
        {
	    	playOneShot(m_SystemAudio, _gotScoreClip);
	    }
	
	    public void PlayRankUp()
        {
		    playOneShot(m_SystemAudio, _rankUpClip);
	    }

		public void PlayOutCards( int level )
		{
			// level indexes _outCardsClips directly and must lie within the array.
			playOneShot (m_SystemAudio, _outCardsClips [level]);
		}

		public void PlayShuaiError()
		{
			playOneShot (m_SystemAudio, _shuaiErrorClip);
		}

        public void PlayGiveUpBgm()
        {
            playOneShot(m_SystemAudio, _giveUpBgmClip);
        }

        public void PlayChongGuanFx()
		{
            playOneShot(m_SystemAudio, _chongGuanFxClip);
		}

		public void PlayChooseHostClick()
		{
			playOneShot (m_SystemAudio, _chooseHostClickClip);
		}

        private AudioClip GetPlayerClip( PlayerVoiceInfo voice, string clipName )
        {
            string sex = voice.sex == TSex.sxFemale ? _femaleFolder : _maleFolder;
            // With the default folders, a female voice asking for clip "pair" loads
            // "SDHAudio/Female/pair". Trimming keeps stray slashes in the fields from doubling the
            // separators.
            string p = string.Join("/", _rootFolder.Trim( '/' ), sex.Trim( '/' ), clipName.Trim( '/' ) );
            var result = Resources.Load<AudioClip>( p );
            // A missing clip is logged, and null is still returned to the caller.
            if (result == null)
            {
                PrettyLog.Error("Cannot find clip: {0} of {1}", clipName, voice.sex);
            }
            return result;
        }

        public void PlayAskScore(int score, PlayerVoiceInfo voice)
        {
            if (score < _skipScore)
            {
                return;
            }
            // With _skipScore at 80, a bid of 75 is silent, 80 plays the skip clip, and 85 loads
            // the clip named "85".
            var ap = score > _skipScore ? score.ToString() : _skipAskClipName;
            playOneShot(_playerAudioSrc, GetPlayerClip( voice, ap ));
        }

        private void PlayColorClip( TCardHostType color, CardColorClipName.Phase phase, PlayerVoiceInfo voice )
        {
            // An entry qualifies only if its forPhases holds every bit of phase and its type
            // equals color; the earliest such entry wins.
            var ccn = _cardColorClipNames.FirstOrDefault( c => (c.forPhases & phase) == phase &&  c.type == color);
            if (ccn == null)
            {
                PrettyLog.Error("Cannot find color clip name: {0} for {1}", color, phase);
                return;
            }
            playOneShot(_playerAudioSrc, GetPlayerClip( voice, ccn.clipName ));
        }

        public void PlayChoostHost(TCardHostType color, PlayerVoiceInfo voice)
        {
            PlayColorClip(color, CardColorClipName.Phase.ChoosingHost, voice);
        }

        public void PlayOutColor(TCardHostType color, PlayerVoiceInfo voice)
        {
            PlayColorClip(color, CardColorClipName.Phase.Playing, voice);
        }

        public void PlayGiveUp(PlayerVoiceInfo voice)
        {
            playOneShot(_playerAudioSrc, GetPlayerClip( voice, _giveUpClipName ));
        }

        public void PlayGiveUpBalance(PlayerVoiceInfo voice)
        {
            playOneShot(_playerAudioSrc, GetPlayerClip( voice, _giveUpBalanceClipName ));
        }

        public void PlayPair(PlayerVoiceInfo voice)
        {
            playOneShot(_playerAudioSrc, GetPlayerClip( voice, _pairClipName ));
        }

        public void PlayTractor(PlayerVoiceInfo voice)
        {
            playOneShot(_playerAudioSrc, GetPlayerClip( voice, _tractorClipName ));
        }
        public void PlayShuai(PlayerVoiceInfo voice)
        {
            playOneShot(_playerAudioSrc, GetPlayerClip( voice, _shuaiClipName ));
        }

        public void PlayScoreRank(ScoreRank rank, int level, PlayerVoiceInfo voice)
        {
            // Order in _scoreRankClipNames matters: an Invalid-rank entry matches any rank with
            // the same level, so it can shadow a more specific entry placed later.
            var ccn = _scoreRankClipNames.FirstOrDefault(c => c.IsMatch(rank, level));
            if (ccn == null )
            {
                PrettyLog.Error("cannot find rank clip name: {0}", rank);
                return;
            }
            playOneShot(_playerAudioSrc, GetPlayerClip( voice, ccn.clipName ));
        }

        private DialectManager m_DialectManager;

        protected override void Awake()
        {
            base.Awake();
            m_DialectManager = new DialectManager();
        }

        public override float playTrashTalk(TSex sex, string regionID, string talkId)
        {
            // The clip is chosen by sex and region under the XianHua/ prefix; the returned length
            // is its duration in seconds.
            var ac = m_DialectManager.getAudio(sex, regionID, "XianHua/" + talkId);
            playOneShot(_playerAudioSrc, ac);
            return ac.length;
        }

        public override float getTrashTalkDuration(TSex sex, string regionId, string talkId)
        {
            // Looks up the same clip as playTrashTalk without playing it and returns only its
            // length.
            return m_DialectManager.getAudio(sex, regionId, "XianHua/" + talkId).length;
        }

    }
}
