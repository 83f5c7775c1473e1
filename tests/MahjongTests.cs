// Tests for the mahjong games: Mahjong (tiles, walls, hands, AI rules) and MJSchool.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mahjong;
using Mahjong.AI;
using MJSchool;
using UnityEngine;
using Xunit;

public class MahjongTests
{
    // Codes: Wan 1..9, Tiao 10..18, Tong 19..27; CSMJ pairs (jiang) must be 2, 5 or 8 of a suit.
    static bool Wins(MahjongRule rule, params int[] codes)
    {
        return new MahjongCombo(rule, codes).winHands.Length > 0;
    }

    [Fact]
    public void CsmjRuleJudgesWinningHands()
    {
        var rule = new CSMJRule();
        // Runs, a triple and a pair of Tiao 5.
        Assert.True(Wins(rule, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 10, 14, 14));
        // The same shape with a pair of Tiao 4 is not a CSMJ win: 4 is no jiang.
        Assert.False(Wins(rule, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 10, 13, 13));
        // All triples (peng peng hu) may take any pair.
        Assert.True(Wins(rule, 1, 1, 1, 3, 3, 3, 10, 10, 10, 20, 20, 20, 4, 4));
        // One suit (qing yi se) may take any pair too.
        Assert.True(Wins(rule, 1, 2, 3, 4, 5, 6, 7, 8, 9, 1, 1, 1, 4, 4));
        // Seven pairs.
        Assert.True(Wins(rule, 1, 1, 3, 3, 5, 5, 10, 10, 12, 12, 20, 20, 26, 26));
        // Jiang jiang hu: nothing but 2, 5 and 8 of any suit.
        Assert.True(Wins(rule, 2, 5, 8, 11, 14, 17, 20, 23, 26, 2, 5, 8, 11, 14));
        // A hand left with a lone tile wins nothing.
        Assert.False(Wins(rule, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 10, 10, 14, 16));
    }

    class Gen : CSMJQuestionGen
    {
        public Question Make(IEnumerable<int> pool, IEnumerable<int> hand) => MakeQuestion(pool, hand, null);
    }

    static List<int> FullPoolWithout(int[] hand)
    {
        var pool = Enumerable.Range(1, 27).SelectMany(c => Enumerable.Repeat(c, 4)).ToList();
        foreach (var c in hand) pool.Remove(c);
        return pool;
    }

    [Fact]
    public void ReadyHandWaitsOnTheTilesThatCompleteIt()
    {
        // Tong 4-5 waits on Tong 3 and Tong 6.
        var hand = new[] { 2, 3, 4, 5, 6, 7, 10, 10, 10, 14, 14, 22, 23 };
        var q = new Gen().Make(FullPoolWithout(hand), hand);
        Assert.Equal(new[] { 21, 24 }, q.answers);
        Assert.Equal(hand.OrderBy(c => c), q.handCodes);

        // A hand two tiles from winning waits on nothing and makes no question.
        var far = new[] { 2, 3, 4, 5, 6, 7, 10, 10, 10, 14, 16, 22, 26 };
        Assert.Null(new Gen().Make(FullPoolWithout(far), far));

        // A tile whose four copies are all in view is no answer: Tong 3 is used up here.
        var pool = FullPoolWithout(hand).Where(c => c != 21);
        Assert.Null(new Gen().Make(pool, hand));
    }

    [Fact]
    public void MJSchoolGeneratesDistinctQuestionsAndJudgesAnswers()
    {
        UnityEngine.Random.InitState(12);
        var rule = new CSMJRule();
        var configs = new[] { new QuestionConfig { minAnswerCount = 3, maxAnswerCount = 3 } };
        var questions = new CSMJQuestionGen().Generate(4, configs);

        Assert.Equal(4, questions.Length);
        Assert.Equal(4, questions.Distinct(new Question.Equality()).Count());
        Assert.Equal(3, questions[0].answers.Length);
        foreach (var q in questions)
        {
            Assert.Equal(QuestionGenerator.HAND_SIZE, q.handCodes.Length);
            Assert.True(q.answers.Length >= 2);
            // Every answer completes the hand (a right answer) ...
            Assert.All(q.answers, a => Assert.True(Wins(rule, q.handCodes.Append(a).ToArray())));
            // ... and no other tile does (a wrong one).
            var wrong = Enumerable.Range(1, 27).Except(q.answers).Except(q.excludes)
                .Where(c => q.handCodes.Count(h => h == c) < 4);
            Assert.All(wrong, c => Assert.False(Wins(rule, q.handCodes.Append(c).ToArray())));
        }
    }

