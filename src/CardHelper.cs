/*
 * Static helpers that build, regroup and query the card columns held by a ScripCardListSprite, and
 * turn eat and hu combination codes into card number arrays. ArrangeCards and ArrangeCards2 both
 * rebuild the root's columns. They collect the CardSpriteBase objects, choose a grouping, and then
 * put each group into a CardListSprite. That column is either created by GenerateNewCardList or
 * reused, and it is appended to the root without repositioning. FindAndRemoveCard pulls cards out
 * of columns and can leave some empty, which CheckScripCardList then deletes.
 */
using System.Collections.Generic;
using Components.Card;
using UnityEngine;
using ZiPaiGames.Common.AI;
using System.Linq;

public static class CardHelper
{
    /// <summary>
    /// Creates a column under parent. The nested initializer sets properties on the new object's
    /// own transform. The column holds at most 4 cards and offsets each card 0.3 up and 0.1 deeper.
    /// Callers then set its sort type, position and fly time.
    /// </summary>
    public static CardListSprite GenerateNewCardList(Transform parent)
    {
        var cardsObj = new GameObject()
        {
            transform =
            {
                parent = parent,
                localScale = Vector3.one,
                localRotation = Quaternion.identity,
            }
        };
        cardsObj.AddComponent<RectTransform>();
        var cards = cardsObj.AddComponent<CardListSprite>();
        cards.MaxCardCount = 4;
        cards.CardScale = 1;
        cards.CardFlyTime = 0.1f;
        cards.CardMargin = new Vector3(0, 0.3f, 0.1f);
        cards.AutoRotateChild = true;
        return cards;
    }

    /// <summary>
    /// 整理卡牌
    /// </summary>
    /// <param name="cardsRoot"></param>
    public static void ArrangeCards(ScripCardListSprite cardsRoot, IEnumerable<CardSpriteBase> cards)
    {
        // A card joins the first group whose head card has the same Value, or else starts a new
        // group, so group order follows first appearance.
        var cardGroup = new List<List<CardSpriteBase>>();
        var addToCardGroup = new System.Action<CardSpriteBase>((card) =>
        {
            foreach (var l in cardGroup)
            {
                if (l[0].Value == card.Value)
                {
                    l.Add(card);
                    return;
                }
            }

            var list = new List<CardSpriteBase>();
            list.Add(card);
            cardGroup.Add(list);
        });
        foreach (var cs in cards)
        {
            addToCardGroup.Invoke(cs);
        }

        //重新调整
        var rebuildGroup = new System.Action<List<CardSpriteBase>>((list) =>
        {
            if (list.Count > 1)
            {//大于1张，符合冒牌想法，不拆开
                return;
            }

            // A lone card moves into the first other group of one or two cards whose head shares
            // its Point, which leaves its own list empty. For example, a single with Point 5 joins
            // a one-card group of a different Value but Point 5, giving two cards. Groups of three
            // or more, and emptied groups, are never targets.
            var card = list[0];
            for (int i = 0; i < cardGroup.Count; i++)
            {
                if (cardGroup[i] != list && cardGroup[i].Count != 0 && cardGroup[i].Count <= 2)
                {//两张就不找了，无须试图分解处理。
                    if (cardGroup[i][0].Point == card.Point)
                    {
                        list.RemoveAt(0);
                        cardGroup[i].Add(card);
                        return;
                    }
                }
            }
        });

        // Groups are visited in order, so a group that already grew to two cards through a merge
        // is left alone when its turn comes.
        foreach (var listGroup in cardGroup)
        {
            rebuildGroup.Invoke(listGroup);
        }

        foreach (var list in cardGroup)
        {
            // Lists emptied by merging are skipped. Each remaining group becomes a column placed
            // at its first card's current position.
            if (list.Count > 0)
            {
                var cs = GenerateNewCardList(cardsRoot.transform);
                cs.SortType = SortType.CountValueDesc;
                cs.transform.position = list[0].transform.position;
                cs.CardFlyTime = cardsRoot.CardFlyTime;
                // If AddRange reports failure, an error is logged and the column is still
                // appended.
                if (!cs.AddRange(list, false))
                {
                    DebugWrapper.LogError("error ..." + list.Count);
                }
                // Passing Cards.Count appends. Layout is left to the caller, and AddCard refuses
                // once the root is full.
                cardsRoot.AddCard(cs, cardsRoot.Cards.Count, false);
            }
        }
    }

    

