/*
 * Shows one player's hand groups as spawned 3D card objects. UpdateView clears any earlier cards,
 * spawns one object per card in the given groups, and hands the groups to the valuer. It then runs
 * the card animation over all the cards in order and returns the time the animation reports. Clear
 * resets the valuer, destroys the spawned objects and hides the view.
 */
using Components.Card;
using System.Collections.Generic;
using UnityEngine;

namespace PHZ.WinBalance3D
{
    public class PaiXingView : MonoBehaviour
    {
        public CardsAnimation cardAnim;
        public CardsLayout layout;
        public ZiPaiPaiXingMockValuer valuer;
        public CardObject cardPref;

        private CardListObject currentShowCards;
        public float originalOffset = -60;

        public float UpdateView(List<PaiXing> paiXings)
        {
            // Clear also deactivates the view, so it is re-enabled just after.
            if (currentShowCards != null)
            {
                Clear();
            }

            gameObject.SetActive(true);
            List<CardListObject> cardListGroup = new List<CardListObject>();
            foreach (var paiXing in paiXings)
            {
                CardListObject groupCards = new CardListObject();
                foreach (var card in paiXing.cards)
                {
                    Components.Card.ICardObject cardObj = SpawnCard(card);
                    groupCards.Add(cardObj);
                }
                cardListGroup.Add(groupCards);
            }

            valuer.InitPaiXingGroup(cardListGroup);

            currentShowCards = new CardListObject();
            foreach (var group in cardListGroup)
            {
                currentShowCards.AddRange(group);
            }

            // The returned float is the time callers wait before continuing.
            return cardAnim.Run(currentShowCards, null, layout);
        }

        private Components.Card.ICardObject SpawnCard(ScripCardType.TScripCardNo cardNo)
        {
            Components.Card.ICardObject card = Instantiate(cardPref);

            card.transform.SetParent(transform, false);
            // Cards start offset along the local z axis by originalOffset, which is -60 by
            // default, before the animation places them.
            card.transform.localPosition = Vector3.forward * originalOffset;
            card.Value = (int)cardNo;
            card.isSelected = false;
            card.isCovered = false;
            card.ColorMode = CardColor.Default;
            return card;
        }

        [Cheers.ClickMe("清空")]
        public void Clear()
        {
            valuer.Reset();

            if (currentShowCards != null)
            {
                // Only the cards from the last UpdateView are destroyed. The list is then dropped,
                // so a second Clear does not touch them again.
                currentShowCards.ForEach(c => Destroy(c.transform.gameObject));
            }
            currentShowCards = null;
            gameObject.SetActive(false);
        }
    }
}
