/*
 * Lays out one seat's hand as card objects in a CardArea. UpdateView clears the previous hand,
 * spawns one card per TCardNo under the spawn point (or this transform when there is none), and
 * passes them to the area. It returns the animation time the area reports.
 */
using System.Collections.Generic;
using ChinesePokerAI;
using Components.Card;
using UnityEngine;

namespace DDZ.View
{
    public class DDZPaiXingView : MonoBehaviour
    {
        public CardObject cardPref;
        public CardArea cardArea;
        [Components.Attributes.AllowNone]
        public Transform spawnPoint;
        /// <summary>
        /// 当前展示的牌
        /// </summary>
        private CardListObject currentShowCards;
        /// <summary>
        /// 刷新牌型展示。
        /// </summary>
        /// <param name="cards"></param>
        /// <returns>返回总的动画时间</returns>
        public float UpdateView(List<TCardNo> cards)
        {
            // Clearing first resets the area, so the previous hand's cards are not kept.
            if (currentShowCards != null)
            {
                Clear();
            }
            // The list is tagged as a Deal action with cardsInfo 0 for the area.
            currentShowCards = new CardListObject {cardsAction = CardAction.Deal, cardsInfo = 0};

            foreach (var cardNo in cards)
            {
                var card = SpawnCard(cardNo);
                currentShowCards.Add(card);
            }
            // InCard's result is the total animation time, which DDZPaiXings3DView.ShowPaiXing
            // waits on.
            var key = cardArea.InCard(currentShowCards, false);
            return key;
        }

        Components.Card.ICardObject SpawnCard(TCardNo cardNo)
        {
            // spawnPoint may be left empty, in which case cards are spawned under this object.
            var spawn = spawnPoint != null ? spawnPoint : this.transform;
            Components.Card.ICardObject card = Instantiate(cardPref, spawn, false);
            // The card's Value is the integer of its TCardNo.
            card.Value = (int)cardNo;
            return card;
        }
        
        [Cheers.ClickMe("清空")]
        public void Clear()
        {
            cardArea.Reset();
            currentShowCards = null;
        }
    }
}
