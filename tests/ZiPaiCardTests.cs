// Tests for the zipai card layer: a hand's columns regrouped for the most hu-xi, and the meld cards of a win.
using System.Linq;
using Components.Card;
using ScripCardType;
using UnityEngine;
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
