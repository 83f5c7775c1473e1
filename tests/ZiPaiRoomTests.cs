// Tests for the zipai (PHZ) room: a round's server messages through the room comm and its game comm, and the room
// controller handling them.
using System.Collections.Generic;
using System.Linq;
using PHZ;
using ScripCardType;
using Xunit;

public class ZiPaiRoomTests
{
    [Fact]
    public void PhzRoundFromTheServersMessages()
    {
        var noEats = string.Concat(Enumerable.Repeat("00", 43));
        var got = RoomCommFeed.Receive(new PHZRoomComm(), 123,
            new[] { "<sg_Begin_Play>", "r", "x", "1", "15000" },
            new[] { "<sg_Fa_Pai>", "r", "0", "1", "1", "11" },
            new[] { "<sg_Select_Action>", "r", "0", "3", "1", "0", "0", noEats, "7" },
            new[] { "<sg_Eat_Pai>", "r", "0", "3", "1" },
            new[] { "<sg_Wei_Pai>", "r", "1", "13", "1" },
            new[] { "<sg_Win_Pai>", "r", "0", "5", "2", "0" },
            new[] { "<sg_Fan_Xin>", "r", "0", "5", "6", "2" },
            new[] { "<sg_ShengPais>", "r", "4", "15" });

        var start = Assert.IsType<GameBase.TGameStartMsg>(got[0]);
        Assert.Equal((1, 15000), (start.MakerSeatIdx, start.MsMaxPlayingCardTime));
        Assert.Equal(new[] { 1, 1, 11 }, Assert.IsType<TDealCard>(got[1]).CardNos.Select(c => (int)c));
        var select = Assert.IsType<TSelectAction>(got[2]);
        Assert.Equal((TScripCardNo.scXiao_3, true, 123L), (select.CardNo, select.CanButt, select.ReceiveTimeTicks));
        Assert.Equal(new[] { TEatType.etHead }, Assert.IsType<TEatCard>(got[3]).EatTypeTree);
        Assert.True(Assert.IsType<TWeiCard>(got[4]).IsChouWei);
        var win = Assert.IsType<TWinCard>(got[5]);
        Assert.True(win.isFanPao(3));   // seat 2 fed the winning card
        Assert.Equal(2, Assert.IsType<TFanXing>(got[6]).XingCount);
        Assert.Equal(new[] { TScripCardNo.scXiao_4, TScripCardNo.scDa_5 }, Assert.IsType<TShengCards>(got[7]).CardNos);
    }

    [Fact]
    public void PhzWeiGoesToTheMeldAreaCountsTheSeatsHuXiAndAPaoTakesItFromThere()
    {
        var infos = GameBase.TOnlineGameInfos.instance();
        var oldSign = infos.gameSign;
        StartTests.RunTheStartOnce();
        Configs.syncOnlineGameInfos(Common.GameSigns.PHZ);   // as joining a game does: a zipai table of the shipped GameConfig
        try
        {
            var ctrl = new Common.ZiPaiRoomController();
            var views = new List<object>();
            ctrl.pushToView = vm => views.Add(vm.modelData);
            ctrl.initCommData(new PHZRoomCommData { m_SeatIdx = 0 });

            // the local seat makes a wei of the big 3 from its hand and the card it was dealt
            ctrl.DisposeWeiCard(new TWeiCard { SeatIndex = 0, CardNo = TScripCardNo.scDa_3 }, 0);
            var cmds = views.OfType<Components.Card.CardCmds>().ToList();
            Assert.Equal(new[] { Components.Card.CardAreaType.Out, Components.Card.CardAreaType.Hand }, cmds[0].moves.Select(m => m.src));
            Assert.Equal(Components.Card.CardAreaType.Point, cmds[1].moves.Single().dest);
            Assert.Equal(Components.Card.CardAction.Wei, views.OfType<Components.Card.CardActionModel>().Single().cardAction);

            // a big wei is 6 hu-xi: the seat's own count is shown, not the server's
            views.Clear();
            ctrl.DisposeTableHuXi(new TTableHuXi { SeatIndex = 0, HuXiCount = 99 }, 0);
            var score = Assert.IsType<Common.GameModel.PlayerScoreModel>(Assert.Single(views));
            Assert.Equal((0, 6), (score.index, score.score));

            // a pao on that wei takes its three cards from the meld area
            views.Clear();
            ctrl.DisposePaoCard(new TPaoCard { SeatIndex = 0, CardNo = TScripCardNo.scDa_3, PaoType = TPaoType.ptActive }, 0);
            Assert.Equal(Components.Card.CardAreaType.Point, views.OfType<Components.Card.CardCmds>().First().moves[1].src);
        }
        finally
        {
            Configs.syncOnlineGameInfos(oldSign);
        }
    }

