/*
 * Holds the cards of one table area and keeps them laid out and animated. Cards enter through
 * InCard, which prepares each card with AddInCard, picks an animation and runs it against the
 * area's layout. Cards leave through OutCard or OutAllCard, which remove them from the private
 * list and may re-sort the cards that remain. Each step also reports to the serialized listeners:
 * OnCardsOut after removal, and OnCardsPreIn then OnCardsIn around the entry animation. The layout
 * and animations can be swapped at runtime, and ReSort re-runs an animation over the current cards
 * with no incoming ones.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;
using Components.Attributes;

namespace Components.Card
{
    public class CardArea : MonoBehaviour
    {
        [SerializeField]
        private CardAreaType cardAreaType;
        [SerializeField]
        private int cardAreaIndex;

        [AllowNone]
        [SerializeField]
        private CardsLayout layout;

        [AllowNone]
        [SerializeField]
        private CardsAnimation animDefault;

        [AllowNone]
        [SerializeField]
        private CardsAnimation animFast;
        [ArrayLabel(typeof(CardAction))]
        [SerializeField]
        private CardsAnimation[] anims;
        [SerializeField]
        private bool autoReSort;
        [SerializeField]
        private bool useReversedOrderToFind;
        [SerializeField]
        private bool usingDarkCard;

        [AllowNone]
        [SerializeField]
        private CardObject cardPref;
        [AllowNone]
        [SerializeField]
        private Transform cardRoot;

        /// <summary>
        /// Notified of every entry and exit. Each call is wrapped in its own try/catch, so a
        /// listener that throws is logged and the others still run.
        /// </summary>
        [SerializeField]
        private List<CardAreaListener> listeners;

        public Transform CardRoot
        {
            get
            {
                if (cardRoot != null)
                    return cardRoot;
                return transform;
            }
            set
            {
                cardRoot = value;
            }
        }
        /// <summary>
        /// Falls back to CardsLayout.Simple when no layout is set. The setter keeps only
        /// CardsLayout values; any other ICardsLayout is stored as null, so the getter then returns
        /// Simple.
        /// </summary>
        public ICardsLayout safeLayout
        {
            get { return layout ?? CardsLayout.Simple; }
            set { layout = value as CardsLayout; }
        }
        
        /// <summary>
        /// 替换动画
        /// </summary>
        public void ReplaceAnim(CardsAnimation animation, CardAction action, bool fast)
        {
            // The fast slot wins over the action. An action outside anims (for example 5 when
            // anims has 3 entries) replaces animDefault instead.
            if (fast)
            {
                animFast = animation;
            }
            else if (action >= 0 && ((int)action) < anims.Length)
            {
                anims[(int)action] = animation;
            }
            else
            {
                animDefault = animation;
            }
        }

        /// <summary>
        /// Uses the same slot choice as ReplaceAnim but returns the stored field as is, without the
        /// Simple/Direct fallbacks that InCard and ReSort apply, so the result can be null.
        /// </summary>
        public CardsAnimation GetRuntimeAnimation(CardAction action, bool fast){

            if (fast)
            {
                return animFast;
            }
            else if (action >= 0 && ((int)action) < anims.Length)
            {
                return anims[(int)action];
            }
            else
            {
                return animDefault;
            }
        }

        /// <summary>
        /// 设置壳子花色(注意！该接口只设置花色样式，不设置花色数据，若要设置所有相关花色，应当调用CardManager的同名接口)
        /// </summary>
        /// <param name="color"></param>
        public bool SetHostColor(ChinesePokerAI.TCardColor color)
        {
            // Returns false when no layout is assigned. Otherwise it changes the sorter and
            // re-sorts at normal speed.
            if (!layout)
                return false;
            layout.Sorter.SetHostColor(color);
            ReSort(false);
            return true;
        }

        /// <summary>
        /// 区域类型
        /// </summary>
        public CardAreaType areaType
        {
            get { return cardAreaType; }
        }

        /// <summary>
        /// 区域编号
        /// </summary>
        public int areaIndex
        {
            get { return cardAreaIndex; }
        }

        /// <summary>
        /// 从区域取出所有的牌
        /// </summary>
        public CardListObject OutAllCard()
        {
            // The cards are copied out before the list is cleared, so listeners in OnCardsOut see
            // an empty current list. This method re-sorts whether or not autoReSort is set.
            CardListObject outCards = new CardListObject();
            outCards.AddRange(cards);
            cards.Clear();
            OnCardsOut(outCards);
            ReSort(false);
            return outCards;
        }
        
        /// <summary>
        /// 从区域取出指定的多张牌
        /// </summary>
        public CardListObject OutCard(TCardNo[] data, Func<ICardObject> creator)
        {
            // A null request means take every card.
            if (data == null)
                return OutAllCard();
            
            CardListObject outCards = new CardListObject();
            // For each requested number the search order is: a selected card with that value, then
            // any card with that value, then (with usingDarkCard) a card of value 0, then a new
            // card from creator. Each found card is removed before the next number is searched, so
            // data [5,5] takes two different cards.
            foreach (var card in data)
            {
                var find = cards.Find((c) => {
                    return c.Value == (int)card && c.isSelected;
                }, useReversedOrderToFind);
                if (find == null)
                {
                    find = cards.Find((c) => {
                        return c.Value == (int)card;
                    }, useReversedOrderToFind);
                }
                if (find != null)
                {
                    cards.Remove(find);
                }

                // A face-down card has value 0. It is taken in place of the missing card and gets
                // the requested value below.
                if (find == null && usingDarkCard)
                {
                    find = cards.Find((c) => {
                        return c.Value == 0;
                    }, useReversedOrderToFind);
                    if (find != null)
                    {
                        cards.Remove(find);
                    }
                }

                // creator is called only when cardPref is set, but cardPref itself is not used
                // here. New cards start at CardRoot's origin with identity rotation and unit
                // scale.
                if (find == null && cardPref != null)
                {
                    find = creator();
                    find.transform.SetParent(CardRoot, false);
                    find.transform.localPosition = Vector3.zero;
                    find.transform.localRotation = Quaternion.identity;
                    find.transform.localScale = Vector3.one;
                }
                if (find != null && find.Value != (int)card)
                {
                    find.Value = (int)card;
                }
                outCards.Add(find);
            }

            // Cards left in the area lose their selection, so a partial pick does not carry over
            // to the next play.
            cards.ForEach((c) => { c.isSelected = false; });
            OnCardsOut(outCards);

            if (autoReSort)
            {
                ReSort(false);
            }
            return outCards;
        }

        /// <summary>
        /// 添加卡牌
        /// </summary>
        /// <returns>卡牌动画播放时间</returns>
        public float InCard(CardListObject card, bool needFast)
        {
            // The incoming list's cardsAction picks the per-action animation, for example
            // CardAction index 2 uses anims[2].
            var action = card.cardsAction;

            // Cards are added to the list before the listeners and the animation run, so both
            // already see the new total.
            card.ForEach(AddInCard);
            var anim = animDefault ?? CardsAnimation.Simple;
            if (needFast)
            {
                // Fast entry uses animFast or Direct. Otherwise the per-action slot is used when
                // it is in range and set, else animDefault or Simple.
                anim = animFast ?? CardsAnimation.Direct;
            }
            else if (action >= 0 && ((int)action) < anims.Length)
            {
                anim = anims[(int)action] ?? anim;
            }
            OnCardsPreIn(card);
            // safeLayout is read after OnCardsPreIn, so a listener that swaps the layout there
            // takes effect in this animation. The returned duration goes to OnCardsIn and back to
            // the caller.
            var time = anim.Run(cards, card, safeLayout);
            OnCardsIn(card, time);
            return time;
        }

        /// <summary>
        /// 处理进入卡牌区域的卡牌
        /// </summary>
        private void AddInCard(ICardObject card)
        {
            if (card == null)
                return;
            card.isSelected = false;
            card.isCovered = false;
            card.ColorMode = CardColor.Default;
            card.cardArea = this;
            // worldPositionStays is true, so the card keeps its on-screen place and the animation
            // moves it from there. The "Cards" layer is the one CardDragger registers with the
            // world selector.
            card.transform.SetParent(CardRoot, true);
            card.SetLayer(LayerMask.NameToLayer("Cards"));
            cards.Add(card);
        }

        /// <summary>
        /// 重排卡牌(获取播放时间)
        /// </summary>
        /// <returns>卡牌动画播放时间</returns>
        public float ReSort(bool fast = false)
        {
            var anim = fast
                ? (animFast ?? CardsAnimation.Direct)
                : (animDefault ?? CardsAnimation.Simple);

            // A null incoming list makes the animation lay out only the cards already held.
            var time = anim.Run(cards, null, safeLayout);
            return time;
        }

        /// <summary>
        /// 重置数据，带销毁
        /// </summary>
        public void Reset(Action<ICardObject> destroy = null)
        {
            // The local cards hides the field. It holds the removed cards, which are destroyed
            // through the callback when one is given and with GameObject.Destroy otherwise.
            var cards = OutAllCard();
            cards.ForEach((c) => {
                if (destroy != null)
                    destroy(c);
                else
                    GameObject.Destroy(c.transform.gameObject);
            });
        }

        public void Rebuild(Func<ICardObject> creator)
        {
            // Keeps only the card numbers, then replaces every card with a fresh object from
            // creator that carries the same value, and lays them out fast.
            var datas = cards.GetCardNos(0, cards.Count);

            cards.Clear();
            datas.Select((cardNo) =>
            {
                var card = creator();
                card.Value = (int)cardNo;
                return card;
            }).ForEach(AddInCard);

            ReSort(true);
        }

        /// <summary>
        /// 更改父物体
        /// </summary>
        public void SetRoot(Transform root, bool refresh)
        {
            // Without refresh, the new root only affects cards that enter later. With refresh,
            // existing cards are reparented (keeping world position) and snapped into place fast.
            cardRoot = root;
            if (refresh)
            {
                cards.ForEach((c) => {
                    c.transform.parent = CardRoot;
                });
                ReSort(true);
            }
        }

        private CardListObject cards = new CardListObject();

        private void OnCardsOut(CardListObject outCards)
        {
            foreach(var listener in listeners)
            {
                try
                {
                    listener.OnCardsOut(cards, outCards);
                }
                catch (Exception e)
                {
                    DebugWrapper.LogErrorFormat("{0}\n{1}", e.Message, e.StackTrace);
                }
            }
        }

        private void OnCardsPreIn(CardListObject inCards)
        {
            foreach (var listener in listeners)
            {
                try
                {
                    listener.OnCardsPreIn(cards, inCards);
                }
                catch (Exception e)
                {
                    DebugWrapper.LogErrorFormat("{0}\n{1}", e.Message, e.StackTrace);
                }
            }
        }

        private void OnCardsIn(CardListObject inCards, float time)
        {
            foreach (var listener in listeners)
            {
                try
                {
                    listener.OnCardsIn(cards, inCards, time);
                }
                catch (Exception e)
                {
                    DebugWrapper.LogErrorFormat("{0}\n{1}", e.Message, e.StackTrace);
                }
            }
        }

        public ICardObject[] selectingCards
        {
            get
            {
                // Builds a new array on each read.
                return cards.FindAll((c) => { return c.isSelected; }).ToArray();
            }
        }

        /// <summary>
        /// Returns the live internal list, not a copy, so changes made through it skip the
        /// listeners and any re-sort.
        /// </summary>
        public List<ICardObject> Cards { get { return cards; } }

        /// <summary>
        /// 查找指定数据的卡牌
        /// </summary>
        public ICardObject[] FindCards(TCardNo card, bool isSelected)
        {
            // Matches only cards whose selection state equals isSelected exactly.
            return cards.FindAll((c) => { return c.Value == (int)card && (isSelected == c.isSelected); }).ToArray();
        }

        /// <summary>
        /// 线性查询某一点数的牌
        /// </summary>
        public List<ICardObject> FindCards(int cardFace)
        {
            return cards.FindAll((card) => {
                return card.Value == cardFace;
            });
        }
    }
}