    static void SetField(object o, string name, object value)
    {
        o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    }

    static TileManager MakeTable()
    {
        EngineLoop.Reset();
        Debug.WriteToConsole = false;

        var mgr = new GameObject("TileManager").AddComponent<TileManager>();
        var prefabGo = new GameObject("Tile");
        var mesh = new GameObject("Mesh");
        mesh.transform.SetParent(prefabGo.transform, false);
        mesh.AddComponent<MeshFilter>();
        mesh.AddComponent<MeshRenderer>();
        mesh.AddComponent<BoxCollider>();
        var prefab = prefabGo.AddComponent<Tile>();
        mgr.TilePrefab = prefab;
        mgr.textureSettings = new[] { new TileManager.TextureSetting { quality = TileManager.TextureQuality.High, tileTexColCount = 9, tileTexRowCount = 5 } };
        mgr.Walls = new GameObject("Walls").AddComponent<Walls>();
        SetField(mgr.Walls, "_walls", Enumerable.Range(0, 4).Select(i =>
        {
            var w = new GameObject("Wall" + i).AddComponent<TileWall>();
            w.transform.SetParent(mgr.Walls.transform, false);
            return w;
        }).ToArray());
        mgr.Discards = new GameObject("Discards").AddComponent<DiscardArea>();
        return mgr;
    }

    [Fact]
    public void WallDealsTilesAndCountsWhatIsLeft()
    {
        var mgr = MakeTable();
        mgr.Walls.StartCoroutine(mgr.Walls.CreateWallsCo(108, WindDirection.South, false));
        EngineLoop.RunFrames(3);

        // 108 tiles as walls of 30, 24, 30 and 24 (the long sides face south and north).
        Assert.Equal(30, mgr.Walls[WindDirection.South].TileCount);
        Assert.Equal(24, mgr.Walls[WindDirection.East].TileCount);

        mgr.InitTiles(WindDirection.South, 5);
        Assert.Equal(108, mgr.GetTiles().Count);
        // Drawing starts after the five skipped stacks of the south wall, at its top tile 19.
        Assert.Same(mgr.Walls[WindDirection.South].GetTile(19), mgr.GetTiles()[0]);

        // Deal: three rounds of two stacks to four players, one tile each, the dealer's extra.
        mgr.QueueTileCodes(1, 2, 3, 4);
        var first = mgr.Draw2Stacks(true).ToArray();
        Assert.Equal(new[] { 1, 2, 3, 4 }, first.Select(t => t.Code));
        for (int i = 1; i < 12; i++) mgr.Draw2Stacks(false);
        for (int i = 0; i < 5; i++) mgr.DrawSingle(false);
        Assert.Equal(53, mgr.HeadIndex);
        Assert.Equal(107, mgr.EndIndex);

        // A gang draws from the back: the lower tile of the last stack first, the end stays put;
        // then the top tile, and the end moves one stack in.
        var tiles = mgr.GetTiles();
        Assert.Same(tiles[106], mgr.DrawSingleFromBack(false));
        Assert.Equal(107, mgr.EndIndex);
        Assert.Same(tiles[107], mgr.DrawSingleFromBack(false));
        Assert.Equal(105, mgr.EndIndex);
        Assert.Equal(105, mgr.TrustedEndIndex);
        // Left in the wall: indices 53..105.
        Assert.Equal(53, mgr.TrustedEndIndex - mgr.HeadIndex + 1);
    }

    [Fact]
    public void HandGroupsAndSortsItsTiles()
    {
        var mgr = MakeTable();
        var hand = new GameObject("Hand").AddComponent<TileHand>();
        hand.tileCount = 8;
        hand.CreateHand();
        hand.AddGroup(new[] { 5, 5, 5 }, GroupType.Peng);
        var codes = new[] { 9, 1, 3, 1, 2 };
        int i = 0;
        foreach (var t in hand.UngroupedTiles) t.Code = codes[i++];
        hand.SortAndArrange(false);

        Assert.Equal(new[] { 1, 1, 2, 3, 9, 5, 5, 5 }, hand.tiles.Select(t => t.Code));
        Assert.Single(hand.Groups);
        Assert.All(hand.Groups.Single().tiles, t => Assert.Equal(TileStatus.Laid, t.Status));
        Assert.Same(hand, hand.tiles.First().ParentHand);
    }

    static T Parse<T>(params string[] line) where T : GameBase.IResponse, new()
    {
        var msg = new T();
        msg.Parse(line.ToList(), 0);
        return msg;
    }

