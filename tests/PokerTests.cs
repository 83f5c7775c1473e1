// Tests for the poker games: ChinesePokerAI (PDK, DDZ, SDH, SITUAN rules and advisors),
// SDH, PDK, DDZ, NCGZ, ScripCardType.
using System;
using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;
using ChinesePokerAI.SDH;
using ScripCardType;
using SDH;
using Xunit;

/// <summary>
/// Each test builds its cards from plain integers with the helpers below and checks what the games'
/// static entry points return: advisors give needAdd and needRemove, and validators give a bool.
/// </summary>
public class PokerTests
{
    /// <summary>
    /// Casts each integer to a TCardNo, keeping order and duplicates, so a test can write a hand in
    /// the numbering given below.
    /// </summary>
    static TCardNo[] Cards(params int[] nos)
    {
        return nos.Select(n => (TCardNo)n).ToArray();
    }

    /// <summary>
    /// Fills a fresh list from the server's combination string. The tests index the result by
    /// position: "3|33|S36" gives at least three entries, and the third is 3, 4, 5, 6.
    /// </summary>
    static List<List<TPDKUCardNo>> Combs(string str)
    {
        var list = new List<List<TPDKUCardNo>>();
        GameImport.strToUCardSetArray(str, list);
        return list;
    }

    /// <summary>
    /// Sorts ascending so that assertions do not depend on the order an advisor returns cards in. A
    /// null array becomes an empty one, so a null result can still be compared.
    /// </summary>
    static int[] Sorted(TCardNo[] cards)
    {
        return (cards ?? new TCardNo[0]).Select(c => (int)c).OrderBy(c => c).ToArray();
    }

    // Club 1..13, Diamond 14..26, Heart 27..39, Spade 40..52 (A..K), jokers 53, 54.
    const int S3 = 42, H3 = 29, C4 = 4, C5 = 5, D6 = 19, CK = 13, DK = 26, C2 = 2, D2 = 15;

    [Fact]
    public void PdkAdvisorChoosesSmallestLegalPlayWithTheMustHitCard()
    {
        // The hand holds both 3s, and the 4, 5 and 6 that the straight needs. No offered
        // combination uses the club K.
        var hand = Cards(S3, H3, C4, C5, D6, CK);
        var combs = Combs("3|33|S36");
        Assert.Equal(new[] { TPDKUCardNo.uc3, TPDKUCardNo.uc4, TPDKUCardNo.uc5, TPDKUCardNo.uc6 }, combs[2]);

        // The third argument is the card every play must include. With nothing picked and no card
        // clicked, the advisor proposes the spade 3 alone.
        var advisor = AIDelegate.GetAdvisor(hand, combs, Cards(S3));
        Assert.Equal(new[] { S3 }, Sorted(advisor(new TCardNo[0], TCardNo.CardNo_None).needAdd));

        // Picking the 5 points to the straight, which must carry the spade 3.
        var result = advisor(Cards(C5), (TCardNo)C5);
        // Picked {5} plus added {4, 6, S3} gives the straight 3-4-5-6. The 5 already belongs to
        // it, so nothing is removed.
        Assert.Equal(new[] { C4, D6, S3 }, Sorted(result.needAdd));
        Assert.Empty(result.needRemove);
    }

    [Fact]
    public void PdkValidatorJudgesAPlayAgainstTheServerCombinations()
    {
        // With false as the first argument, an empty play is rejected. The offered combinations
        // accept the straight in any card order and the pair of 3s, but not 4-5, which matches
        // none of them.
        var validator = AIDelegate.GetValidator(false, Combs("3|33|S36"));
        Assert.True(validator(Cards(C5, S3, D6, C4)));
        Assert.True(validator(Cards(S3, H3)));
        Assert.False(validator(Cards(C4, C5)));
        Assert.False(validator(new TCardNo[0]));
        // With true as the first argument, the empty play is accepted.
        Assert.True(AIDelegate.GetValidator(true, Combs("3"))(new TCardNo[0]));
    }

