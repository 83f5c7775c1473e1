// Tests for the poker games' rooms (PDK, DDZ): a round's server messages through the room comms.
using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;
using Xunit;

/// <summary>
/// Feeds scripted server lines through each poker game's room comm with RoomCommFeed.Receive and
/// checks the typed messages that come back, indexed in the order the lines were fed. The DDZ tests
/// then pass parsed messages to a DDZRoomController. Before that they run
/// StartTests.RunTheStartOnce and sync the online game infos to DDZ, and they replace the
/// controller's view and comm outputs with no-op delegates. The SDH test parses its responses
/// directly and records the pushed view models so it can inspect the bury selection. The last test
/// drives a game-type switcher built on bare GameObjects.
/// </summary>
public class PokerRoomTests
{
    // Club 1..13, Diamond 14..26, Heart 27..39, Spade 40..52 (A..K).
    const int S3 = 42, H3 = 29, C4 = 4;

    [Fact]
    public void PdkRoundFromTheServersMessages()
    {
        // Each string array is one server line: the tag, the room name, then the fields. The 42,
        // 29 and 4 of the deal line come back as S3, H3 and C4.
        var got = RoomCommFeed.Receive(new PDK.PDKRoomComm(), 0,
            new[] { "<sg_Fa_Pai>", "r", "1", "42", "29", "4" },
            new[] { "<sg_Da_Pai_Select>", "r", "1", "1", "3|33", "42" },
            new[] { "<sg_Da_Pai>", "r", "1", "42;29", "1", "0", "-1" },
            new[] { "<sg_Null_Pai>", "r", "2" },
            new[] { "<sg_Win_Fan>", "r", "1", "0", "5", "1", "1", "10", "1", "0", "1", "0", "0" },
            new[] { "<sg_Game_Over>", "r" });

        var deal = Assert.IsType<PDK.TDealedCardsMsg>(got[0]);
        // Casting each card to int lets the result be compared with the numeric constants above.
        Assert.Equal(new[] { S3, H3, C4 }, deal.cards.Select(c => (int)c));
        var select = Assert.IsType<PDK.TRequestPlayCardsMsg>(got[1]);
        Assert.True(select.isFirstPlaying);
        // The combination list is kept as the raw string, with its separator still in it.
        Assert.Equal("3|33", select.combinationsStr);
        // By the numbering above, 42 is the spade three and 29 the heart three. The play's card
        // field joins them with a semicolon, which is why the play reads as a pair.
        var played = Assert.IsType<PDK.TPlayedCardsMsg>(got[2]);
        Assert.Equal(TCardCombination.cbPair, played.comb);        // the wire sends the combination's index
        // The pass line parses to the same message type as a play, so a consumer can tell the two
        // apart only by the card count.
        Assert.Empty(Assert.IsType<PDK.TPlayedCardsMsg>(got[3]).cards);   // a pass is a play without cards
        var fan = Assert.IsType<PDK.TGameCompletionInfos>(got[4]);
        Assert.Equal(1, fan.winnerIdx);
        // Only the first entry of winFanInfos is checked here.
        Assert.True(fan.winFanInfos[0].isBaoPai);
        Assert.Equal(10, fan.winFanInfos[0].sumCardCount);
        // The game-over line carries nothing after the room name and still yields its own message
        // type.
        Assert.IsType<PDK.TGameOverMsg>(got[5]);
    }

    [Fact]
    public void DdzRoundFromTheServersMessages()
    {
        var got = RoomCommFeed.Receive(new DDZ.DDZRoomComm(), 0,
            new[] { "<sg_Fa_Pai>", "r", "0", "13", "26" },
            new[] { "<sg_Da_Pai_Select>", "r", "0", "1", "KK|S35" },
            new[] { "<sg_Da_Pai>", "r", "0", "13;26", "2", "0", "-1" },
            new[] { "<sg_Win_Fan>", "r", "0", "1", "3", "1", "2", "2", "-6", "0", "12", "1", "-6" },
            new[] { "<sg_JiaoFen>", "r", "1", "2" });

        // The deal at index 0 is parsed but not inspected in this test.
        var select = Assert.IsType<DDZ.Comm.Resp.DaPaiSelect>(got[1]);
        Assert.True(select.CanPlay);
        // ValidCards is indexed. Entry 1 holds the card values taken from the combination string.
        Assert.Equal(new[] { TPDKUCardNo.uc3, TPDKUCardNo.uc4, TPDKUCardNo.uc5 }, select.ValidCards[1]);
        Assert.False(Assert.IsType<DDZ.Comm.Resp.DaPai>(got[2]).isBomb);
        var fan = Assert.IsType<DDZ.Comm.Resp.WinFan>(got[3]);
        Assert.True(fan.isDealerWin);
        // The dealer win shows as 12 for one seat and -6 for each of the other two, so the three
        // scores sum to zero.
        Assert.Equal(new[] { 12, -6, -6 }, fan.playerScores);     // each score at its seat's slot

        // Seat 1 bids 2: the room keeps the bid at that seat's place on this table (seat 0's view).
        StartTests.RunTheStartOnce();
        Configs.syncOnlineGameInfos(Common.GameSigns.DDZ);   // as joining the game does
        // m_SeatIdx fixes the viewing seat, and server seats are mapped to table places relative
        // to it.
        var data = new DDZ.DDZRoomData { m_SeatIdx = 0 };
        var room = new DDZ.DDZRoomController();
        room.initCommData(data);
        // No-op delegates let the controller push to the view and to the comm without any
        // receiver.
        room.pushToView = v => { };
        room.PushToComm = m => { };
        room.didReceiveJiaoFen(Assert.IsType<DDZ.Comm.Resp.JiaoFen>(got[4]), 0);
        // For a three-seat table seen from seat 0, server seat 1 lands at place 2, so the list
        // reads [-1, -1, 2] and -1 marks a place with no bid.
        Assert.Equal(new[] { -1, -1, 2 }, data.AskScoreModel.askScores);
    }

