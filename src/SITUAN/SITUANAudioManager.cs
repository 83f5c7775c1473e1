/*
 * Plays the sounds of a four-seat card game. System effects go through m_SystemAudio. Per-seat
 * voice lines are built as "folder/number" region strings, resolved by FindRegionClip and played
 * with playOneShot. Card plays, passes, declarations, show-hand replies and quick questions and
 * answers each turn their input into a region number, sometimes choosing at random between close
 * variants. Trash talk relies on the DialectManager created in Awake, so it cannot be used before
 * Awake has run.
 */
using System;
using System.Linq;
using UnityEngine;
using GameBase;
using Nornerio.Match3.Audio;
using Common;
using ChinesePokerAI;
using SITUAN.Comm;

namespace SITUAN
{
    public class SITUANAudioManager : PokerAudioManager<SITUANAudioManager>
    {
        #region Serialized Audio Sources and Clips
        [Tooltip("四家玩家说话的音源")]
        [SerializeField]
        UnityEngine.AudioSource[] playerAudioSource;

        [Header("系统音效")]

        [SerializeField]
        UnityEngine.AudioClip showDunClip;
        [SerializeField]
        UnityEngine.AudioClip flyHeartClip;
        [SerializeField]
        UnityEngine.AudioClip outCardClip;
        [SerializeField]
        UnityEngine.AudioClip bombClip;
        [SerializeField]
        UnityEngine.AudioClip getPointClip;
        [SerializeField]
        UnityEngine.AudioClip winClip;
        [SerializeField]
        UnityEngine.AudioClip LoseClip;
        [SerializeField]
        UnityEngine.AudioClip winSmileMan;
        [SerializeField]
        UnityEngine.AudioClip winSmileWoman;
        #endregion
        private DialectManager m_DialectManager;

        /// <summary>
        /// The seat argument is ignored, so every seat's voice plays through the one shared
        /// _playerAudioSrc and not through the serialized playerAudioSource array.
        /// </summary>
        UnityEngine.AudioSource getSeatAudioSource(TSeatType seat)
        {
            return _playerAudioSrc;
        }
        
        protected override void Awake()
        {
            base.Awake();

            // Created after base.Awake; playTrashTalk and getTrashTalkDuration dereference it, so
            // they need Awake to have run.
            m_DialectManager = new DialectManager();
        }
        // Use this for initialization
        void Start()
        {
            PlayBgm(true);
        }
        #region System Sounds
        public void playShowDun()
        {
            playOneShot(m_SystemAudio, showDunClip);
        }

        public void playFlyHeart()
        {
            playOneShot(m_SystemAudio, flyHeartClip);
        }
        public void playBomb()
        {
            playOneShot(m_SystemAudio, bombClip);
        }

        public void playOutCard()
        {
            playOneShot(m_SystemAudio, outCardClip);
        }

        public void playGetPoint()
        {
            playOneShot(m_SystemAudio, getPointClip);
        }

        public void playWin()
        {
            playOneShot(m_SystemAudio, winClip);
        }

        public void playLose()
        {
            playOneShot(m_SystemAudio, LoseClip);
        }
        #endregion

        /// <summary>
        /// 播放出牌音效，牌型简单的牌直接播放，牌型复杂的根据牌张数播放相应类型的播报（若牌型接近，则随机选两个类型中的一个播放）
        /// </summary>
        /// <param name="seat"></param>
        /// <param name="cards"></param>
        public void PlayOutCards(TSeatType seat, TCardNo[] cards)
        {
            int count = cards.Length;
            // Type 1 is the default, so a single ordinary card gives region "1/1".
            int type = 1;
            if (count == 1)
            {
                if (cards[0] == TCardNo.crBlackJoker)
                {
                    type = 2;
                }
                else if (cards[0] == TCardNo.crRedJoker)
                {
                    type = 3;
                }
            }
            else if (count == 2)
            {
                // Two black jokers give "2/1". Any other pair picks 2 or 3, because the int
                // overload of Random.Range excludes its upper bound.
                if (cards[0] == TCardNo.crBlackJoker
                    && cards[1] == TCardNo.crBlackJoker)
                {
                    type = 1;
                }
                else
                {
                    type = UnityEngine.Random.Range(2, 4);
                }
            }
            else if (count == 3)
            {
                // Three black jokers give "3/3"; any other three-card play picks one of 1, 2 or 4.
                if (cards.All(c=>c == TCardNo.crBlackJoker))
                {
                    type = 3; //飞出小王
                }
                else
                {
                    int[] typeReplace = new int[]{ 1, 2, 4 };
                    type = typeReplace[UnityEngine.Random.Range(0, typeReplace.Length)];
                }
            }
            else if (count <= 5)
            {
                // This branch takes 4 and 5 cards, and also an empty array, for which All returns
                // true and the region becomes "4/1". Plays whose values are all 53 or above get
                // type 1.
                if (cards.All(c => (int)c >= 53))
                {
                    type = 1; //飞出双王
                }
                else
                {
                    type = UnityEngine.Random.Range(2, 4);
                }
                // Forcing count to 4 makes five-card plays reuse the four-card folder, so 5 cards
                // give "4/2" or "4/3".
                count = 4;
            }
            else if(count==6)
            {
                type = 1;
            }
            else if(count==7)
            {
                // Seven cards give "7/1" or "7/2".
                type = UnityEngine.Random.Range(1, 3);
            }
            else if(count>7)
            {
                //8个牌及以上的都转为7个牌的播报
                type = (count -5);
                // Plays longer than seven cards map to type count minus 5 in folder 7; for
                // example, 9 cards give "7/4".
                count = 7;
            }

            string region = string.Format("{0}/{1}", count, type);
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
	    }