    public static void ArrangeCards2(ScripCardListSprite cardsRoot, int minWinHuXi)
    {
        // This sequence is lazy, so restCards copies it before the columns are cleared below.
        var cards = cardsRoot.Cards.SelectMany(c => c.Cards);
        var result = ScripCardAI.maxHuXi(cards.Select(c => (ScripCardType.TScripCardNo) c.Value), minWinHuXi);
        var restCards = new List<CardSpriteBase>(cards);
        var cardMatrix = new List<List<CardSpriteBase>>();
        foreach (var cardArr in result)
        {
            var row = new List<CardSpriteBase>();
            foreach (var x in cardArr)
            {                
                // Each number in a row consumes the first still-unused card with that Value, so
                // two equal numbers map to two distinct sprites.
                var i = restCards.FindIndex(c => (int)x == c.Value);
                row.Add(restCards[i]);
                restCards.RemoveAt(i);
            }
            cardMatrix.Add(row);
        }
        // The stack yields existing columns last-first. They are reused before any new column is
        // made, and they keep their current position and settings.
        var cardLists = new Stack<CardListSprite>(cardsRoot.Cards);
        foreach (var cd in cardLists)
        {
            cd.Clear(false);
        }
        // The root's Clear(false) only empties its list. The column objects stay in the hierarchy
        // until AddCard re-adds them.
        cardsRoot.Clear(false);
        foreach (var row in cardMatrix)
        {
            // Empty rows produce no column. A new column is created only once the reusable ones
            // run out.
            if (row.Count >= 1)
            {
                CardListSprite cs = null;
                if (cardLists.Count > 0)
                {
                    cs = cardLists.Pop();
                }
                else
                {
                    cs = GenerateNewCardList(cardsRoot.transform);
                    cs.SortType = SortType.CountValueDesc;
                    cs.transform.position = row[0].transform.position;
                    cs.CardFlyTime = cardsRoot.CardFlyTime;
                }
                if (!cs.AddRange(row, false))
                {
                    DebugWrapper.LogError("error ..." + row.Count);
                }
                cardsRoot.AddCard(cs, cardsRoot.Cards.Count, false);
            }
        }
    }