    [Fact]
    public void DdzAdvisorBeatsTheTableOrPassesWhenNothingCan()
    {
        // The server offers only KK and 22, so the spare club 5 can never be part of a play.
        var hand = Cards(CK, DK, C2, D2, C5);
        var valid = Combs("KK|22");
        var advisor = DDZAI.GetAdvisor(hand, valid);
        // With nothing picked, the advisor proposes the pair of Ks, not the pair of 2s.
        Assert.Equal(new[] { CK, DK }, Sorted(advisor(new TCardNo[0], TCardNo.CardNo_None).needAdd));

        // Clicking a 2 while a K is picked swaps to the pair of 2s.
        var swap = advisor(Cards(CK, C2), (TCardNo)C2);
        Assert.Equal(new[] { D2 }, Sorted(swap.needAdd));
        Assert.Equal(new[] { CK }, Sorted(swap.needRemove));
        Assert.True(DDZAI.GetValidator(valid)(Cards(D2, C2)));
        Assert.False(DDZAI.GetValidator(valid)(Cards(CK, C2)));

        // With no combination offered, the advisor returns null for needAdd rather than an empty
        // array, and the validator rejects any play.
        var none = new List<List<TPDKUCardNo>>();
        Assert.Null(DDZAI.GetAdvisor(hand, none)(new TCardNo[0], TCardNo.CardNo_None).needAdd);
        Assert.False(DDZAI.GetValidator(none)(Cards(C5)));
    }

    // Hearts are trump; 7s, 2s and jokers are always trump.
    static readonly HostInfo HeartHost = HostInfo.Create(TCardColor.ccHeart);

    /// <summary>
    /// Each row is a card list, and whether it forms a tractor with hearts as trump. The rows cover
    /// runs inside a plain suit, runs across the always-trump 7s, 2s and jokers, and lists that are
    /// not two pairs.
    /// </summary>
    [Theory]
    [InlineData(new[] { 31, 31, 32, 32 }, true)]   // heart 5 5 6 6
    [InlineData(new[] { 32, 32, 34, 34 }, true)]   // heart 6 6 8 8: the 7 is not in the suit run
    [InlineData(new[] { 5, 5, 6, 6 }, true)]       // club 5 5 6 6
    [InlineData(new[] { 46, 46, 33, 33 }, true)]   // spade 7 pair then trump-suit 7 pair
    [InlineData(new[] { 27, 27, 41, 41 }, true)]   // heart A pair then off-suit 2 pair
    [InlineData(new[] { 53, 53, 54, 54 }, true)]   // small and big jokers
    [InlineData(new[] { 41, 41, 2, 2 }, false)]    // two off-suit 2 pairs rank the same
    [InlineData(new[] { 31, 31, 6, 6 }, false)]    // trump and club
    [InlineData(new[] { 31, 32, 31, 33 }, false)]  // not pairs
    [InlineData(new[] { 31, 31 }, false)]          // one pair is no tractor
    public void SdhTractorRulesWithTrumps(int[] cards, bool isTractor)
    {
        Assert.Equal(isTractor, TCardsMacth.isTractor(Cards(cards), HeartHost));
    }

    [Fact]
    public void SdhLeaderAndFollowerValidators()
    {
        // 9 and 22 are the club 9 and the diamond 9: the same rank, but IsPair needs equal card
        // numbers.
        Assert.True(TCardsMacth.IsPair(Cards(9, 9)));
        Assert.False(TCardsMacth.IsPair(Cards(9, 22)));
        // 46 is the spade 7, 39 the heart K and 54 a joker; each is trump under HeartHost.
        Assert.True(TCardsMacth.IsAllHost(Cards(46, 39, 54), HeartHost));

        var leader = TCardsMacth.GetLeaderValidator(HeartHost);
        // The club 9 with the club K passes because both cards are in one plain suit.
        Assert.True(leader(Cards(9, 13)));
        Assert.False(leader(Cards(9, 35)));   // club 9 with the trump heart 9

        // Clubs were led, two cards; the hand holds one club, so it must go with any other card.
        var remain = Cards(9, 44, 45, 44);
        var follower = TCardsMacth.GetFollowerValidator(HeartHost, remain, TCardHostType.chtClub, 2, null, null);
        Assert.True(follower(Cards(9, 44)));
        // Two spades fail while the club 9 is held, and three cards fail because two were led.
        Assert.False(follower(Cards(44, 45)));
        Assert.False(follower(Cards(9, 44, 45)));

        // The server names the pair to follow a pair lead with.
        var pairs = new[] { Cards(44, 44) };
        // With a named pair, only that exact pair follows; 44 with 45 is refused.
        var pairFollower = TCardsMacth.GetFollowerValidator(HeartHost, remain, TCardHostType.chtSpade, 2, null, pairs);
        Assert.True(pairFollower(Cards(44, 44)));
        Assert.False(pairFollower(Cards(44, 45)));
        var advisor = TCardsMacth.GetAdvisor(Cards(9), pairs);
        // Clicking one spade 5 while holding it adds its partner 44 and the club 9 passed as the
        // advisor's first argument.
        Assert.Equal(new[] { 9, 44 }, Sorted(advisor(Cards(44), (TCardNo)44).needAdd));
    }

