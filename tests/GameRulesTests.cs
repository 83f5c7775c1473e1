// Tests for the game rules not covered elsewhere: the PHZ settlement (the all-players balance
// screen; a win's card groups and ming-tang list run in the player's room, StartTests) and the hu-xi that the
// zipai room counts for the local seat's eat, peng, ti and pao.
using System.Collections.Generic;
using System.Linq;
using PHZ;
using ScripCardType;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameRulesTests
{
    static T Add<T>(GameObject parent, string name = "x") where T : Component
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    [Fact]
    public void PhzBalanceFillsEveryRowThenOrdersAllButTheFirstByWonCards()
    {
        EngineLoop.Reset();
        var root = new GameObject("balance");
        root.SetActive(false);   // its Awake resets the whole screen (camera, canvas, buttons): only its row slots are set here
        var scene = root.AddComponent<GameBalanceScene>();
        scene.Tax = Add<Text>(root);
        scene.PlayerInfos = new List<BalanceSinglePlayer>();
        for (int i = 0; i < 3; i++)
        {
            var row = Add<BalanceSinglePlayer>(root, "row" + i);
            row.BalanceInfo = new GameObject("info");
            row.BattleFanRoot = new GameObject("battle");
            row.winFX = new GameObject("fx");
            row.WinBG = new GameObject("win");
            scene.PlayerInfos.Add(row);
        }
        typeof(GameBalanceScene).GetField("m_playerInfoStartPos", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(scene, scene.PlayerInfos.Select(r => r.transform.localPosition).ToArray());
        var chrs = Enumerable.Range(0, 3).Select(i => new GameBase.TGameRoomCharacter()).ToArray();
        var info = new TBalanceInfo
        {
            Tax = 5,
            PlayerInfoList = new[]
            {
                new TBalancePlayerInfo { Character = chrs[0], winCount = -3 },
                new TBalancePlayerInfo { Character = chrs[1], winCount = -6 },
                new TBalancePlayerInfo { Character = chrs[2], winCount = 9 },
            }
        };

        scene.didReceiveBalanceInfo(info, 0);
        Assert.Equal("牌局消耗：5", scene.Tax.text);
        // the first row keeps its place; the others go highest won count first
        Assert.Equal(new[] { chrs[0], chrs[2], chrs[1] }, scene.PlayerInfos.Select(r => r.Chr));
        Assert.Equal(new[] { false, true, false }, scene.PlayerInfos.Select(r => r.WinBG.activeSelf));
    }

    // Hu-xi of a meld: peng 1 small / 3 big; ti 9 / 12 (6 more on a wei already counted at 3 / 6); pao 6 / 9 from the
    // hand (from a peng: 5 / 6 more); eating counts only 1-2-3 and 2-7-10, 3 small / 6 big.
    [Theory]
    [InlineData("peng", 5, 0, 1)]
    [InlineData("peng", 15, 0, 3)]
    [InlineData("ti", 4, (int)TTiType.ttHand4, 9)]
    [InlineData("ti", 14, (int)TTiType.ttHand3, 12)]
    [InlineData("ti", 4, (int)TTiType.ttWei, 6)]
    [InlineData("pao", 16, (int)TPaoType.ptHandCard, 9)]
    [InlineData("pao", 6, (int)TPaoType.ptActive, 5)]
    [InlineData("eat", 2, (int)TEatType.etMiddle, 3)]
    [InlineData("eat", 11, (int)TEatType.etHead, 6)]
    [InlineData("eat", 17, (int)TEatType.et2710, 6)]
    [InlineData("eat", 4, (int)TEatType.etHead, 0)]
    public void ZiPaiRoomCountsTheLocalSeatsMeldHuXi(string meld, int card, int type, int huXi)
    {
        var infos = GameBase.TOnlineGameInfos.instance();
        var oldSign = infos.gameSign;
        StartTests.RunTheStartOnce();
        Configs.syncOnlineGameInfos(Common.GameSigns.PHZ);
        try
        {
            var ctrl = new Common.ZiPaiRoomController();
            var views = new List<object>();
            ctrl.pushToView = vm => views.Add(vm.modelData);
            ctrl.initCommData(new PHZRoomCommData { m_SeatIdx = 0 });
            var no = (TScripCardNo)card;
            if (meld == "peng") ctrl.DisposeButtCard(new TButtCard { SeatIndex = 0, CardNo = no }, 0);
            if (meld == "ti") ctrl.DisposeTiCard(new TTiCard { SeatIndex = 0, CardNo = no, TiType = (TTiType)type }, 0);
            if (meld == "pao") ctrl.DisposePaoCard(new TPaoCard { SeatIndex = 0, CardNo = no, PaoType = (TPaoType)type }, 0);
            if (meld == "eat") ctrl.DisposeEatCard(new TEatCard { SeatIndex = 0, CardNo = no, EatTypeTree = new[] { (TEatType)type } }, 0);

            views.Clear();
            ctrl.DisposeTableHuXi(new TTableHuXi { SeatIndex = 0, HuXiCount = 99 }, 0);
            Assert.Equal(huXi, Assert.IsType<Common.GameModel.PlayerScoreModel>(Assert.Single(views)).score);
        }
        finally
        {
            Configs.syncOnlineGameInfos(oldSign);
        }
    }
}
