/*
 * A card list that also carries an info number and the CardAction that CardArea and
 * CardEffectAppender use to pick animations and effects. GetCardNos copies a range of values out
 * as card numbers, where index + Count must stay within the list. Find can search from either end,
 * for example indices 3, 2, 1, 0 for four cards when reversed, and returns null on no match.
 */
using ChinesePokerAI;
using System;
using System.Collections.Generic;
using UnityEngine;
using Components.Card.Layout;
using AllowNoneAttribute = Components.Attributes.AllowNoneAttribute;

namespace Components.Card
{
    public class CardListObject : List<ICardObject>
    {
        public int cardsInfo;
        public CardAction cardsAction;

        public bool IsEmpty
        {
            get
            {
                return Count == 0;
            }
        }

        public ChinesePokerAI.TCardNo[] GetCardNos(int index, int Count)
        {
            var array = new ChinesePokerAI.TCardNo[Count];
            for (var i = 0; i < Count; ++i)
            {
                array[i] = (ChinesePokerAI.TCardNo)this[index + i].Value;
            }
            return array;
        }

        public int CountAll(Predicate<ICardObject> match)
        {
            var count = 0;
            foreach (var card in this)
            {
                if (match(card)) ++count;
            }
            return count;
        }

        public ICardObject Find(Predicate<ICardObject> match, bool reversedOrder)
        {
            for (var i = 0; i < Count; ++i)
            {
                int index = reversedOrder ? Count - 1 - i : i;
                if (match(this[index]))
                    return this[index];
            }
            return null;
        }
    }
}
