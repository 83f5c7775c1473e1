// Tests for the zipai part: the zipai and SITUAN AI choosing a play, a zipai server message
// parsed, and the vibration switch.
using System.Linq;
using ChinesePokerAI;
using MoreMountains.NiceVibrations;
using ScripCardType;
using SITUAN.AI;
using UnityEngine;
using Xunit;
using ZiPaiGames.Common.AI;

public class ZiPaiTests
{
    static int[][] Groups(int minWinHuXi, params TScripCardNo[] hand) =>
        ScripCardAI.maxHuXi(hand, minWinHuXi).Select(g => g.Select(c => (int)c).ToArray()).ToArray();

    [Fact]
    public void ZiPaiAIGroupsHuXiFirstThenRunsThenLeftovers()
    {
        // a big triplet (6 hu-xi) and a small 2-7-10 (3): 9 is under the 10 asked, so the partial run 4-5 comes next,
        // and the lone 9 pairs with its big twin 19
        var groups = Groups(10, TScripCardNo.scDa_1, TScripCardNo.scXiao_2, TScripCardNo.scDa_1, TScripCardNo.scXiao_7,
            TScripCardNo.scXiao_10, TScripCardNo.scDa_1, TScripCardNo.scXiao_4, TScripCardNo.scXiao_5,
            TScripCardNo.scXiao_9, TScripCardNo.scDa_9);

        Assert.Equal(new[] { new[] { 11, 11, 11 }, new[] { 2, 7, 10 }, new[] { 4, 5 }, new[] { 9, 19 } }, groups);
    }

    [Theory]
    // the big 1-2-3 gives 6 hu-xi: with 6 asked the 6-6 goes with its twin 16 (0 hu-xi groups first), with 10 asked
    // the pair is kept apart first
    [InlineData(6, "12 11 13|6 6 16")]
    [InlineData(10, "12 11 13|6 6|16")]
    public void ZiPaiAIOrderDependsOnHuXiAsked(int minWinHuXi, string expected)
    {
        var groups = Groups(minWinHuXi, TScripCardNo.scDa_1, TScripCardNo.scDa_2, TScripCardNo.scDa_3,
            TScripCardNo.scXiao_6, TScripCardNo.scXiao_6, TScripCardNo.scDa_6);

        Assert.Equal(expected, string.Join("|", groups.Select(g => string.Join(" ", g))));
    }

    [Theory]
    // an older server sends no cancel/always fields: both count as set
    [InlineData(false, true, true)]
    [InlineData(true, false, false)]
    public void ZiPaiSelectActionMessageGivesTheWaysToEatEachCard(bool withFlags, bool canCancel, bool alwaysCanAction)
    {
        // the eat tree: two hex digits a card, a bit an eat type; card 3 may be eaten as head or middle (0x06)
        var tree = string.Concat(Enumerable.Range(0, 43).Select(i => i == 3 ? "06" : "00"));
        var fields = new System.Collections.Generic.List<string> { "<sg_Select_Action>", "x", "1", "3", "1", "0", "1", tree, "7" };
        if (withFlags)
            fields.AddRange(new[] { "0", "0" });

        var msg = PHZ.ParseRoomProtocol.ParseSelectAction(fields);

        Assert.Equal((1, TScripCardNo.scXiao_3, true, false, true, 7), (msg.SeatIndex, msg.CardNo, msg.CanButt, msg.CanWin, msg.CanEat, msg.ActionKey));
        Assert.Equal(new[] { TEatType.etHead, TEatType.etMiddle }, msg.EatTypeTree[3]);
        Assert.All(msg.EatTypeTree.Where((_, i) => i != 3), ways => Assert.Empty(ways));
        Assert.Equal((canCancel, alwaysCanAction), (msg.CanCancel, msg.AlwaysCanAction));
    }

    [Fact]
    public void SituanAISuggestsEveryCardOfTheSelectedRankAndCountsPoints()
    {
        var hand = new[] { TCardNo.crClub_5, TCardNo.crHeart_5, TCardNo.crSpade_K, TCardNo.crClub_3 };
        var valids = new[] { new ValidCard(TSITUANUCardNo.ucAnySame, 2) };

        var advice = CardsMatch.GetAdvisor(hand, valids, true)(new TCardNo[0], TCardNo.crHeart_5);
        Assert.Equal(new[] { TCardNo.crClub_5, TCardNo.crHeart_5 }, advice.needAdd);

        // with no valid plays the pick is kept as it is
        var kept = CardsMatch.GetAdvisor(hand, null, false)(new[] { TCardNo.crClub_3 }, TCardNo.crInvalid);
        Assert.Null(kept.needAdd);
        Assert.Equal(new[] { TCardNo.crClub_3 }, kept.needRemove);

        var validator = CardsMatch.GetValidator(valids);
        Assert.True(validator(new[] { TCardNo.crClub_5, TCardNo.crHeart_5 }));
        Assert.False(validator(new[] { TCardNo.crClub_5, TCardNo.crSpade_K }));
        Assert.Equal(new[] { TCardNo.crClub_5, TCardNo.crHeart_5, TCardNo.crSpade_K }, CardsMatch.GetPointCards(hand));
    }

    [Fact]
    public void VibrationSwitchesOffAndOnAndIsSaved()
    {
        bool? told = null;
        MMVibrationManager.onSetVibrationOn = on => told = on;
        try
        {
            MMVibrationManager.ToggleVibrationOn(false);
            Assert.False(MMVibrationManager.isVibrationOn);
            Assert.False(told);
            Assert.Equal(0, PlayerPrefs.GetInt("MMVibrationManager.VibrationOn", 1));
            MMVibrationManager.Haptic(HapticTypes.HeavyImpact);   // off, and no haptic device here: nothing happens

            MMVibrationManager.ToggleVibrationOn(true);
            Assert.True(MMVibrationManager.isVibrationOn);
            Assert.True(told);
        }
        finally
        {
            MMVibrationManager.onSetVibrationOn = null;
        }
    }
}