        #region Control Buttons
        public void PlayPass(TSeatType seat)
        {
            // Random.Range(1, 4) yields 1 to 3, so a pass picks one of guopai/1 to guopai/3.
            string region = string.Format("guopai/{0}", UnityEngine.Random.Range(1, 4));
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }

        public void PlayBaoPai(TSeatType seat)
        {
            string region = string.Format("baopai/{0}", UnityEngine.Random.Range(1, 4));
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }
        
        public void PlayBaoPaiCount(TSeatType seat, int count)
        {
            // The count is clamped to 1–11 and then subtracted from 15. A count of 1 gives
            // baopai/14, 11 or more gives baopai/4, and zero or negative counts behave like 1.
            // This keeps these clips apart from baopai/1–3 used by PlayBaoPai and baopai/15 used
            // by PlayBaoPaiAsk.
            string region = string.Format("baopai/{0}", 15 - Mathf.Clamp(count, 1, 11));
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }

        public void PlayBaoPaiAsk(TSeatType seat)
        {
            string region = string.Format("baopai/{0}", 15);
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }

        public void PlayLiangPai(TSeatType seat, ShowHandCardType type)
        {
            // An index of 0 means no clip is played, so any ShowHandCardType other than request,
            // accept or deny is silent. Number 3 belongs to the single-argument overload.
            int index = 0;
            if (type == ShowHandCardType.request)
            {
                index = 1;
            }
            else if(type == ShowHandCardType.accept)
            {
                index = 2;
            }
            else if(type == ShowHandCardType.deny)
            {
                index = 4;
            }
            if(index != 0)
            {
                string region = string.Format("liangpai/{0}", index);
                playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
            }
        }

        public void PlayLiangPai(TSeatType seat)
        {
            string region = string.Format("liangpai/{0}", 3);
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }

        public void PlayShuangGuan(TSeatType seat)
        {
            string region = string.Format("qita/1");
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }

        public void PlayPingShou(TSeatType seat)
        {
            string region = string.Format("qita/2");
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }

        public void PlayDuanXian(TSeatType seat)
        {
            string region = string.Format("qita/3");
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }

        public void PlayTaoPao(TSeatType seat)
        {
            string region = string.Format("qita/4");
            playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }
        #endregion

        #region POP
        /// <summary>
        /// Each question id lists candidate clip numbers under "wen/"; entries with two numbers are
        /// chosen at random.
        /// </summary>
        private static readonly int[][] questionIndex = {
            new int[]{ 10, 11  },
            new int[]{ 3       },
            new int[]{ 9       },
            new int[]{ 8       },
            new int[]{ 7       },
            new int[]{ 4       },
            new int[]{ 5       },
            new int[]{ 6       },
            new int[]{ 25      },
            new int[]{ 23, 24  }
        };
        /// <summary>
        /// Answer ids 0 to 10 map to "wen/" clip numbers and share that folder with the questions.
        /// </summary>
        private static readonly int[] answerIndex = { 22, 19, 18, 17, 16, 15, 14, 12, 13, 20, 21};


        public float PlayPopQuestion(TSeatType seat, int question)
        {
            // An out-of-range id logs an error and returns 0 instead of playing anything.
            if (question < 0 || question >= questionIndex.Length)
            {
                PrettyLog.Error("Unknown Question Type:" + question);
                return 0;
            }
            int[] candidates = questionIndex[question];
            // With one candidate it is used directly. Otherwise the exclusive Random.Range picks
            // one, so question 0 plays wen/10 or wen/11.
            string region = string.Format("wen/{0}", candidates.Length == 1 ? candidates[0] : candidates[UnityEngine.Random.Range(0, candidates.Length)]);
            return playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }

        public float PlayPopAnswer(TSeatType seat, int answer)
        {
            if (answer < 0 || answer >= answerIndex.Length)
            {
                PrettyLog.Error("Unknown Question Type:" + answer);
                return 0;
            }
            int index = answerIndex[answer];
            string region = string.Format("wen/{0}", index);
            return playOneShot(getSeatAudioSource(seat), FindRegionClip(seat, region));
        }
        #endregion

        public void playWinSmile(TSeatType seat)
        {
            var voice = GetVoice(seat);
            // The clip is chosen from the seat's voice sex; any sex other than sxMale gets the
            // woman's clip.
            playOneShot(getSeatAudioSource(seat), voice.sex == TSex.sxMale ? winSmileMan : winSmileWoman);
        }

        public override float playTrashTalk(TSex sex, string regionID, string talkId)
        {
            // The talk id is looked up under the "XianHua/" prefix for the given sex and region.
            var clip = m_DialectManager.getAudio(sex, regionID, "XianHua/" + talkId);
            playOneShot(_playerAudioSrc, clip);
            // The clip's length is returned so the caller can time the speech.
            return clip.length;
        }

        public override float getTrashTalkDuration(TSex sex, string regionId, string talkId)
        {
            // Loads the same clip as playTrashTalk but only reads its length, without playing it.
            return m_DialectManager.getAudio(sex, regionId, "XianHua/" + talkId).length;
        }
    }
}