    [Fact]
    public void DdzDaoFanOfAllThreeSeatsIsKept()
    {
        // Seat 1 doubles against the dealer (seat 0), then seat 2 follows: every seat gets a slot.
        var got = RoomCommFeed.Receive(new DDZ.DDZRoomComm(), 0,
            new[] { "<sg_DaoFan>", "r", "1", "1", "1", "2", "0", "2" },
            new[] { "<sg_DaoFan>", "r", "2", "2", "2", "2", "0", "4" });

        StartTests.RunTheStartOnce();
        Configs.syncOnlineGameInfos(Common.GameSigns.DDZ);
        var data = new DDZ.DDZRoomData { m_SeatIdx = 0 };
        var room = new DDZ.DDZRoomController();
        room.initCommData(data);
        room.pushToView = v => { };
        room.PushToComm = m => { };
        // The messages are applied in server order: seat 1's message first, then seat 2's.
        room.didReceiveDaoFan(Assert.IsType<DDZ.Comm.Resp.DaoFan>(got[0]), 0);
        room.didReceiveDaoFan(Assert.IsType<DDZ.Comm.Resp.DaoFan>(got[1]), 0);

        var model = data.DaoFanModel;
        // FindInfo is keyed by seat type, so each server seat index is converted with
        // SeatIndexToSeatType before the lookup. After both messages the dealer's multiplier reads
        // 4.
        Assert.Equal(4, model.FindInfo(data.SeatIndexToSeatType(0)).multiplier);
        Assert.Equal(DDZ.DaoFanType.Dao, model.FindInfo(data.SeatIndexToSeatType(1)).type);
        Assert.Equal(DDZ.DaoFanType.Gen, model.FindInfo(data.SeatIndexToSeatType(2)).type);
    }

    [Fact]
    public void SdhBidThenTrumpSetTheRoundAndLetTheDealerBury()
    {
        var data = new SDH.SDHRoomData();
        var room = new SDH.SDHRoomController();
        room.initCommData(data);
        // The seat index is set after initCommData, on the same data object the controller now
        // holds.
        data.m_SeatIdx = 0;
        var views = new List<object>();
        // Only each pushed model's modelData is kept, so the later bury request can be found by
        // its type.
        room.pushToView = v => views.Add(v.modelData);
        room.PushToComm = m => { };

        var bid = new SDH.Comm.Resp.JiaoFenResult();
        bid.Parse(new List<string> { "<sg_JiaoFen_Result>", "r", "0", "70", "2" });
        room.didReceiveJiaoFenResult(bid, 0);
        // The result line's three fields give maker seat 0, bid 70 and multiplier 2.
        Assert.Equal((0, 70, 2), (data.m_MakerSeatIdx, data.AskScore, data.Multiplier));
        // Once the bid is settled, the phase moves on to choosing trump.
        Assert.Equal(SDH.SDHGamePhase.ChooseHostBegin, data.GamePhase);

        var trump = new SDH.Comm.Resp.JiaoZhu();
        trump.Parse(new List<string> { "<sg_JiaoZhu>", "r", "0", "3" });
        room.didReceiveJiaoZhu(trump, 0);
        // By the card numbering, 27 is the heart ace and 5 a club, so a trump choice of 3 makes
        // hearts trump here.
        Assert.True(data.HostInfo.IsHost((TCardNo)27));      // a heart is trump now
        Assert.False(data.HostInfo.IsHost((TCardNo)5));      // a club is not
        // The dealer (this seat) buries eight cards, no fewer.
        var bury = views.OfType<Components.Card.CardSelectModel>().Last();
        Assert.Equal(Components.Card.CardAction.PutBase, bury.action);
        // The validator is given arrays of default cards, so it is checked on count alone: 8
        // passes and 7 fails.
        Assert.True(bury.validator(new TCardNo[8]));
        Assert.False(bury.validator(new TCardNo[7]));
    }

    [Fact]
    public void GameTypeSwitchShowsTheDefaultWhenNoEntryMatchesEvenIfOthersAreHidden()
    {
        var switcher = new UnityEngine.GameObject("switch").AddComponent<PokerGames.SDH.Room.View.SwitchByGameType.ActiveSwitcher>();
        // The config is read with GetComponent right after ActiveSwitcher is added, so adding the
        // switcher also provides its SwitcherConfig.
        var config = switcher.GetComponent<PokerGames.SDH.Room.View.SwitchByGameType.SwitcherConfig>();
        var pdkOnly = new UnityEngine.GameObject("pdk");
        var fallback = new UnityEngine.GameObject("default");
        // The fallback starts inactive, so only the switch can make it active.
        fallback.SetActive(false);
        config.Config = new[] { new PokerGames.SDH.Room.View.SwitchByGameType.SwitcherConfig.Item { GameType = Common.GameType.PDK, Object = pdkOnly } };
        config.UnApplyForMismatchItems = true;
        config.ApplyDefaultIfNoFire = true;
        config.defaultApplyObject = fallback;

        // SDH matches no entry. UnApplyForMismatchItems deactivates the PDK-only object, and
        // ApplyDefaultIfNoFire activates the default object.
        switcher.Switch(Common.GameType.SDH);

        Assert.False(pdkOnly.activeSelf);
        Assert.True(fallback.activeSelf);
    }
}
