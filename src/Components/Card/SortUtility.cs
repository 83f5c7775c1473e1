using System;
using System.Collections.Generic;
using System.Linq;
using CardSortType = Components.Card.SortType;

namespace Components.Card
{
    /// <summary>
    /// Orders card sprites, or stacks of them (read by their first card), by a Components.Card
    /// SortType. The Count orders put items whose value (or point) occurs more often first. The
    /// Custom orders have no method here; each list sorts those itself.
    /// </summary>
    public static class SortUtility<T>
    {
        /// <summary>
        /// The sort types as seen from a list: the same values as Components.Card.SortType.
        /// </summary>
        public static class SortType
        {
            public const CardSortType None = CardSortType.None;
        }

        public class SortMethod
        {
            private readonly bool m_ByPoint;
            private readonly bool m_ByCount;
            private readonly bool m_Desc;

            public SortMethod(bool byPoint, bool byCount, bool desc)
            {
                m_ByPoint = byPoint;
                m_ByCount = byCount;
                m_Desc = desc;
            }

            /// <summary>
            /// Sorts in place and keeps the order of equal items.
            /// </summary>
            public void Sort(List<T> list)
            {
                var keys = list.Select(item => m_ByPoint ? PointOf(item) : ValueOf(item)).ToList();
                var counts = keys.GroupBy(k => k).ToDictionary(g => g.Key, g => g.Count());
                var order = Enumerable.Range(0, list.Count)
                    .OrderBy(i => m_ByCount ? (m_Desc ? -counts[keys[i]] : counts[keys[i]]) : 0)
                    .ThenBy(i => m_Desc ? -keys[i] : keys[i])
                    .Select(i => list[i])
                    .ToList();
                list.Clear();
                list.AddRange(order);
            }
        }

        /// <summary>
        /// Null for None and the Custom types.
        /// </summary>
        public static SortMethod GetSortMethod(CardSortType sortType)
        {
            switch (sortType)
            {
                case CardSortType.ValueDesc: return new SortMethod(false, false, true);
                case CardSortType.ValueAsc: return new SortMethod(false, false, false);
                case CardSortType.PointDesc: return new SortMethod(true, false, true);
                case CardSortType.PointAsc: return new SortMethod(true, false, false);
                case CardSortType.CountValueDesc: return new SortMethod(false, true, true);
                case CardSortType.CountValueAsc: return new SortMethod(false, true, false);
                case CardSortType.CountPointDesc: return new SortMethod(true, true, true);
                case CardSortType.CountPointAsc: return new SortMethod(true, true, false);
            }
            return null;
        }

        /// <summary>
        /// Returns the list sorted by the type; a type with no method leaves it as it is.
        /// </summary>
        public static List<T> Sort(List<T> list, CardSortType sortType)
        {
            var method = GetSortMethod(sortType);
            if (method != null)
            {
                method.Sort(list);
            }
            return list;
        }

        static int ValueOf(T item)
        {
            var card = item as CardSpriteBase;
            if (card != null)
                return card.Value;
            var cards = item as CardListSprite;
            if (cards != null && cards.CardCount > 0)
                return cards.Cards[0].Value;
            return 0;
        }

        static int PointOf(T item)
        {
            var card = item as CardSpriteBase;
            if (card != null)
                return card.Point;
            var cards = item as CardListSprite;
            if (cards != null && cards.CardCount > 0)
                return cards.Cards[0].Point;
            return 0;
        }
    }
}
