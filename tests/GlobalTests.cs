// Tests for the global scene's parts: the prop package and store listings, and the scene's
// effects and hyperlink openers (src/Components/GlobalScene, Prop, Effects,
// HyperlinkOpeners; 012 Prop and UI/Showcase).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Components;
using Components.Effects;
using Components.Game.MatchThree.Effect;
using Components.HyperlinkOpeners;
using Components.Prop;
using Components.UI.Showcase;
using Nornerio.Bamboo.Hyperlink.Types;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using Nornerio.Bamboo.PubSub;
using UnityEngine;
using Xunit;

public class GlobalTests
{
    static Property Prop(string id, string seedId, long validTo = long.MaxValue, bool transferring = false) =>
        new Property { propId = id, validTo = validTo, transferring = transferring, propSeed = new PropertySeed { seedId = seedId } };

    [Fact]
    public void PropPackageStacksPropsOfOneSeedShowingTheFirstToExpireButKeepsATransferApart()
    {
        var props = new[]
        {
            Prop("p1", "s1", validTo: 200),
            Prop("p2", "s1", validTo: 100),
            Prop("p3", "s1", transferring: true),
            Prop("p4", "s2"),
        };

        // As the fast prop package builds its list, with p1 just arrived and p4 failed to use.
        var items = props.GroupToPropItems(ExtPropViewItem.PropItemGroupKey, new[] { "p1" }, new[] { "p4" }).ToArray();

        Assert.Equal(new[] { "p2", "p3", "p4" }, items.Select(i => i.prop.propId));
        Assert.Equal(new[] { 2, 1, 1 }, items.Select(i => i.count));
        Assert.Equal(new[] { true, false, false }, items.Select(i => i.isBrandNewProp));
        Assert.Equal(new[] { false, false, true }, items.Select(i => i.isUseFailedProp));
    }

    // A buy answered with a body that is not JSON (a gateway's error page) reads as a failed buy.
    [Fact]
    public void ABuyAnswerThatIsNotJsonReadsAsAnError()
    {
        var resp = Components.Prop.Comm.RespWithError<Property>.SafeParse("<html>502 Bad Gateway</html>");

        Assert.True(resp.HasError);
        Assert.NotNull(resp.ErrorMsg);
    }

    [Fact]
    public void PropStorePagesSeedsByTheirTypesAndGathersTheUnpagedOnesUnderOther()
    {
        var pages = new System.Collections.Generic.Dictionary<string, string[]>
        {
            ["coat"] = new[] { "dress", "upper" },
            ["trousers"] = new[] { "dress", "lower" },
            ["scarf"] = new[] { "dress" },
            ["dice"] = new string[0],
        };

        // The store's steps: build the page tree from the seeds' type names, then move what no
        // child page holds to an "other" page.
        var root = ShowcasePage<string>.Build("all", pages.Keys, s => pages[s]);
        root.MakeFreeItemsAsOtherPage("other");

        Assert.Equal(4, root.Items.Count);
        Assert.Equal(new[] { "dress", "other" }, root.Children.Select(p => p.PageName));
        Assert.Equal(new[] { "dice" }, root.Children[1].Items);
        var dress = root.Children[0];
        Assert.Equal(new[] { "upper", "lower", "other" }, dress.Children.Select(p => p.PageName));
        Assert.Equal(new[] { "scarf" }, dress.Children[2].Items);
        Assert.Same(dress, dress.Children[0].Parent);
    }