    /// <summary>
    /// 检渣卡牌列表是否都一样
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public static bool IsListContentAllEqual(CardListSprite list)
    {
        // Empty and single-card lists count as all equal. Otherwise every card's Value is compared
        // with the first card's.
        if (list.CardCount < 2)
        {
            return true;
        }
        for (int i = 1; i < list.CardCount; i++)
        {
            if (list.Cards[i].Value != list.Cards[0].Value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 选出dst卡牌列表中的卡牌中要返回的
    /// </summary>
    /// <param name="cardList"></param>
    /// <param name="cards"></param>
    /// <returns></returns>
    public static List<CardSpriteBase> FindAndRemoveCard(ScripCardListSprite cardList, IEnumerable<int> cards)
    {
        var retList = new List<CardSpriteBase>();
        // For each requested value, columns are searched in order and only the first match is
        // removed, so a value listed twice removes two cards. Values with no match are skipped, so
        // the result can be shorter than the request.
        foreach (var item in cards)
        {
            foreach (CardListSprite l in cardList.Cards)
            {
                var c = l.FindWithValue(item);
                if (c != null)
                {
                    l.RemoveCard(c, false);
                    retList.Add(c);
                    break;
                }
            }
        }
        return retList;
    }

    /// <summary>
    /// 检查卡牌列表中内容是否为空，如果为空，进行删除
    /// </summary>
    /// <param name="cardList"></param>
    public static void CheckScripCardList(ScripCardListSprite cardList)
    {
        // The loop walks backwards because RemoveCard deletes from this same list. A forward loop
        // would skip the entry after each removal.
        for (int i = cardList.Cards.Count - 1; i >= 0; i--)
        {
            if (cardList.Cards[i].CardCount == 0)
            {
                cardList.RemoveCard(cardList.Cards[i], false);
            }
        }
    }

    /// <summary>
    /// 吃牌类型转换为卡牌列表
    /// </summary>
    /// <param name="card"></param>
    /// <param name="eatType"></param>
    /// <returns></returns>
    public static ScripCardType.TScripCardNo[] EatTypeToCardList(ScripCardType.TScripCardNo card, ScripCardType.TEatType eatType)
    {
        ScripCardType.TScripCardNo[] cardlist = null;
        // Results are built by integer arithmetic on the enum value, and unlisted eat types return
        // null. For example, card 5 gives 5,6,7 for etHead, 4,5,6 for etMiddle and 3,4,5 for
        // etTrail.
        switch (eatType)
        {
            case ScripCardType.TEatType.etHead:
                cardlist = new ScripCardType.TScripCardNo[] { card, (ScripCardType.TScripCardNo)((int)card + 1), (ScripCardType.TScripCardNo)((int)card + 2) };
                break;
            case ScripCardType.TEatType.etMiddle:
                cardlist = new ScripCardType.TScripCardNo[] { (ScripCardType.TScripCardNo)((int)card - 1), card, (ScripCardType.TScripCardNo)((int)card + 1) };
                break;
            case ScripCardType.TEatType.etTrail:
                cardlist = new ScripCardType.TScripCardNo[] { (ScripCardType.TScripCardNo)((int)card - 2), (ScripCardType.TScripCardNo)((int)card - 1), card };
                break;
            case ScripCardType.TEatType.etHitchSingle:
                // (card + 9) % 20 + 1 shifts the number by ten with wraparound over 1 to 20: 3
                // gives 13, 13 gives 3 and 20 gives 10.
                var cardSingle = (ScripCardType.TScripCardNo)(((int)card + 9) % 20 + 1);
                // etHitchSingle keeps two of the given card plus one shifted card. etHitchDouble
                // below instead uses two shifted cards plus the given one.
                cardlist = new ScripCardType.TScripCardNo[] { card, card, cardSingle };
                break;
            case ScripCardType.TEatType.etHitchDouble:
                var cardDouble = (ScripCardType.TScripCardNo)(((int)card + 9) % 20 + 1);
                cardlist = new ScripCardType.TScripCardNo[] { cardDouble, cardDouble, card };
                break;
            case ScripCardType.TEatType.et2710:
                // Any number below 11 selects the scXiao 2-7-10 set, and 11 or above selects the
                // scDa set.
                if ((int)card < 11)
                {
                    cardlist = new ScripCardType.TScripCardNo[] { ScripCardType.TScripCardNo.scXiao_2, ScripCardType.TScripCardNo.scXiao_7, ScripCardType.TScripCardNo.scXiao_10 };
                }
                else
                {
                    cardlist = new ScripCardType.TScripCardNo[] { ScripCardType.TScripCardNo.scDa_2, ScripCardType.TScripCardNo.scDa_7, ScripCardType.TScripCardNo.scDa_10 };
                }
                break;
        }

        return cardlist;
    }

    public static ScripCardType.TScripCardNo[] SetCardToFirst(ScripCardType.TScripCardNo[] cards, ScripCardType.TScripCardNo card)
    {
        //允许保证只加载第一张！
        var temp = new List<ScripCardType.TScripCardNo>(cards);
        // Remove drops only the first occurrence, so [b,a,a] with a gives [a,b,a]. If card is
        // absent the result grows by one: [b,c] with a gives [a,b,c].
        temp.Remove(card);
        var list = new List<ScripCardType.TScripCardNo>() { card };
        list.AddRange(temp);
        return list.ToArray();
    }

    /// <summary>
    /// 将胡牌类型转换为卡牌类型
    /// </summary>
    /// <param name="cardNo"></param>
    /// <param name="huType"></param>
    /// <returns></returns>
    public static ScripCardType.TScripCardNo[] HuTypeToCardList(ScripCardType.TScripCardNo cardNo, ScripCardType.THuType huType)
    {
        ScripCardType.TScripCardNo[] cardlist = null;
        switch (huType)
        {
            // htButt and htWei give three copies, the htPao, htTi, htButtPao and htWeiPao cases
            // give four, and htSingle gives a pair. Unlisted types return null.
            case ScripCardType.THuType.htButt:
            case ScripCardType.THuType.htWei:
                cardlist = new ScripCardType.TScripCardNo[] { cardNo, cardNo, cardNo };
                break;
            case ScripCardType.THuType.htEat2710:
                cardlist = CardHelper.EatTypeToCardList(cardNo, ScripCardType.TEatType.et2710);
                break;
            case ScripCardType.THuType.htEatButt:
                cardlist = CardHelper.EatTypeToCardList(cardNo, ScripCardType.TEatType.etHitchDouble);
                break;
            case ScripCardType.THuType.htEatHead:
                cardlist = CardHelper.EatTypeToCardList(cardNo, ScripCardType.TEatType.etHead);
                break;
            case ScripCardType.THuType.htEatMiddle:
                cardlist = CardHelper.EatTypeToCardList(cardNo, ScripCardType.TEatType.etMiddle);
                break;
            case ScripCardType.THuType.htEatSingle:
                cardlist = CardHelper.EatTypeToCardList(cardNo, ScripCardType.TEatType.etHitchSingle);
                break;
            case ScripCardType.THuType.htEatTrail:
                cardlist = CardHelper.EatTypeToCardList(cardNo, ScripCardType.TEatType.etTrail);
                break;
            case ScripCardType.THuType.htPao:
            case ScripCardType.THuType.htTi:
            case ScripCardType.THuType.htButtPao:
            case ScripCardType.THuType.htWeiPao:
                cardlist = new ScripCardType.TScripCardNo[] { cardNo, cardNo, cardNo, cardNo };
                break;
            case ScripCardType.THuType.htSingle:
                cardlist = new ScripCardType.TScripCardNo[] { cardNo, cardNo };
                break;
        }
        return cardlist;
    }
}
