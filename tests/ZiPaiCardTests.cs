// Tests for the zipai card layer: a hand's columns regrouped for the most hu-xi, a hand card dragged to another column,
// and the meld cards of a win.
using System.Linq;
using Components.Card;
using ScripCardType;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ZiPaiCardTests
{
    static CardSpriteBase Card(int value)
    {
        var card = new GameObject("card").AddComponent<CardSpriteBase>();
        card.gameObject.AddComponent<RectTransform>();
        card.Value = value;
        return card;
    }

    [Fact]
    public void HandColumnsAreRegroupedForMostHuXiReusingTheirStacks()
    {
        var hand = new GameObject("hand").AddComponent<ScripCardListSprite>();
        hand.MaxCardCount = 10;
        var columns = new[] { new[] { 11, 2, 11, 7 }, new[] { 10, 11, 4, 5 }, new[] { 9, 19 } }.Select(values =>
        {
            var column = CardHelper.GenerateNewCardList(hand.transform);
            column.SortType = SortType.CountValueDesc;
            Assert.True(column.AddRange(values.Select(Card).ToList(), false));
            hand.AddCard(column, hand.Cards.Count, false);
            return column;
        }).ToList();

        CardHelper.ArrangeCards2(hand, 10);

        // the triplet of big ones, the small 2-7-10, the run 4-5, then 9 with its big twin; each column sorted
        // by count, then value down
        Assert.Equal("11 11 11|10 7 2|5 4|19 9",
            string.Join("|", hand.Cards.Select(c => string.Join(" ", c.Cards.Select(x => x.Value)))));
        Assert.All(columns, c => Assert.Contains(c, hand.Cards));
        Assert.All(hand.Cards, c => Assert.Equal(hand.transform, c.transform.parent));
    }

    [Theory]
    // dropped on the middle of the pair's column the 3 joins it; dropped on its right edge it starts a new column
    [InlineData(50f, "5 5 3")]
    [InlineData(90f, "5 5|3")]
    public void DraggedHandCardJoinsOrStartsTheColumnItIsDroppedOn(float dropX, string expected)
    {
        var area = new GameObject("area").AddComponent<RectTransform>();
        area.sizeDelta = new Vector2(1000, 1000);
        var hand = new GameObject("hand").AddComponent<ScripCardListSprite>();
        hand.MaxCardCount = 10;
        hand.CardScale = 1;
        hand.CardMargin = new Vector3(1, 0, 0);
        foreach (var values in new[] { new[] { 3 }, new[] { 5, 5 } })
        {
            var column = CardHelper.GenerateNewCardList(hand.transform);
            column.AddRange(values.Select(Card).ToList(), false);
            hand.AddCard(column, hand.Cards.Count, false);
        }
        hand.UpdateChildrenTransform(false, true);   // columns 100 wide at x -50 and 50
        var dragManager = new GameObject("drag").AddComponent<HandCardDragManager>();
        dragManager.DragAreaTransform = area;
        dragManager.CardDragEffect = new GameObject("effect");
        dragManager.CardInsertFlag = new GameObject("flag");
        EngineLoop.Frame();   // Start takes the drag bounds from the area
        dragManager.Init(hand);

        var three = hand.Cards[0].Cards[0];
        PointerEventData At(float x) => new PointerEventData(null) { pressPosition = new Vector2(-50, 0), position = new Vector2(x, 0) };
        three.DragComponent.OnBeginDrag(At(-40));
        three.DragComponent.OnDrag(At(dropX));
        three.DragComponent.OnEndDrag(At(dropX));

        Assert.Equal(expected, string.Join("|", hand.Cards.Select(c => string.Join(" ", c.Cards.Select(x => x.Value)))));
        Assert.Equal(hand.Cards.Last().transform, three.transform.parent);
    }

    [Theory]
    [InlineData(THuType.htEatMiddle, TScripCardNo.scXiao_5, "4 5 6")]
    [InlineData(THuType.htEatSingle, TScripCardNo.scXiao_3, "3 3 13")]
    [InlineData(THuType.htEatButt, TScripCardNo.scDa_3, "3 3 13")]
    [InlineData(THuType.htEat2710, TScripCardNo.scDa_4, "12 17 20")]
    [InlineData(THuType.htWeiPao, TScripCardNo.scXiao_7, "7 7 7 7")]
    public void WinTypeGivesItsMeldCards(THuType huType, TScripCardNo card, string expected)
    {
        var cards = CardHelper.HuTypeToCardList(card, huType);
        Assert.Equal(expected, string.Join(" ", cards.Select(c => (int)c)));
    }
}
