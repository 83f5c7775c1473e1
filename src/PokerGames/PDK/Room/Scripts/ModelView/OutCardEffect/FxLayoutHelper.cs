using System;
using Components.Card;
using GameBase;
using UnityEngine;

namespace PokerGames.PDK.Room.Scripts.ModelView.OutCardEffect
{
    /// <summary>
    /// Lays a table-wide effect over the card areas: a bomb blows the cards the other seats have
    /// on the table into the discard area, the same move a finished round makes.
    /// </summary>
    public class FxLayoutHelper : MonoBehaviour
    {
        [SerializeField]
        private CardManager _cardManager;

        public void BlowAwayOthersOutCards(TSeatType bombSeat)
        {
            foreach (TSeatType seat in Enum.GetValues(typeof(TSeatType)))
            {
                // TSeatType has several names per value; each seat is visited once per name,
                // but an area already emptied has nothing left to move.
                if (seat < TSeatType.stSelf || seat == bombSeat)
                {
                    continue;
                }
                var area = _cardManager.GetCardArea(CardAreaType.Out, (int)seat);
                if (area == null || area.Cards.Count == 0)
                {
                    continue;
                }
                _cardManager.UpdateModel(new CardCmds(CardAreaType.Out, (int)seat, null,
                    CardAction.DisCard, CardAreaType.Discard, 0));
            }
        }
    }
}