    [Fact]
    public void SituanValidCardsJudgeJokersAndSameRanks()
    {
        // Count 4: three 53s and one 54 pass, while two of each fail.
        var yyyz = new ValidCard(TSITUANUCardNo.ucYYYZ, 4);
        Assert.True(yyyz.Valid(Cards(53, 53, 54, 53)));
        Assert.False(yyyz.Valid(Cards(53, 54, 54, 53)));
        var anyMore = new ValidCard(TSITUANUCardNo.ucAnyMore, 2);
        // 5, 18 and 31 are the club, diamond and heart 5s; two cards of different ranks fail.
        Assert.True(anyMore.Valid(Cards(5, 18, 31)));
        Assert.False(anyMore.Valid(Cards(5, 6)));
        // 5 and 44 are the club and spade 5s, so they match uc5 and not uc6.
        Assert.True(new ValidCard(TSITUANUCardNo.uc5, 2).Valid(Cards(5, 44)));
        Assert.False(new ValidCard(TSITUANUCardNo.uc6, 2).Valid(Cards(5, 44)));
    }

    [Fact]
    public void ScripCardsParseFromTheServerString()
    {
        Assert.Equal(new[] { TScripCardNo.scXiao_1, TScripCardNo.scDa_10 }, TScripCardCommonFunction.StrToScripCardNos("1;20", ";"));
        // One field that does not parse empties the whole result, rather than keeping the fields
        // parsed before it.
        Assert.Empty(TScripCardCommonFunction.StrToScripCardNos("1;x", ";"));
    }

    /// <summary>
    /// The ranks follow the numbering above: one to four cards of one rank, four jokers split two
    /// and two, four of one joker, and seven cards of one rank.
    /// </summary>
    [Theory]
    [InlineData(new[] { 5 }, NCGZ.CardsAlias.Single)]
    [InlineData(new[] { 5, 44 }, NCGZ.CardsAlias.Pair)]
    [InlineData(new[] { 5, 18, 31 }, NCGZ.CardsAlias.Triple)]
    [InlineData(new[] { 5, 18, 31, 44 }, NCGZ.CardsAlias.Boomb)]
    [InlineData(new[] { 53, 53, 54, 54 }, NCGZ.CardsAlias.Boomb)]     // two of each joker
    [InlineData(new[] { 53, 53, 53, 53 }, NCGZ.CardsAlias.Dun)]       // four of one joker
    [InlineData(new[] { 5, 18, 31, 44, 5, 18, 31 }, NCGZ.CardsAlias.Dun)]
    [InlineData(new[] { 5, 6 }, NCGZ.CardsAlias.Null)]
    public void NcgzRecognizesCombinations(int[] cards, NCGZ.CardsAlias alias)
    {
        Assert.Equal(alias, NCGZ.NCGZAI.Recognize(Cards(cards)));
    }

    [Fact]
    public void NcgzBasicAdvisorPicksTheMovedCardsGroup()
    {
        var hand = Cards(5, 18, 31, 6, 53);
        // Picked {18, 6} with 18 clicked: the other two 5s (club 5, heart 5) are added and the
        // club 6 removed, making the triple; the joker stays out.
        var result = NCGZ.NCGZAI.GetBasicAdvisor(hand)(Cards(18, 6), (TCardNo)18);
        Assert.Equal(new[] { 5, 31 }, Sorted(result.needAdd));
        Assert.Equal(new[] { 6 }, Sorted(result.needRemove));
    }