    [Fact]
    public void NcmjRoomTurnsTheWildcardMessagesIntoItsViews()
    {
        StartTests.RunTheStartOnce();
        Configs.syncOnlineGameInfos(Common.GameSigns.NCMJ);   // as joining the game does
        var data = new NCMJ.NCMJRoomData { m_SeatIdx = 0 };
        var room = new NCMJ.NCMJRoomController();
        room.initCommData(data);
        var pushed = new List<object>();
        room.pushToView = vm => pushed.Add(vm.modelData);

        room.recvDiceDrop(Parse<NCMJ.Comm.NCMJResp.DiceDrop>("<sg_Dice_Drop>", "r", "1", "3", "4"), 0);
        room.recvJing(Parse<NCMJ.Comm.NCMJResp.Jing>("<sg_Jing>", "r", "5", "6"), 0);
        room.recvXiaJing(Parse<NCMJ.Comm.NCMJResp.XiaJing>("<sg_XiaJing>", "r", "7", "8"), 0);
        room.recvHandXiaJing(Parse<NCMJ.Comm.NCMJResp.HandXiaJing>("<sg_Hand_XiaJing>", "7", "", "8;8", ""), 0);
        room.recvXiaJingBalance(Parse<NCMJ.Comm.NCMJResp.XiaJingBalance>("<sg_XiaJing_Balance>",
            "1;0;1;0;6", "0;0;0;0;-2", "0;0;2;0;-2", "0;0;0;0;-2"), 0);

        Assert.Equal(WindDirection.East, Assert.IsType<Mahjong.Model.DiceModel>(pushed[0]).wind);
        // The wildcard stack is as many stacks from the wall's end as the dice show.
        var fan = Assert.IsType<NCMJ.Model.FanJingModel>(pushed.Last());
        Assert.Equal(NCMJ.Model.FanJingModel.Operation.Show, fan.op);
        Assert.Equal(7, fan.selectIndex);
        Assert.Equal((5, 6, 7), (fan.zhengJing, fan.fuJing, fan.XiaZhengJing));
        var own = fan.XiaJingBalanceModel.jingBalances[(int)GameBase.TSeatType.Self];
        Assert.True(own.isBaWang);
        Assert.Equal((1, 6), (own.jingCount, own.changingValue));
        Assert.Equal(new[] { 8, 8 }, fan.XiaJingBalanceModel.playerXiaJingCodes[(int)WindDirection.North]);
    }

    [Fact]
    public void CsmjRoundComesThroughTheRoomComm()
    {
        var got = RoomCommFeed.Receive(new CSMJ.Logic.CSMJRoomComm(), 0,
            new[] { "<sg_Fa_Pai>", "r", "0", "1;2;3;14" },
            new[] { "<sg_Da_Pai>", "r", "0", "14" },
            new[] { "<sg_Select_Action>", "r", "1", "7", "14", "1", "0" },
            new[] { "<sg_Win_Fan>", "r", "1", "12", "2", "10", "PengPengHu", "6", "QingYiSe", "6" });

        Assert.Equal(new[] { 1, 2, 3, 14 }, Assert.IsType<Mahjong.Messages.Resp.FaPai>(got[0]).tileCodes);
        Assert.Equal(new[] { 14 }, Assert.IsType<Mahjong.Messages.Resp.DaPai>(got[1]).tileCodes);
        // The offer carries the action key the answer must give back.
        var offer = Assert.IsType<Mahjong.Messages.Resp.SelectAction>(got[2]);
        Assert.Equal((7, 14, true, false), (offer.actionKey, offer.tileCode, offer.canPeng, offer.canWin));
        Assert.Empty(offer.gangList);
        var fan = Assert.IsType<CSMJ.Messages.CSMJResp.WinFan>(got[3]);
        Assert.Equal((1, 12, 2, 10), (fan.seatIndex, fan.totalScore, fan.qishouhuScore, fan.normalScore));
        Assert.Equal(new[] { "PengPengHu", "QingYiSe" }, fan.winInfos.Select(w => w.type));
    }

