/*
 * Plays the voices and effect sounds of this card game on top of the shared PokerAudioManager
 * singleton. Voice lines are stored as serialized name strings. Each is passed with the seat to
 * FindVoiceClip and played on _playerAudioSrc. Effect sounds are serialized AudioClips played on
 * m_SystemAudio. Callers map game events to sounds: bid values, card moves, combo types,
 * DaoFanType choices and remaining-card warnings. Background music starts in Start, and Awake
 * creates the DialectManager used for taunt clips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Assertions;
using GameBase;
using Components.Card;
using SysSocket;
using Common;

namespace DDZ.View
{

	public class DDZAudioSourceMgr : PokerAudioManager<DDZAudioSourceMgr>
    { 
		/// <summary>
		/// An as-cast of the base instance(), so it is null if the singleton is of another type.
		/// </summary>
		public static DDZAudioSourceMgr Instance => instance() as DDZAudioSourceMgr; 

		/// <summary>
		/// These fields are names handed to FindVoiceClip together with a seat, not clips
		/// themselves.
		/// </summary>
		[Header("======叫分======"), SerializeField]
		private string _buJiao;
		[SerializeField]
		private string _yiFen;
		[SerializeField]
		private string _liangFen;
		[SerializeField]
		private string _sanFen;
		[SerializeField]
		private string _buYao;

		[Header("======牌声======"), SerializeField]
		private string _sanZhang;
		[SerializeField]
		private string _dui;
		[SerializeField]
		private string _feijidaichibang;
		[SerializeField]
		private string _huojian;
		[SerializeField]
		private string _sanshun;
		[SerializeField]
		private string _shuangshun;
		[SerializeField]
		private string _shun;
		[SerializeField]
		private string _zhadan;

		[Header("======倒反跟======"), SerializeField]
		private string _dao;
		[SerializeField]
		private string _fan;
		[SerializeField]
		private string _gen;

		[Header("======剩余手牌提示======"), SerializeField]
		private string _yizhang;
		[SerializeField] 
		private string _liangzhang;
		[SerializeField]
		private string _sanzhang;

		/// <summary>
		/// Unlike the voice names above, these are clips played directly on m_SystemAudio with no
		/// seat lookup.
		/// </summary>
		[Header("======特效音效======="), SerializeField]
		private AudioClip _bombSfx;
		[SerializeField]
		private AudioClip _aircraftSfx;
		[SerializeField]
		private AudioClip _rocketSfx;

		[SerializeField]
		private AudioClip _springSfx;

		[SerializeField]
		private AudioClip _winFireworks;

		private DialectManager m_DialectManager;

		private void Start()
        {
			PlayBgm(true);
		}

		/// <summary>
		/// Score 0 plays _buJiao, 1 _yiFen, 2 _liangFen and 3 _sanFen. Any other value plays
		/// nothing.
		/// </summary>
		public void playJiaoFen(TSeatType seat, int score)
		{
			switch (score)
			{
				case 0:
					playOneShot(_playerAudioSrc, FindVoiceClip(seat, _buJiao));
					break;
				case 1:
					playOneShot(_playerAudioSrc, FindVoiceClip(seat, _yiFen));
					break;
				case 2:
					playOneShot(_playerAudioSrc, FindVoiceClip(seat, _liangFen));
					break;
				case 3:
					playOneShot(_playerAudioSrc, FindVoiceClip(seat, _sanFen));
					break;
				default:
					break;
			}
		}
        
		public void OnCardCmds(CardCmds cmds)
		{
			// Replays return before any move is processed, so they stay silent. Otherwise each
			// move gets its sound in list order.
			if (cmds.isHistory) return; //录像回放不需要音效
			foreach (var move in cmds.moves)
			{
				PlayCardMoveAudio(move);
			}
		}

		private void PlayCardMoveAudio(CardMove move)
		{
			switch (move.action)
			{
				case CardAction.Deal:
					// The deal sound runs for 1.5 seconds in a coroutine on this component.
					StartCoroutine(PlayDealCardsForSecondsCo(1.5f));
					break;
				case CardAction.GetBase:
					PlayOutCards(1);
					break;
				case CardAction.DisCard:
					// The level comes from the number of cards: 0 or 1 card gives level 0, 2 to 5
					// give level 1, and more than 5 give level 2. For example, 8 cards give level
					// 2. Null cards count as 5, which gives level 1.
					int cardLevel = 0;
					var cardCnt = move.cards == null ? 5 : move.cards.Length; //随意给个数量吧
					if (cardCnt > 1 && cardCnt <= 5)
					{
						cardLevel = 1;
					}
					else if (cardCnt > 5)
					{
						cardLevel = 2;
					}

					PlayOutCards(cardLevel);
					break;
			}
		}

		public void PlayCardAliasVoice(OutComboType alias, TSeatType seat)
		{
			// Both wing and pair variants of TriplesWithWings and TriplesWithPairs share one voice
			// line. Any combo type without a case plays no voice.
			switch (alias)
			{
				case OutComboType.Pair: // 对子
					PlayDui(seat);
					break;

				case OutComboType.Triple: // 三条
					PlaySanZhang(seat);
					break;
				case OutComboType.Bomb: // 炸弹
					PlayZhaDan(seat);
					break;
				case OutComboType.Rocket: // 火箭
					PlayHuojian(seat);
					break;
				case OutComboType.Straight: // 单顺子
					PlayShun(seat);
					break;
				case OutComboType.TriplesWithWings: // 飞机带翅膀
				case OutComboType.TriplesWithPairs: // 飞机带对子
					PlayFeijidaichibang(seat);
					break;
				case OutComboType.PairStraight: // 双顺
					PlayShuangshun(seat);
					break;
				case OutComboType.TripleStraight: // 三顺
					PlaySanshun(seat);
					break;
			}
		}

		/// <summary>
		/// Each helper below resolves its clip name for the given seat through FindVoiceClip and
		/// plays the result on _playerAudioSrc.
		/// </summary>
		public void PlayBuYao(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _buYao));
		}

		/// <summary>
		/// Uses _sanZhang, which is the triple-combo voice. PlaySanzhang further down uses
		/// _sanzhang, which is the three-cards-left warning.
		/// </summary>
		public void PlaySanZhang(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _sanZhang));
		}

		public void PlayDui(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _dui));
		}

		public void PlayFeijidaichibang(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _feijidaichibang));
		}

		public void PlayHuojian(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _huojian));
		}

		public void PlaySanshun(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _sanshun));
		}

		public void PlayShuangshun(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _shuangshun));
		}

		public void PlayShun(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _shun));
		}

		public void PlayZhaDan(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _zhadan));
		}

		public void PlayDao(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _dao));
		}

		public void PlayFan(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _fan));
		}

		public void PlayGen(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _gen));
		}

		/// <summary>
		/// The three remaining-card warnings below are called by CardCountView when a seat's count
		/// reaches 1, 2 or 3.
		/// </summary>
		public void PlayYizhang(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _yizhang));
		}
		
		public void PlayLiangzhang(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _liangzhang));
		}
		
		public void PlaySanzhang(TSeatType seat)
		{
			playOneShot(_playerAudioSrc, FindVoiceClip(seat, _sanzhang));
		}

        // on speccial card requset.
        public void OnCardSfx(CardSfxRequest sfxReq) {
            // Runs in a coroutine so the optional delay can be waited out without blocking.
            StartCoroutine(CardSfxOnCardsInfoCo(sfxReq));
        }

        private IEnumerator CardSfxOnCardsInfoCo(CardSfxRequest sfxReq)
        {
            // The wait happens only when the delay is positive. cardsInfo is then read as an
            // OutComboType. Bomb, both triple-with combos and Rocket each have an effect, and
            // other types play none.
            if(sfxReq.delay>0f) {
                yield return new WaitForSeconds(sfxReq.delay);
            }
            var type = (OutComboType)sfxReq.cardsInfo;
            switch(type) {
                case OutComboType.Bomb: PlayBombSfx(); break;
                case OutComboType.TriplesWithWings:
                case OutComboType.TriplesWithPairs: PlayAircraftSfx(); break;
                case OutComboType.Rocket: PlayRocketSfx(); break;
            }
        }

		public void PlayBombSfx()
		{
			// Effect sounds go to m_SystemAudio, apart from the seat voices on _playerAudioSrc.
			playOneShot(m_SystemAudio, _bombSfx);
		}

        public void PlayAircraftSfx()
        {
            playOneShot(m_SystemAudio, _aircraftSfx);
        }

		public void PlayRocketSfx()
		{
			playOneShot(m_SystemAudio, _rocketSfx);
		}

		public void PlaySpringSfx()
		{
			playOneShot(m_SystemAudio, _springSfx);
		}

		public void PlayWinFireworks()
		{
			playOneShot(m_SystemAudio, _winFireworks);
		}

		protected override void Awake()
        {
            base.Awake();
            // Created here so that playTrashTalk and getTrashTalkDuration have a manager to query.
            m_DialectManager = new DialectManager();
        }

        public override float playTrashTalk(TSex sex, string regionID, string talkId)
        {
            // Clips are looked up under the "XianHua/" prefix. The method returns the clip length
            // in seconds, or 0 when no clip is found.
            var clip = m_DialectManager.getAudio(sex, regionID, "XianHua/" + talkId);
            playOneShot(_playerAudioSrc, clip);
            return (clip == null)? 0 : clip.length;
        }

        public override float getTrashTalkDuration(TSex sex, string regionId, string talkId)
        {
            // Same lookup as playTrashTalk, but it only measures the clip and plays nothing.
            var clip = m_DialectManager.getAudio(sex, regionId, "XianHua/" + talkId);
            return (clip == null)? 0 : clip.length;
        }
    }
}
