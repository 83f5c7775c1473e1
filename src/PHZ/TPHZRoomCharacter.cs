/*
 * Extends the room character with this game's per-player data: WinFan, ChangeMoney and the list of
 * cards still held. assign, reset and correctInfo keep that data in step with the base character's
 * copy and reset steps. restoreInfo copies the data between characters. The card methods add,
 * remove and report the held cards, and removal falls back to scBack entries.
 */
using UnityEngine;
using GameBase;
using System.Collections.Generic;

namespace PHZ
{
    public class TPHZRoomCharacter : TGameRoomCharacter
    {
        public int WinFan;
        public int ChangeMoney;
        public List<ScripCardType.TScripCardNo> m_RemainCards = new List<ScripCardType.TScripCardNo>();
        /// <summary>
        /// When src is another room character, this copies the base fields and then the game fields
        /// from it. A plain base character gets a copy of this object as the restore source, so the
        /// game fields keep their current values. A null src or src equal to this leaves everything
        /// unchanged.
        /// </summary>
        public override void assign(TCharacterBase src)
        {
            TPHZRoomCharacter tmpLandlordRoomChr = null;
            if (src != null)
            {
                if (!object.ReferenceEquals(src, this))
                {
                    if (src is TPHZRoomCharacter)
                    {
                        tmpLandlordRoomChr = (TPHZRoomCharacter)src;
                    }
                    else
                    {
                        // A copy, since base.assign resets this object (and its cards).
                        tmpLandlordRoomChr = new TPHZRoomCharacter();
                        tmpLandlordRoomChr.restoreInfo(this);
                    }

                    // The order matters: base fields go first and game fields last, because
                    // restoring first would be undone by base.assign.
                    base.assign(src);
                    restoreInfo(tmpLandlordRoomChr);
                }
            }
        }
        /// <summary>
        /// Returns this object itself and makes no copy.
        /// </summary>
        public override TCharacterBase deepCopy()
        {
            return this;
        }

        /// <summary>
        /// Only the card list is cleared, so WinFan and ChangeMoney keep their values through reset
        /// and correctInfo.
        /// </summary>
        private void ClearInfo()
        {
            m_RemainCards.Clear();
        }

        public override void reset()
        {
            base.reset();
            ClearInfo();
        }

        public override void correctInfo()
        {
            base.correctInfo();
            ClearInfo();
        }
        private void restoreInfo(TPHZRoomCharacter landlordChr)
        {
            WinFan = landlordChr.WinFan;
            ChangeMoney = landlordChr.ChangeMoney;
            // The source list is copied before Clear, so the cards survive even when both
            // characters share one list.
            List<ScripCardType.TScripCardNo> tmpCards = new List<ScripCardType.TScripCardNo>(landlordChr.m_RemainCards);
            m_RemainCards.Clear();
            m_RemainCards.AddRange(tmpCards);
        }

        
        /// <summary>
        /// Appends the cards in order, duplicates included, and returns true only for a non-empty
        /// array.
        /// </summary>
        public bool addCards(ScripCardType.TScripCardNo[] cards)
        {
            if (cards != null)
            {
                for (int i = 0; i < cards.Length; ++i)
                {
                    m_RemainCards.Add(cards[i]);
                }
                return cards.Length > 0;
            }
            return false;
        }
        /// <summary>
        /// Each requested card removes its first exact match, or else the first scBack entry. A
        /// card with no match and no scBack left is skipped. For example, holding A, scBack, scBack
        /// and deleting B then A removes one scBack for B and then A. That returns 2 and leaves one
        /// scBack.
        /// </summary>
        public int delCards(ScripCardType.TScripCardNo[] cards)
        {
            int removedCount = 0;
            if (cards != null)
            {
                for (int i = 0; i < cards.Length; ++i)
                {
                    int index = m_RemainCards.IndexOf(cards[i]);
                    if (index == -1)
                    {
                        index = m_RemainCards.IndexOf(ScripCardType.TScripCardNo.scBack);
                    }

                    if (index != -1)
                    {
                        m_RemainCards.RemoveAt(index);
                        removedCount++;
                    }
                }
            }
            return removedCount;
        }

        public ScripCardType.TScripCardNo[] remainCards
        {
            get 
            {
                // Returns a copy, so changing the array does not change the held list.
                ScripCardType.TScripCardNo[] tmp = new ScripCardType.TScripCardNo[m_RemainCards.Count];
                m_RemainCards.CopyTo(tmp);
                return tmp;
            }
        }
        /// <summary>
        /// The array has the same length as the held list, but every element is the enum's default
        /// value rather than a held card.
        /// </summary>
        public ScripCardType.TScripCardNo[] cloneCardBacks
        {
            get
            {
                if (m_RemainCards != null)
                {
                    return new ScripCardType.TScripCardNo[m_RemainCards.Count];
                }

                return null;
            }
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
    }
    
}
