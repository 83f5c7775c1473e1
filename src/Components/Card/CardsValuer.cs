using UnityEngine;

namespace Components.Card
{
    /// <summary>
    /// A layout's valuer: each game's valuer writes ValueInCards for the cards of an area, and the
    /// layout then orders them by those values (CardsSorter.SortByCardValue).
    /// AutoGroup is switched on while a card is dragged.
    /// </summary>
    public abstract class CardsValuer : MonoBehaviour, ICardsValuer
    {
        public bool AutoGroup { get; set; }

        public abstract void Caculate(CardListObject current, CardListObject @add);
    }
}