    // A CSMJ room joined from the hall's data (seat 0, a chip server) as RoomControllerAdapter joins it; the
    // server's lines go through the room comm and its event queue to the controller, as the program wires them.
    static (CSMJ.Logic.CSMJRoomController, List<object>) CsmjRoomAfter(params string[][] lines)
    {
        EngineLoop.Reset();
        Debug.WriteToConsole = false;
        // The room reads App's parts (its hyperlink opener, user database) that App.Init sets up: the start runs it.
        StartTests.RunTheStartOnce();
        // The app controller lives through the run; the game's table size comes with its sign once it is there.
        _ = Common.AppController.Instance;
        Configs.syncOnlineGameInfos(Common.GameSigns.CSMJ);
        var server = new GameBase.TGameServerBase();
        server.reset();
        server.m_MoneyType = GameBase.TMoneyType.mtChip;
        var hall = new GameBase.HallCommDataBase();
        hall.initWithEntranceDataBase(GameBase.TLoginInfo.BuildWithPwd("me", "pw"), server);
        hall.m_JoinedRoom.seatIdx = 0;
        hall.m_JoinedRoom.roomName = "r";
        var data = new CSMJ.Logic.CSMJRoomData();
        var room = new CSMJ.Logic.CSMJRoomController();
        room.initCommData(data, hall);
        var pushed = new List<object>();
        room.pushToView = vm => pushed.Add(vm.modelData);
        room.PushToComm = m => { };
        room.restartGame();

        var comm = new CSMJ.Logic.CSMJRoomComm();
        comm.initComm(null, null, false);
        var queue = new GameBase.EventQueue();
        queue.Register(room);
        comm.setCommEventReceiver(queue);
        foreach (var line in lines)
            comm.pushDataList(line.ToList(), 0);
        comm.update(0);
        queue.Update();
        return (room, pushed);
    }

    [Fact]
    public void CsmjSettlementTotalsComeFromTheRoundsResult()
    {
        // Seat 1 wins on seat 2's discard: 2 for an opening hand (qishou hu) and 6 for the hand (peng peng hu),
        // 8 in all (a total with an opening hand stays within 10); seat 2 pays them. Chips: +800 and -800.
        var (room, pushed) = CsmjRoomAfter(
            new[] { "<sg_Win_Pai>", "r", "1", "2", "14" },
            new[] { "<sg_Win_Fan>", "r", "1", "8", "2", "6", "PengPengHu", "6" },
            new[] { "<sg_Win_Fan>", "r", "2", "-8", "0", "-8" },
            new[] { "<sg_Win_Fan>", "r", "0", "0", "0", "0" },
            new[] { "<sg_Win_Fan>", "r", "3", "0", "0", "0" },
            new[] { "<sg_Win_MoneyChange>", "r", "0", "800", "-800", "0" },
            new[] { "<sg_Win_Balance>", "r" });
        // The bird view calls back when its (here no) birds have flown; then the settlement opens.
        pushed.OfType<CSMJ.Messages.ZhaNiaoModel>().Single().onFinish();

        var balance = pushed.OfType<Mahjong.Balance.BalanceModel>().Single();
        // Highest score first: the winner, the two bystanders at 0, the payer.
        Assert.Equal(new[] { 8, 0, 0, -8 }, balance.playerBalances.Select(b => b.gameScore));
        var winner = Assert.IsType<CSMJ.Logic.CSMJPlayerBalance>(balance.playerBalances[0]);
        Assert.True(winner.isWinner && !winner.isZimo && !winner.isPao);
        // With an opening hand the base shown is the normal score alone.
        Assert.True(winner.HasQiShouHu);
        Assert.Equal((6, 2), (winner.baseScore, winner.qishouhuScore));
        Assert.Equal(new[] { "PengPengHu 6" }, winner.winStyleInfos.Select(w => w.raw + " " + w.score));
        Assert.Equal(800, winner.WonChip);
        var payer = (CSMJ.Logic.CSMJPlayerBalance)balance.playerBalances[3];
        Assert.True(payer.isPao && !payer.isWinner);
        Assert.Equal((-8, -800L), (payer.baseScore, payer.WonChip));
    }

    [Fact]
    public void CsmjBirdViewWithNoBirdsCallsTheRoundsFinish()
    {
        // A round with no birds: the view is done at once and must call this model's callback.
        var view = new GameObject("zhaNiao").AddComponent<CSMJ.Room.ZhaNiaoView>();
        int done = 0;
        view.UpdateModel(new CSMJ.Messages.ZhaNiaoModel { Birds = new List<CSMJ.Messages.ZhaNiaoModel.SingleModel>(), onFinish = () => done++ });
        Assert.Equal(1, done);
    }

    [Fact]
    public void MahjongCountdownOfTheSeatToActGoesInThatSeatsSlot()
    {
        // Only seat 1 has a countdown; seen from seat 0 of four it sits on the left (slot 3).
        var (room, pushed) = CsmjRoomAfter(new[] { "<sg_CountDown>", "r", "1", "1", "5000", "0" });

        var countdown = pushed.OfType<Common.CountdownModel>().Single();
        Assert.Equal(4, countdown.expireTimeList.Length);
        Assert.Equal((GameBase.TSeatType)3, countdown.GetActiveSeatAndTime().seat);
    }
}