    [Fact]
    public void PhzSettlementHasARowForEachSeatOfTheTable()
    {
        UnityEngine.EngineLoop.Reset();
        UnityEngine.Debug.WriteToConsole = false;
        StartTests.RunTheStartOnce();
        _ = Common.AppController.Instance;
        Configs.syncOnlineGameInfos(Common.GameSigns.PHZ);   // as joining the game does: a table of the shipped GameConfig
        var server = new GameBase.TGameServerBase();
        server.reset();
        server.m_MoneyType = GameBase.TMoneyType.mtChip;
        var hall = new GameBase.HallCommDataBase();
        hall.initWithEntranceDataBase(GameBase.TLoginInfo.BuildWithPwd("me", "pw"), server);
        hall.m_JoinedRoom.seatIdx = 0;
        hall.m_JoinedRoom.roomName = "r";
        var room = new Common.ZiPaiRoomController();
        room.initCommData(new PHZRoomCommData(), hall);
        var pushed = new List<object>();
        room.pushToView = vm => pushed.Add(vm.modelData);
        room.PushToComm = m => { };
        room.restartGame();

        // Seat 1 wins on seat 2's discard; the chips move and the round is balanced.
        var comm = new PHZRoomComm();
        comm.initComm(null, null, false);
        var queue = new GameBase.EventQueue();
        queue.Register(room);
        comm.setCommEventReceiver(queue);
        foreach (var line in new[]
        {
            new[] { "<sg_Qiju_Join>", "r", "me", "0", "1" },
            new[] { "<sg_Qiju_Join>", "r", "bob", "1", "1" },
            new[] { "<sg_Qiju_Join>", "r", "cat", "2", "1" },
            new[] { "<sg_Win_Pai>", "r", "1", "5", "2", "0" },
            new[] { "<sg_Win_PaiXing>", "r", "21", "3", "11;11;11", "Wei", "6", "1;2;3", "Chi", "0" },
            new[] { "<sg_Win_MoneyChange>", "r", "0", "300", "-300" },
            new[] { "<sg_Win_Balance>", "r" },
        })
            comm.pushDataList(line.ToList(), 0);
        comm.update(0);
        queue.Update();
        pushed.OfType<ZiPaiGameOverModel>().Single().onDone();
        pushed.OfType<ZiPaiWinBalanceModel>().Single(m => m.show).onFinish();

        var balance = pushed.OfType<Components.PerspectiveBalance.BalanceSecondModel>().Single(m => m.isShow);
        Assert.Equal(3, balance.seatModel.playerCount);
        // a row by view seat, each with its server seat's chips: the own seat, then seat 2, then seat 1
        Assert.Equal(new[] { 0L, -300L, 300L }, balance.playerBalanceSecondModels.Select(r => r.playerInfoChangesModel.moneyChange));
    }

    [Fact]
    public void PhzWinScreenShrinksTheBonusPatternsOnlyOnceForThreeOfThem()
    {
        var view = new UnityEngine.GameObject("winBalance").AddComponent<WinBalance>();
        view.btnContinue = view.gameObject.AddComponent<UnityEngine.UI.Button>();
        view.MingTangManager = new UnityEngine.GameObject("mingTang").AddComponent<MingTangListManager>();
        var panel = view.MingTangManager.gameObject.AddComponent<UnityEngine.RectTransform>();
        var data = new TGameData();
        data.WinMingTang.MingTangInfos = new TSingleMingTangInfo[3];

        // two rounds in one session, each with three bonus patterns
        view.UpdateModel(new ZiPaiWinBalanceModel(new TPHZWinBalanceMsg { GameData = data }, () => { }, null));
        view.UpdateModel(new ZiPaiWinBalanceModel(new TPHZWinBalanceMsg { GameData = data }, () => { }, null));
        Assert.Equal(0.75f, panel.localScale.x, 3);
    }

    [Fact]
    public void PhzCharacterKeepsItsCardsWhenGivenPlainUserInfo()
    {
        var chr = new TPHZRoomCharacter();
        chr.addCards(new[] { TScripCardNo.scXiao_1, TScripCardNo.scDa_2 });

        chr.assign(new GameBase.TCharacterBase { m_Name = "bob" });

        Assert.Equal("bob", chr.m_Name);
        Assert.Equal(new[] { TScripCardNo.scXiao_1, TScripCardNo.scDa_2 }, chr.m_RemainCards);
    }

    [Fact]
    public void PhzCountdownOfTheSeatToActGoesInThatSeatsSlot()
    {
        var infos = GameBase.TOnlineGameInfos.instance();
        var oldSign = infos.gameSign;
        StartTests.RunTheStartOnce();
        Configs.syncOnlineGameInfos(Common.GameSigns.PHZ);   // a table of three
        try
        {
            var ctrl = new Common.ZiPaiRoomController();
            var views = new List<object>();
            ctrl.pushToView = vm => views.Add(vm.modelData);
            ctrl.initCommData(new PHZRoomCommData { m_SeatIdx = 0 });

            // Only seat 1 has a countdown; seen from seat 0 of three it sits in slot 2.
            ctrl.didReceiveUpdateAllPlayerCountdown(new GameBase.TUpdateAllPlayerCountdownMsg
            {
                Countdowns = new[] { new GameBase.TUpdatePlayerCountdownMsg { SeatIndex = 1, CountdownTimeMs = 5000 } }
            }, System.DateTime.Now.Ticks);

            var countdown = views.OfType<Common.CountdownModel>().Single();
            Assert.Equal(3, countdown.expireTimeList.Length);
            Assert.Equal((GameBase.TSeatType)2, countdown.GetActiveSeatAndTime().seat);
        }
        finally
        {
            Configs.syncOnlineGameInfos(oldSign);
        }
    }
}
