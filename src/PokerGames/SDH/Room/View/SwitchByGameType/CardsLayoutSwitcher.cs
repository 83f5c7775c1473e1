/*
 * Assigns the matched CardsLayout to the card area's safeLayout. There is no UnApply, so
 * mismatched entries leave the layout unchanged.
 */
using Components.Card;
using UnityEngine;

namespace PokerGames.SDH.Room.View.SwitchByGameType
{
    public class CardsLayoutSwitcher : Switcher<CardsLayout>
    {
        [SerializeField]
        private CardArea cardArea;
    
        protected override void Apply(CardsLayout cardsLayout)
        {
            cardArea.safeLayout = cardsLayout;
        }
    }
}
