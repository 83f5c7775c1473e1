/*
 * Order-insensitive card collections: every constructor sorts its array, so two bundles built from
 * the same cards in any order hold identical arrays. Equality, hashing and isSameCards all rely on
 * that sorted form. CardsBundle is the full-card variant, and the generic base supplies indexing,
 * equality and lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;

namespace SDH
{
    // 只关注花色点数，忽视是哪张牌
    public class CardsBundle : CardsBundleGeneric<TCardNo>
    {
        public CardsBundle(params TCardNo[] cards) : base()
        {
            this.cards = GameBase.SysImport.ArrayCopy(cards);
            Array.Sort(this.cards);
        }
    }

    public class CardsBundleGeneric<T>
    {
        public T[] cards;
        public T this[int index]
        {
            get
            {
                // Out-of-range indexes are logged and yield default(T) instead of throwing.
                if (index < 0 || index >= cards.Length)
                {
                    PrettyLog.Error("Invalid index in cards bundle: {0}", index);
                    return default(T);
                }
                return cards[index];
            }
        }

        public CardsBundleGeneric(params T[] cards)
        {
            this.cards = GameBase.SysImport.ArrayCopy(cards);
            Array.Sort(this.cards);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is CardsBundleGeneric<T>))
                return false;
            CardsBundleGeneric<T> other = (CardsBundleGeneric<T>)obj;
            // This works because both arrays are sorted: bundles built from (3, 1) and (1, 3) both
            // hold (1, 3), and a duplicated card must appear equally often in both.
            return cards.SequenceEqual(other.cards);
        }

        public override int GetHashCode()
        {
            // Equal bundles always have the same length, so this stays consistent with Equals.
            return cards.Length;
        }

        public static bool operator ==(CardsBundleGeneric<T> a, CardsBundleGeneric<T> b)
        {
            if (ReferenceEquals(a, null))
                return ReferenceEquals(b, null);
            else if (ReferenceEquals(b, null))
                return false;
            
            return a.Equals(b);
        }
        public static bool operator !=(CardsBundleGeneric<T> a, CardsBundleGeneric<T> b)
        {
            return !(a == b);
        }

        public List<T> ToList()
        {
            return cards.ToList();
        }

        public bool isSameCards(T[] cards)
        {
            // Wraps the argument in a sorted bundle so its order does not matter.
            return this == new CardsBundleGeneric<T>(cards);
        }

        public bool Contains(T card)
        {
            return cards.Contains(card);
        }
    }
}
