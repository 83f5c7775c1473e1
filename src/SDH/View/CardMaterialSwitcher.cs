/*
 * Switches the colour mode of the non-null cards in newCards, to highlight in Change and back to
 * default in Reset; the cards and layout parameters are not read.
 */
using System.Linq;

using UnityEngine;

using Components.Card;

namespace SDH.View
{
    public class CardMaterialSwitcher : MonoBehaviour
    {
        public void Change(CardListObject cards, CardListObject newCards, ICardsLayout layout)
        {
            newCards.Where(c => c != null)
                .ForEach(c => c.ColorMode = CardColor.Highlight);
        }
        public void Reset(CardListObject cards, CardListObject newCards, ICardsLayout layout)
        {
            newCards.Where(c => c != null)
                .ForEach(c => c.ColorMode = CardColor.Default);
        }
    }
}
