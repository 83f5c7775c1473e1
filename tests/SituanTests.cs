// Tests for the SITUAN game (src/SITUAN): its room comm and its room controller.
using System.Collections.Generic;
using System.Linq;
using ChinesePokerAI;
using Common.GameModel.GameResult;
using Common.GameModel.GameResult.View;
using GameBase;
using SITUAN;
using SITUAN.Comm;
using Xunit;

public class SituanTests
{
    [Fact]
    public void RoomCommTurnsARoundsLinesIntoItsMessages()
    {
        // Five server lines go through the comm in one batch. The messages come back in the order
        // they were fed, so got[i] matches the i-th line.
        var got = RoomCommFeed.Receive(new SITUANRoomComm(), 0,
            new[] { "<sg_Fa_Pai>", "r", "2", "3", "16", "29" },
            new[] { "<sg_Da_Pai_Select>", "r", "0", "2", "7", "0", "3;2|17;4" },
            new[] { "<sg_Da_Pai_Select>", "r", "0", "0", "8", "0" },
            new[] { "<sg_Da_Pai>", "r", "2", "3;16", "1" },
            new[] { "<sg_Win_Fan>", "r", "1", "0", "-1", "10", "20", "30", "40" });

        var deal = Assert.IsType<SITUAN.Comm.Resp.FaPai>(got[0]);
        Assert.Equal(2, deal.seatIndex);
        Assert.Equal(new[] { 3, 16, 29 }, deal.cards.Select(c => (int)c));
        // The last field of the first select line becomes two ValidCards.
        var control = Assert.IsType<SITUAN.Comm.Resp.DaPaiSelect>(got[1]);
        Assert.False(control.IsSelf);                       // seat 0 plays its partner's hand
        Assert.Equal(new[] { new ValidCard(TSITUANUCardNo.uc5, 2), new ValidCard(TSITUANUCardNo.ucAnySame, 4) }, control.ValidCards);
        // A select line without that field gives null ValidCards.
        Assert.Null(Assert.IsType<SITUAN.Comm.Resp.DaPaiSelect>(got[2]).ValidCards);   // pass only
        Assert.Equal(TSITUANUCardNo.uc3, Assert.IsType<SITUAN.Comm.Resp.DaPai>(got[3]).uCardType);
        var fan = Assert.IsType<SITUAN.Comm.Resp.WinFan>(got[4]);
        Assert.True(fan.isBalance);
        Assert.Equal(new[] { 10, 20, 30, 40 }, fan.scores);

        // The request puts its fields after its header in constructor order, joining the cards
        // with ";".
        Assert.Equal(new List<string> { "<cg_Da_Pai>", "r", "0", "2", "7", "3;16" },
            new SITUAN.Comm.Req.DaPai("r", 0, 2, 7, new[] { (TCardNo)3, (TCardNo)16 }).Assemble(0));
    }

    [Fact]
    public void WinFanShowsTheTeamsScoresWithTheLocalPlayersTeamFirst()
    {
        // Runs the app's start and syncs the game configs first, because the controller reads
        // both.
        StartTests.RunTheStartOnce();
        Configs.syncOnlineGameInfos(Common.GameSigns.SITUAN);   // as joining the game does
        var data = new SITUANRoomData { m_SeatIdx = 1, m_IsInGameHistroy = true };
        // Seats 1 and 3 share team 1 with the local seat 1: 20 + 40 = 60 against 10 + 30 = 40, and
        // the local team is listed first.
        data.teamIDs = new[] { 0, 1, 0, 1 };
        var room = new SITUANRoomController();
        room.initCommData(data);
        var shown = new List<object>();
        room.pushToView = vm => shown.Add(vm.modelData);
        room.PushToComm = msg => { };

        room.didReceiveWinFan(new SITUAN.Comm.Resp.WinFan { isBalance = true, winnerSeatIndex = -1, scores = new[] { 10, 20, 30, 40 } }, 0);

        var result = shown.OfType<TeamScoreResult3DView.TeamScoreResultViewModel>().Single().teamScoreResult;
        Assert.Equal(new[] { 60, 40 }, result.teamScores);  // seats 1 and 3 are the local team
        Assert.True(result.isSelfWin);
        // The controller also stores the result on the room data it was given.
        Assert.Equal(result, data.teamResult);
    }
}
