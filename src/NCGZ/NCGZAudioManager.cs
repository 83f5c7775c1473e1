/*
 * Plays NCGZ sound effects and seat voices in response to card commands, plus background music and
 * dialect trash-talk clips. OnCardCmds skips history commands and passes each move to
 * PlayCardMoveAudio, which picks an effect from the card count and then a voice from the move's
 * CardsAlias. _prevAlias is the state shared across moves: repeating the previous alias plays a
 * random larger line instead of the alias clip, and ResetAlias clears it. Awake must run before
 * playTrashTalk or getTrashTalkDuration, because it creates the DialectManager they use.
 */
using Common;
using UnityEngine;

namespace NCGZ
{
    public class NCGZAudioManager : PokerAudioManager<NCGZAudioManager>
    {
        [SerializeField]
        private AudioClip _gotScoreClip;
        [SerializeField]
        private AudioClip _dunOutClip;
        [SerializeField]
        private AudioClip _dunFxClip;
        /// <summary>
        /// One name is picked at random on each call and resolved for the seat through
        /// FindVoiceClip; _largerClipNames is used the same way.
        /// </summary>
        [SerializeField]
        private string[] _passClipNames;
        [SerializeField]
        private string[] _largerClipNames;
        [SerializeField]
        private string _singleClipName;
        [SerializeField]
        private string _pairClipName;
        [SerializeField]
        private string _tripleClipName;
        [SerializeField]
        private string _bombClipName;
        [SerializeField]
        private string _dunClipName;

        /// <summary>
        /// Alias of the last voiced play; it is compared in PlayCardAliasVoice and cleared by
        /// ResetAlias.
        /// </summary>
        private CardsAlias _prevAlias;
        /// 方言
        DialectManager m_DialectManager;



        // Use this for initialization
        void Start()
        {
            PlayBgm(true);
        }

        public override void startGame()
        {
        }

        public void PlayGotScore()
        {
            playOneShot(m_SystemAudio, _gotScoreClip);
        }

        public void PlayDunOut()
        {
            playOneShot(m_SystemAudio, _dunOutClip);
        }

        public void PlayDunFx()
        {
            playOneShot(m_SystemAudio, _dunFxClip);
        }

        public void PlayPass(GameBase.TSeatType seat)
        {
            var clipName = this.RandomItem(_passClipNames);
            playOneShot(_playerAudioSrc, FindVoiceClip(seat, clipName));
        }

        public void PlayLarger(GameBase.TSeatType seat)
        {
            var clipName = this.RandomItem(_largerClipNames);
            playOneShot(_playerAudioSrc, FindVoiceClip(seat, clipName));
        }

        public void PlayVoiceByClipName(string clipName, GameBase.TSeatType seat)
        {
            playOneShot(_playerAudioSrc, FindVoiceClip(seat, clipName));
        }

        public void ResetAlias()
        {
            _prevAlias = CardsAlias.Null;
        }

        public void OnCardCmds(Components.Card.CardCmds cmds)
        {
            // History commands produce no sound.
            if (cmds.isHistory)
            {
                return;
            }

            foreach (var move in cmds.moves)
            {
                PlayCardMoveAudio(move);
            }
        }

        private void PlayCardMoveAudio(Components.Card.CardMove move)
        {
            switch (move.action)
            {
                case Components.Card.CardAction.Deal:
                    // A deal plays the dealing sound for 1.5 seconds through a coroutine and plays
                    // no voice.
                    StartCoroutine(PlayDealCardsForSecondsCo(1.5f));
                    return;

                case Components.Card.CardAction.Out:
                    break;

                default:
                    return;
            }

            var length = (move.cards == null ? 0 : move.cards.Length);
            if (length == 0)
            {
                return;
            }

            // Seven or more cards, the normal dun size in the shared setting, play the dun-out
            // effect. Plays of 4 to 6 cards use out-cards variant 1, and smaller plays use variant
            // 0.
            if (length >= 7)
            {
                PlayDunOut();
            }
            else
            {
                var idx = (length < 4 ? 0 : 1);
                PlayOutCards(idx);
            }

            if (move.action == Components.Card.CardAction.Out)
            {
                // cardsInfo and srcIndex are cast directly to CardsAlias and seat, so the sender
                // must store them in those encodings.
                PlayCardAliasVoice((CardsAlias)move.cardsInfo, (GameBase.TSeatType)move.srcIndex);
            }

        }

        private void PlayCardAliasVoice(CardsAlias alias, GameBase.TSeatType seat)
        {
            // The same alias as last time plays a larger line and leaves _prevAlias unchanged. Any
            // other alias is recorded, and an alias with no case below, such as Null, plays no
            // voice.
            if (alias == _prevAlias)
            {
                PlayLarger(seat);
                return;
            }

            _prevAlias = alias;
            switch (alias)
            {
                case CardsAlias.Single:
                    PlayVoiceByClipName(_singleClipName, seat);
                    break;

                case CardsAlias.Pair:
                    PlayVoiceByClipName(_pairClipName, seat);
                    break;

                case CardsAlias.Triple:
                    PlayVoiceByClipName(_tripleClipName, seat);
                    break;

                case CardsAlias.Boomb:
                    PlayVoiceByClipName(_bombClipName, seat);
                    break;

                case CardsAlias.Dun:
                    PlayVoiceByClipName(_dunClipName, seat);
                    break;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            m_DialectManager = new DialectManager();
        }

        public override float playTrashTalk( GameBase.TSex sex, string regionID, string talkId )
        {
            // The clip is looked up by sex, region and the talk id under XianHua/; the returned
            // value is the clip's length in seconds.
            AudioClip clip = m_DialectManager.getAudio(sex,regionID ,"XianHua/"+ talkId );
            playOneShot( _playerAudioSrc, clip );
            return clip.length;
        }

        public override float getTrashTalkDuration( GameBase.TSex sex, string regionID, string talkId )
        {
             // Loads the same clip as playTrashTalk only to read its length, without playing it.
             return  m_DialectManager.getAudio(sex ,regionID , "XianHua/" + talkId).length;
        }
    }
}
