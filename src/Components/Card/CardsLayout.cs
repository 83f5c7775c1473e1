/*
 * Base for components that compute per-card transforms for a CardListObject, with an optional
 * valuer or sorter for ordering. A static Simple layout, created on first use, places every card
 * at the origin with identity rotation and unit scale and never reorders.
 */
using UnityEngine;
using Components.Attributes;
using SDH;

namespace Components.Card
{
    public abstract class CardsLayout : MonoBehaviour, ICardsLayout, ICardsLayout<CardListObject>
    {

        [AllowNone]
        [SerializeField]
        protected CardsSorter sorter;

        [AllowNone]
        [SerializeField]
        protected CardsValuer valuer;

        public abstract TransformData[] Calculate(CardListObject cards);

        public CardsSorter Sorter
        {
            get
            {
                return sorter;
            }
        }

        public CardsValuer Valuer
        {
            get
            {
                return valuer;
            }
        }

        /// <summary>
        /// A valuer takes priority: it computes values from all cards and the new ones, then the
        /// cards are sorted by those values. The sorter is used only without a valuer, and with
        /// neither the order is left as it is.
        /// </summary>
        public void Sort(CardListObject cards, CardListObject newCards)
        {
            if (valuer != null)
            {
                valuer.Caculate(cards, newCards);
                CardsSorter.SortByCardValue(cards);
            }
            else if (sorter != null)
            {
                sorter.Sort(cards);
            }
        }

        private static SimpleLayout simpleLayout;
        public static ICardsLayout Simple
        {
            get
            {
                if (simpleLayout == null)
                {
                    simpleLayout = new SimpleLayout();
                }
                return simpleLayout;
            }
        }

        class SimpleLayout : ICardsLayout, ICardsLayout<CardListObject>
        {
            public void Sort(CardListObject cards, CardListObject newCards)
            {
            }

            /// <summary>
            /// Returns one identity transform per card, so an empty list gives an empty array.
            /// </summary>
            public virtual TransformData[] Calculate(CardListObject cards)
            {
                var result = new TransformData[cards.Count];
                for (var i = 0; i < result.Length; ++i)
                {
                    result[i].position = Vector3.zero;
                    result[i].rotation = Quaternion.identity;
                    result[i].scale = Vector3.one;
                }
                return result;
            }
        }
    }
}
