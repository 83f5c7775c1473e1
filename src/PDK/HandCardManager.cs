using System.Collections.Generic;
using ChinesePokerAI;
using Components.Card;
using UnityEngine;

namespace PDK
{
    /// <summary>
    /// The local player's hand on the CENTER seat: hands out the sprites of the cards that are
    /// played from it.
    /// </summary>
    public class HandCardManager : MonoBehaviour
    {
        public CardListSprite HandCardList;

        /// <summary>
        /// Takes one sprite per requested card out of the hand; a card not in the hand is skipped,
        /// so the result may be shorter than the request.
        /// </summary>
        public List<CardSpriteBase> FindAndRemoveCards(IEnumerable<TCardNo> cardNos)
        {
            var retList = new List<CardSpriteBase>();
            foreach (var no in cardNos)
            {
                var card = HandCardList.FindWithValue((int)no);
                if (card != null)
                {
                    HandCardList.RemoveCard(card, false);
                    retList.Add(card);
                }
            }
            return retList;
        }
    }
}
