/*
 * Extends a game room character with card state: a list of cards still held, a map from round
 * number to the cards played in that round, and the highest round recorded. Cards are added as a
 * hand, removed as they are played, and played cards are filed per round by addOutCards. reset and
 * correctInfo run their base versions and then wipe this card state, while deepCopy and assign
 * carry it over to another instance.
 */
using System;
using System.Collections.Generic;

namespace GameBase
{
    using ChinesePokerAI;

    public class PokerRoomCharacter : TGameRoomCharacter
    {
        private int m_LastRound;

        /// <summary>
        /// 这是建立在每轮玩牌都会存储牌的基础上
        /// 玩家只要乱底或者提前洗牌，都会影响此变量的值
        /// </summary>
        public int LastRound { get { return m_LastRound; } }


        public override void reset()
        {
            base.reset();
            Reset();
        }

        public void Reset()
        {
            m_RemainCards.Clear();
            m_OutCards.Clear();
            m_LastRound = 0;
        }

        public override TCharacterBase deepCopy()
        {
            var chr = new PokerRoomCharacter();
            chr.assign(this);
            return chr;
        }

        public override void assign(TCharacterBase src)
        {
            PokerRoomCharacter psrcChr = null;

            // Null or self assignment does nothing. When src is some other character type, the
            // card state restored is a copy of this object's own, so only the base fields change.
            if (src != null && src != this)
            {
                if (src is PokerRoomCharacter)
                {
                    psrcChr = (PokerRoomCharacter) src;
                }
                else
                {
                    psrcChr = (PokerRoomCharacter)deepCopy();
                }

                base.assign(src);
                restoreInfo(psrcChr);
            }
        }

        protected virtual void restoreInfo(PokerRoomCharacter chr)
        {
            // The list is copied, but the dictionary copy shares the per-round card arrays with
            // the source.
            m_RemainCards = new List<ChinesePokerAI.TCardNo>(chr.m_RemainCards);
            m_OutCards = new Dictionary<int, TCardNo[]>(chr.m_OutCards);
            // Recomputed as the largest round key; with no out cards, or only negative keys, it
            // stays 0.
            m_LastRound = 0;

            m_OutCards.Keys.ForEach(r => {
                m_LastRound = r > m_LastRound ? r : m_LastRound;
            });
        }

        public override void correctInfo()
        {
            base.correctInfo();
            Reset();
        }


        public bool addCards(TCardNo[] cards)
        {
            if (cards == null || cards.Length <= 0)
                return false;

            // Duplicates are kept; false is returned only for a null or empty array.
            m_RemainCards.AddRange(cards);
            return true;
        }

        public int delCards(TCardNo[] cards)
        {
            int delCounts = 0;
            if (cards != null)
            {
                for (int i = 0; i < cards.Length; ++i)
                {
                    int idx = m_RemainCards.IndexOf(cards[i]);
					if (idx == -1) {
						// A card not in hand consumes a crBack entry instead. Example: hand {A,
						// crBack, crBack} with delete {A, B} removes A and one crBack and returns
						// 2.
						idx = m_RemainCards.IndexOf(TCardNo.crBack);
					}
                    if (idx != -1)
                    {
                        m_RemainCards.RemoveAt(idx);
                        delCounts++;
                    }
                }
            }

            return delCounts;
        }

        public TCardNo[] remainCards
        {
            get
            {
                // Returns a new array, so callers cannot change the hand through it.
                return m_RemainCards.ToArray();
            }
        }

        public bool isExistCard(TCardNo cardNo)
        {
            if (m_RemainCards.Count <= 0)
                return false;

            if (m_RemainCards.IndexOf(cardNo) == -1)
                return false;

            return true;
        }

        public int getCardIndex(TCardNo cardNo)
        {
            var index = m_RemainCards.IndexOf(cardNo);

            return index;
        }

        public void clearCards()
        {
            m_RemainCards.Clear();
        }

        public int remainCardCount
        {
            get
            {
                return m_RemainCards.Count;
            }
        }

        public void addOutCards(int round, TCardNo[] cards)
        {
            m_LastRound = round > m_LastRound ? round : m_LastRound;
            // Recording the same round again replaces its cards; the array itself is stored, not
            // copied.
            m_OutCards[round] = cards;
        }

        public TCardNo[] getOutCardsByRound(int round)
        {
            TCardNo[] cards = null;

            m_OutCards.TryGetValue(round, out cards);
            return cards;
        }

        public List<TCardNo> getAllOutCards()
        {
            var allOutCards = new List<TCardNo>();
            // Rounds come in Dictionary enumeration order, which is not guaranteed to follow round
            // numbers.
            foreach (var e in m_OutCards)
            {
                allOutCards.AddRange(e.Value);
            }
            return allOutCards;
        }

        public List<TCardNo> getAllCards()
        {
            // Out cards come first, then the cards still held.
            List<TCardNo> allCards = getAllOutCards();
            allCards.AddRange(remainCards);
            return allCards;
        }

        private List<TCardNo> m_RemainCards = new List<TCardNo>();

        private Dictionary<int, TCardNo[]> m_OutCards = new Dictionary<int, TCardNo[]>();
    }
}
