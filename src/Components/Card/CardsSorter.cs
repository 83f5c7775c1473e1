using System;
using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;
using UnityEngine;

namespace Components.Card
{
    /// <summary>
    /// A layout's sorter: jokers first, then cards of the host colour once one is set, then the
    /// other colours, each from the highest rank down; equal cards end up side by side.
    /// </summary>
    public class CardsSorter : MonoBehaviour
    {
        protected TCardColor hostColor = TCardColor.ccBack;

        public virtual void SetHostColor(TCardColor color)
        {
            hostColor = color;
        }

        public virtual void Sort(CardListObject cards)
        {
            var sorted = cards
                .OrderByDescending(c => ColorGroup(c.Value))
                .ThenByDescending(c => (int)ColorOf(c.Value))
                .ThenByDescending(c => RankOf(c.Value))
                .ThenByDescending(c => c.Value)
                .ToList();
            cards.Clear();
            cards.AddRange(sorted);
        }

        /// <summary>
        /// For each card of the list, how many cards of the list have its value.
        /// </summary>
        public virtual Func<ICardObject, int> GetCardToGroupValue(CardListObject cards)
        {
            var counts = new Dictionary<int, int>();
            foreach (var card in cards)
            {
                int n;
                counts.TryGetValue(card.Value, out n);
                counts[card.Value] = n + 1;
            }
            return card =>
            {
                int n;
                return counts.TryGetValue(card.Value, out n) ? n : 0;
            };
        }

        /// <summary>
        /// Orders cards by the values a valuer gave them: higher groupValue first, a group's cards
        /// together, and within a group the higher face value first. Cards that compare equal keep
        /// their order.
        /// </summary>
        public static void SortByCardValue(CardListObject cards)
        {
            var sorted = cards
                .OrderByDescending(c => c.ValueInCards.groupValue)
                .ThenBy(c => c.ValueInCards.groupId)
                .ThenByDescending(c => c.ValueInCards.faceValue)
                .ToList();
            cards.Clear();
            cards.AddRange(sorted);
        }

        int ColorGroup(int value)
        {
            var color = ColorOf(value);
            if (color >= TCardColor.ccBlackJoker)
                return 2;
            return color != TCardColor.ccBack && color == hostColor ? 1 : 0;
        }

        static TCardColor ColorOf(int value)
        {
            return value > 0 && value < CardsCommon.cardNoToCardColor.Length
                ? CardsCommon.cardNoToCardColor[value]
                : TCardColor.ccBack;
        }

        static int RankOf(int value)
        {
            return value > 0 && value < CardsCommon.cardNoToUCardNo.Length
                ? (int)CardsCommon.cardNoToUCardNo[value]
                : value;
        }
    }
}