    [Fact]
    public void SlideFadeInBringsItsTargetFromTheOffsetBackToItsLayoutPosition()
    {
        EngineLoop.Reset();
        var go = new GameObject("panel", typeof(RectTransform));
        go.AddComponent<CanvasGroup>();
        var rect = (RectTransform) go.transform;
        rect.anchoredPosition = new Vector2(100, 20);
        // Awake takes the layout position and hides the target until it fades in.
        var effect = go.AddComponent<SlideFadeInOutEffect>();
        effect.slideInVector = new Vector2(30, 0);
        effect.showDebugInfo = true;
        Assert.False(go.activeSelf);

        effect.FadeIn();
        Assert.True(go.activeSelf);
        Assert.Equal(new Vector2(70, 20), rect.anchoredPosition);

        EngineLoop.RunFrames(120);
        Assert.Equal(new Vector2(100, 20), rect.anchoredPosition);
        Assert.Equal(1f, go.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void AFadeInStartedDuringAFadeOutLeavesItsTargetShown()
    {
        EngineLoop.Reset();
        var go = new GameObject("panel", typeof(RectTransform));
        go.AddComponent<CanvasGroup>();
        var effect = go.AddComponent<FadeInOutEffect>();
        effect.FadeIn();
        EngineLoop.RunFrames(120);

        // The fade-out is still running when the panel is asked back: the fade-in wins.
        effect.FadeOut();
        EngineLoop.RunFrames(2);
        effect.FadeIn();
        EngineLoop.RunFrames(120);

        Assert.True(go.activeSelf);
        Assert.Equal(1f, go.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void AFadeInOutShowsItsTargetThenHidesItAgain()
    {
        EngineLoop.Reset();
        var go = new GameObject("tip", typeof(RectTransform));
        go.AddComponent<CanvasGroup>();
        var effect = go.AddComponent<FadeInOutEffect>();
        effect.FadeInOut(1f);
        EngineLoop.RunFrames(60);
        Assert.True(go.activeSelf);
        Assert.Equal(1f, go.GetComponent<CanvasGroup>().alpha);

        EngineLoop.RunFrames(90);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public async Task ServerListLinksAreHeldUntilLoginAndOnlyTheNewestWaitingOneOpens()
    {
        var topics = new PubSub();
        var viewModels = new PubSub();
        var opened = new List<ServerListHyperlink>();
        viewModels.Subscribe<ServerListHyperlink>(l => opened.Add(l));
        var opener = new ServerListLinkOpener(topics, viewModels);
        new ServerListLinkOpenerController(topics);

        var first = opener.OpenAsync(new ServerListHyperlink { GameType = ServerGameType.ServerGameType_Team });
        var second = opener.OpenAsync(new ServerListHyperlink());
        Assert.Null(await first);
        Assert.Empty(opened);

        await topics.Publish(new LoginSuccessTopic());
        Assert.Same(await second, Assert.Single(opened));

        // After login a link opens at once.
        Assert.NotNull(await opener.OpenAsync(new ServerListHyperlink()));
        Assert.Equal(2, opened.Count);
    }

    [Theory]
    [InlineData(GameSkillType.MatchThreeEffectExplosionLine, MatchThreeEffectType.MatchThreeEffectExplosionLine)]
    [InlineData(GameSkillType.MatchThreeEffectReduceTime, MatchThreeEffectType.MatchThreeEffectReduceTime)]
    public async Task AGameSkillLinkSendsItsEffectToTheMatchThreeView(GameSkillType skill, MatchThreeEffectType effect)
    {
        var views = new PubSub();
        var sent = new List<MatchThreeEffectData>();
        views.Subscribe<MatchThreeEffectData>(d => sent.Add(d));

        await new GameSkillHyperlinkOpener(views).OpenAsync(new GameSkillHyperlink { Type = skill, MatchThreeReduceTime = 15 });

        var data = Assert.Single(sent);
        Assert.Equal(effect, data.Type);
        Assert.Equal(15, data.ReduceTime);
        await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() =>
            new GameSkillHyperlinkOpener(views).OpenAsync(new GameSkillHyperlink { Type = GameSkillType.Unknown }));
    }

    // The event banner's links to the two local games (no game server to look up), opened from the lobby through the app's
    // opener hub: each enters its game's scene as the lobby's game loader does (the match-three board at its first level,
    // 3x3; no board in the pedometer's).
    [Theory]
    [InlineData(ServerGameType.XiaoXiaoLe, "XiaoXiaoLe", 9)]
    [InlineData(ServerGameType.JiBuQi, "JiBuQi", 0)]
    public void TheLobbysLinkToALocalGameOpensItsScene(ServerGameType game, string scene, int blocks)
    {
        Debug.WriteToConsole = false;
        System.Threading.SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
        try
        {
            StartTests.TheLobby();
            // No game runs in the lobby: one that an earlier test left mid-round (holding game links back) has ended.
            App.Topics.Publish(new EndLocalGameTopic());
            var link = new GameHyperlink { gameType = game };
            var opened = App.openerHub.OpenAsync(link);
            for (int i = 0; i < 300 && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != scene; i++)
                EngineLoop.RunFrames(1);
            EngineLoop.RunFrames(3);

            Assert.True(opened.IsCompleted);
            Assert.Same(link, opened.Result);
            Assert.Equal(scene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(blocks, UnityEngine.Object.FindObjectsOfType<Components.Game.MatchThree.View.BlockView>().Length);
        }
        finally
        {
            // A local game holds game links back while it runs (until it ends); they go through again for the other tests.
            App.Topics.Publish(new EndLocalGameTopic());
            EngineLoop.Reset();
            Debug.unityLogger.logEnabled = true;   // AppController.Awake turns it off
            Debug.WriteToConsole = true;
        }
    }

    /// <summary>The global scene's prop views: keep the package list, the prop panel and the reward preview they are given.</summary>
    sealed class PropViews : ISubscriber
    {
        public readonly List<object> Got = new List<object>();
        public Task HandleTopic(object topic) { Got.Add(topic); return Task.CompletedTask; }
        public IEnumerable<Type> GetSupportTopics()
        {
            yield return typeof(Components.Prop.View.PropRewardListModel);
            yield return typeof(Components.Prop.View.PropPanel.Model);
            yield return typeof(Components.RewardPreview.RewardPreviewView.Model);
        }
    }

    // The showcase's tab paging turns every tab off as a page move starts and the focused one on again as it ends.
    [Fact]
    public void AShowcaseTabTurnedOnAgainAfterAPageMoveRunsItsClickActionOnce()
    {
        var tab = new GameObject("tab").AddComponent<Prop.SeedShowcase.TabView>();
        var toggle = tab.gameObject.AddComponent<UnityEngine.UI.Toggle>();
        ComponentsATests.SetField(tab, "toggle", toggle);
        ComponentsATests.SetField(tab, "textName", new GameObject("name").AddComponent<UnityEngine.UI.Text>());
        ComponentsATests.SetField(tab, "fxPrefab", new GameObject("fx"));
        ComponentsATests.SetField(tab, "fxParent", new GameObject("fxParent"));
        toggle.isOn = true;
        int clicks = 0;
        tab.UpdateView("tab", () => clicks++, true);

        tab.SetToggle(false, true);
        tab.SetToggle(true, true);

        Assert.Equal(1, clicks);
        Assert.True(toggle.isOn);
    }

    // The halo list: each cell shows the appearance its halo's id names in the config, the default only for an id it lacks.
    [Fact]
    public void EachHaloInTheHaloListShowsTheAppearanceOfItsOwnId()
    {
        var list = new GameObject("halos").AddComponent<Components.Prop.View.HaloListView>();
        var config = ScriptableObject.CreateInstance<Components.Prop.View.GameObjectConfig>();
        ComponentsATests.SetField(config, "defaultItem", new GameObject("plain"));
        ComponentsATests.SetField(config, "cfg", new List<Components.Prop.View.GameObjectItem>
        {
            new Components.Prop.View.GameObjectItem { key = "gold", value = new GameObject("golden") },
        });
        ComponentsATests.SetField(list, "apprConfig", config);
        ComponentsATests.SetField(list, "model", new Components.Prop.View.HaloListModel
        {
            datas = new[] { "gold", "star" }.Select(id => new Components.Prop.View.HaloModel(new UserHaloItemSeed { Id = id })).ToArray(),
        });
        var onUpdateItem = typeof(Components.Prop.View.HaloListView).GetMethod("OnUpdateItem",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        var cells = Enumerable.Range(0, 2).Select(i => new GameObject("cell" + i).AddComponent<UnityEngine.UI.Button>().transform).ToArray();

        for (int i = 0; i < cells.Length; i++)
            onUpdateItem.Invoke(list, new object[] { cells[i], i });

        Assert.StartsWith("golden", cells[0].GetChild(0).name);
        Assert.StartsWith("plain", cells[1].GetChild(0).name);
    }

    // In the lobby's prop package, a prop's panel and its reward's click: a table top is previewable (the global scene
    // loads the preview's config), so the preview's model goes to its view.
    [Fact]
    public void ARewardClickInTheLobbysPropPanelPushesThePreviewOfAPreviewableReward()
    {
        Debug.WriteToConsole = false;
        var reward = new PropertyReward
        {
            type = PropertyRewardType.USER_ITEM,
            itemSeeds = new IUserItemSeed[] { new UserSimpleItemSeed { RawType = StoredItemType.tableTopMat, Name = "green" } },
        };
        var prop = new Property { propId = "preview-" + Guid.NewGuid().ToString("N"), validTo = long.MaxValue, _rewards = new[] { reward } };
        var views = new PropViews();
        try
        {
            StartTests.TheLobby();
            App.viewModelPubsub.Subscribe(views);
            App.database.Props.Assoc(prop.propId, prop);
            var package = StartTests.TheGlobalScene().packageCtrler;
            package.RefreshFastPropPackage();
            EngineLoop.RunFrames(2);
            var list = views.Got.OfType<Components.Prop.View.PropRewardListModel>().Last();
            list.clickItemCall(list.datas.Single(i => ((PropItem) i).prop == prop));
            EngineLoop.RunFrames(2);
            views.Got.OfType<Components.Prop.View.PropPanel.Model>().Last(m => m.Prop == prop).onClickReward(new[] { reward });
            EngineLoop.RunFrames(2);

            var preview = views.Got.OfType<Components.RewardPreview.RewardPreviewView.Model>().Last();
            Assert.True(preview.isShow);
            Assert.Same(reward, preview.reward);
            Assert.Same(prop, preview.prop);
        }
        finally
        {
            App.viewModelPubsub.UnSubscribe(views);
            App.database.Props.Dissoc(prop.propId);
            EngineLoop.Reset();
            Debug.unityLogger.logEnabled = true;   // AppController.Awake turns it off
            Debug.WriteToConsole = true;
        }
    }
}
