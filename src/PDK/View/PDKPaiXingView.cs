/*
 * Lays out one seat's cards in a CardArea. UpdateView clears any cards still shown and spawns a
 * card object for each number under spawnPoint, or under this transform if spawnPoint is unset. It
 * returns the float from CardArea.InCard, which PDKPaiXings3DView waits on.
 */
using System.Collections.Generic;
using Cheers;
using ChinesePokerAI;
using Common.GameModel;
using Components.Card;
using Components.Attributes;
using UnityEngine;

namespace PDK.View
{
    public class PDKPaiXingView : MonoBehaviour
    {
        public CardObject cardPref;
        public CardArea cardArea;

        [AllowNone]
        public Transform spawnPoint;

        private CardListObject currentShowCards;
        public float UpdateView(List<TCardNo> cards)
        {
            if (currentShowCards != null)
            {
                Clear();
            }
            currentShowCards = new CardListObject();
            currentShowCards.cardsAction = CardAction.Deal;
            currentShowCards.cardsInfo = 0;
            foreach (var no in cards)
            {
                var card = SpawnCard(no);
                currentShowCards.Add(card);
            }
            return cardArea.InCard(currentShowCards,false);
        }

        private Components.Card.ICardObject SpawnCard(TCardNo cardNo)
        {
            // spawnPoint is optional; without it, cards are parented here.
            var parent = spawnPoint != null ? spawnPoint : transform;
            Components.Card.ICardObject card = Instantiate(cardPref, parent, false);
            card.Value = (int)cardNo;
            return card;
        }

        [ClickMe("清空")]
        public void Clear()
        {
            // Resets the area and forgets the list so the next UpdateView starts empty.
            cardArea.Reset(null);
            currentShowCards = null;
        }
    }
}
