/*
 * Keeps the local player's hand as a list of card columns, lays it out, and turns taps on cards
 * into play requests. Init builds the columns from dealt cards, and InsertDealLastCard merges one
 * more card into a matching or new column. FindAndRemoveCard and OutCard take cards out and drop
 * any column left empty. A tap stores the card in RequestOutCard and raises OutCardEvent, and
 * OutCard later removes that same sprite when the confirmed number matches it. Columns of three or
 * more identical cards get no tap handler, so their cards cannot be played by tapping.
 */
using Cheers;
using Components.Card;
using Components.GameLib.CoroutineLib;
using PHZ;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace PHZ
{
    public class HandCardManager : MonoBehaviour
    {
        [Serializable]
        public class TOutCardEvent : UnityEvent<ScripCardType.TScripCardNo> { }

        public ScripCardListSprite HandCardList;
        public HandCardDragManager DragManager;

        public TOutCardEvent OutCardEvent;
        /// <summary>
        /// The last tapped card, held until OutCard consumes it. It stays set if no OutCard
        /// follows, and OutCard resets it to null on both of its paths.
        /// </summary>
        public CardSpriteBase RequestOutCard { get; private set; }

        public void Init(IList<CardSpriteBase> cards, bool isAnim)
        {
            InitHandCard(cards, isAnim);
            // After layout, each column gets tap handlers unless it holds three or more equal
            // cards. For example, a column of two equal cards stays tappable, but a column of
            // three equal cards does not.
            foreach (var c in HandCardList.Cards)
            {
                if (c.CardCount <= 2 || !CardHelper.IsListContentAllEqual(c))
                {
                    foreach (var card in c.Cards)
                    {
                        card.Tap += OnCardClick;
                    }
                }
            }
        }

        private void InitHandCard(IList<CardSpriteBase> cards, bool isAnim)
        {
            // CardHelper fills HandCardList with columns built from the given cards. Sorting and
            // layout follow, and the sort sound plays only when animating.
            CardHelper.ArrangeCards(HandCardList, cards);
            if (isAnim)
                PHZAudioSourceMgr.instance().playSortCard();
            HandCardList.SortCard();
            HandCardList.UpdateChildrenTransform(isAnim, true);
        }

        public void InsertDealLastCard(CardSpriteBase card, bool isAnim, Action callback)
        {
            // The target column is chosen in three tiers. First comes any column already holding a
            // card of the same Value, then any column of at most two cards holding a card of the
            // same Point, and last a new column.
            CardListSprite targetCardList = null;
            foreach (var c in HandCardList.Cards)
            {
                if (c.FindWithValue(card.Value) != null)
                {
                    targetCardList = c;
                    break;
                }
            }
            if (targetCardList == null)
            {
                foreach (var c in HandCardList.Cards)
                {
                    if (c.CardCount <= 2)
                    {
                        foreach (var c1 in c.Cards)
                            if (c1.Point == card.Point)
                            {
                                targetCardList = c;
                                break;
                            }
                        if (targetCardList != null)
                            break;
                    }
                }
            }

            if (targetCardList == null)
            {
                // The new column starts at the dealt card's position so layout moves it from
                // there, and it uses the hand's fly time so its timing matches the rest. It is
                // inserted at index 0, and SortCard places it later.
                targetCardList = CardHelper.GenerateNewCardList(HandCardList.transform);
                targetCardList.SortType = SortType.CountValueDesc;
                targetCardList.transform.position = card.transform.position;
                targetCardList.CardFlyTime = HandCardList.CardFlyTime;
                targetCardList.AddCard(card, false);
                HandCardList.AddCard(targetCardList, 0, false);
            }
            else if (targetCardList.CardCount < 3 || CardHelper.IsListContentAllEqual(targetCardList))
            {
                targetCardList.AddCard(card, false);
            }
            else
            {
                // Otherwise the column has three or more mixed cards, so the card and every
                // same-Value card in that column move to a new column. For example, column A,A,B
                // receiving A leaves B behind and forms a new column A,A,A. The index steps back
                // after each removal because RemoveCard shifts the later cards down.
                var newList = new List<CardSpriteBase>();
                newList.Add(card);
                for (int j = 0; j < targetCardList.Cards.Count; j++)
                {
                    if (targetCardList.Cards[j].Value == card.Value)
                    {
                        newList.Add(targetCardList.Cards[j]);
                        targetCardList.RemoveCard(targetCardList.Cards[j], false);
                        j--;
                    }
                }
                targetCardList.UpdateChildrenTransform(isAnim);

                targetCardList = CardHelper.GenerateNewCardList(HandCardList.transform);
                targetCardList.SortType = SortType.CountValueDesc;
                targetCardList.transform.position = card.transform.position;
                targetCardList.CardFlyTime = HandCardList.CardFlyTime;
                targetCardList.AddRange(newList, false);
                HandCardList.AddCard(targetCardList, 0, false);
            }

            // The new card is made tappable first. If its column has become three or more equal
            // cards, every card in that column loses the handler, which does nothing for cards
            // that were never subscribed.
            card.Tap += OnCardClick;
            if (targetCardList.CardCount > 2 && CardHelper.IsListContentAllEqual(targetCardList))
            {
                foreach (var columnCard in targetCardList.Cards)
                {
                    columnCard.Tap -= OnCardClick;
                }
            }
            targetCardList.UpdateChildrenTransform(isAnim);

            HandCardList.SortCard();
            HandCardList.UpdateChildrenTransform(isAnim, false);

            // When animating, the callback waits CardFlyTime plus 0.1 seconds, so it runs after
            // the cards land. For example, a fly time of 0.3 gives a 0.4 second wait.
            if (callback != null)
            {
                if (isAnim)
                {
                    StartCoroutine(CoroutineAnimCreator.DelayAction(targetCardList.CardFlyTime + 0.1f, callback));
                }
                else
                {
                    callback();
                }
            }
        }

        public List<CardSpriteBase> FindAndRemoveCard(IEnumerable<int> values)
        {
            // Removed cards are detached from taps, made unoperable and reset to white before they
            // go back to the caller.
            var retList = CardHelper.FindAndRemoveCard(HandCardList, values);
            foreach (var card in retList)
            {
                card.Tap -= OnCardClick;
                card.IsCanOperation = false;
                card.SetColor(Color.white);
            }
            // Columns emptied by the removal are dropped, walking backward so each removal leaves
            // the indices still to be checked unchanged. DragManager is told before each column
            // goes. No relayout happens here.
            for (int j = HandCardList.Cards.Count - 1; j >= 0; j--)
            {
                if (HandCardList.Cards[j].CardCount == 0)
                {
                    DragManager.CardListWillRemoved(HandCardList.Cards[j]);
                    HandCardList.RemoveCard(HandCardList.Cards[j], false);
                }
            }
            return retList;
        }

        void OnCardClick(object sender, EventArgs e)
        {
            // The tap only records a request, and nothing leaves the hand until OutCard is called
            // with the confirmed card number.
            ScripCardSprite card = sender as ScripCardSprite;
            RequestOutCard = card;
            OutCardEvent.Invoke((ScripCardType.TScripCardNo)card.Value);
        }

        public CardSpriteBase OutCard(ScripCardType.TScripCardNo cardNo, bool isAnim)
        {
            CardSpriteBase outCard = null;
            // If the confirmed number matches the tapped card, that exact sprite is removed, so
            // the card the player chose leaves even when other cards share its value. Otherwise
            // the first card with that number is taken, and an empty result throws on the index.
            if (RequestOutCard != null && RequestOutCard.Value == (int)cardNo)
            {
                outCard = RequestOutCard;
                foreach (var c1 in HandCardList.Cards)
                {
                    if (c1.Cards.Contains(outCard))
                    {
                        outCard.Tap -= OnCardClick;
                        outCard.IsCanOperation = false;
                        outCard.SetColor(Color.white);
                        c1.RemoveCard(outCard, false);
                        if (c1.CardCount == 0)
                        {
                            DragManager.CardListWillRemoved(c1);
                            HandCardList.RemoveCard(c1, false);
                        }
                        break;
                    }
                }
            }
            else
            {
                outCard = FindAndRemoveCard(new[] { (int)cardNo })[0];
            }
            RequestOutCard = null;
            HandCardList.UpdateChildrenTransform(isAnim, true);
            return outCard;
        }

        public void OnSortButtonClick()
        {
            // Toggles between ValueAsc and PointAsc. Any other current sort type switches to
            // ValueAsc.
            if (HandCardList.SortType == SortType.ValueAsc)
            {
                HandCardList.SortType = SortType.PointAsc;
            }
            else
            {
                HandCardList.SortType = SortType.ValueAsc;
            }

            HandCardList.SortCard();
            HandCardList.UpdateChildrenTransform(true, false);

            PHZAudioSourceMgr.instance().playSortCard();
        }

        [ClickMe]
        public void ArrangeForMaxHuXi(int minWinHuXi)
        {
            // Regroups the hand through CardHelper.ArrangeCards2 with the given minimum, then
            // sorts and relays it out with animation. Tap handlers are left as they were.
            CardHelper.ArrangeCards2(HandCardList, minWinHuXi);
            PHZAudioSourceMgr.instance().playSortCard();
            HandCardList.SortCard();
            HandCardList.UpdateChildrenTransform(true, true);
        }
    }
}