    [Fact]
    public void SdhPointBundlesIgnoreSuitAndOrder()
    {
        // Spade 5, club 5 and club K give ranks 5, 5, K, with the suits dropped and the ranks
        // sorted.
        var bundle = new CardPointBundle(Cards(44, 5, 13));
        Assert.Equal(new[] { TUCardNo.uc5, TUCardNo.uc5, TUCardNo.ucK }, bundle.cards);
        Assert.True(bundle == new CardPointBundle(TUCardNo.ucK, TUCardNo.uc5, TUCardNo.uc5));
        // One 5 and the K differ from 5, 5, K, so equality compares the whole rank list, not just
        // the ranks present.
        Assert.False(bundle == new CardPointBundle(Cards(44, 13)));
    }

    [Fact]
    public void SdhChooseHostWindowShownAtOnceInAReplayHasItsAuthoredScale()
    {
        // The window is authored at scale 2.
        var root = new UnityEngine.GameObject("window").transform;
        root.localScale = new UnityEngine.Vector3(2, 2, 2);
        var holder = new UnityEngine.GameObject("effects");
        // The holder stays inactive until viewRoot has been set by reflection, so that Awake finds
        // the root when the holder turns active.
        holder.SetActive(false);
        var effects = holder.AddComponent<SDH.View.ChooseHostWindowEffect>();
        typeof(SDH.View.ChooseHostWindowEffect).GetField("viewRoot", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(effects, root);
        holder.SetActive(true);   // Awake keeps the authored scale and collapses the window

        // After Show(true), the window is active again at scale 2, not at its collapsed size.
        effects.Show(true);
        Assert.True(root.gameObject.activeSelf);
        Assert.Equal(new UnityEngine.Vector3(2, 2, 2), root.localScale);
    }

    [Fact]
    public void NcgzGameDataTakesARoundsScoresThenTheSettlement()
    {
        // Grade starts Invalid so the settlement below has a value to replace.
        var data = new NCGZ.PlayerGameData { grade = NCGZ.WinGrade.Invalid };
        // A round's points (sg_Update_Scores) arrive as a delta; only the fields it sets change.
        data.AssignChangesOnly(new NCGZ.PlayerGameData(NCGZ.PlayerGameData.Empty) { dunCount = 1, jokerCount = 2, gotScore = 25 });
        Assert.Equal(25, data.changes.gotScore);
        Assert.Equal(1, data.changes.dunCount);
        data.AssignChangesOnly(new NCGZ.PlayerGameData(NCGZ.PlayerGameData.Empty) { gotScore = 40 });
        // gotScore goes from 25 to 40, so changes holds 15. This delta leaves dunCount unset, so
        // its change is 0, and jokerCount keeps its 2.
        Assert.Equal(15, data.changes.gotScore);
        Assert.Equal(0, data.changes.dunCount);
        Assert.Equal(2, data.jokerCount);

        // The settlement (sg_Win_Fan) fills the grade and the score lines, and keeps the counts.
        data.AssignChangesOnly(new NCGZ.PlayerGameData(NCGZ.PlayerGameData.Empty)
        {
            grade = NCGZ.WinGrade.First, gotScore = 40, dunScore = 20, jokerScore = 10, gradeScore = 30, totalScore = 100,
        });
        // gotScore is 40 again, so its change drops to 0, and dunCount keeps the 1 from the first
        // round.
        Assert.Equal(NCGZ.WinGrade.First, data.grade);
        Assert.Equal(100, data.totalScore);
        Assert.Equal(1, data.dunCount);
        Assert.Equal(0, data.changes.gotScore);
        Assert.False(data.IsEmpty);
        Assert.True(new NCGZ.PlayerGameData(NCGZ.PlayerGameData.Empty).IsEmpty);
    }

    [Fact]
    public void SdhRankTextStyleReadsBackItsFontSize()
    {
        var style = new RankTextStyle { rank = ScoreRank.Player, fontSize = 60 };

        // A round trip through Serialize and Deserialize must keep both the rank and the font size
        // of 60.
        var back = RankTextStyle.Deserialize(style.Serialize());

        Assert.Equal((ScoreRank.Player, 60), (back.rank, back.fontSize));
    }
}
