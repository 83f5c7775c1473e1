// Tests for the lobby and loose files (scene loader, toast, home config, game records, the 2D lobby launcher,
// the MITEDEX room) and the Common.GameModel models and Configs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using Common.GameModel;
using Common.GameModel.Flag;
using Common.GameModel.Flag.View;
using Common.GameModel.View;
using Components.UI;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit builds a new instance per test. The constructor resets the engine loop and mutes console
/// output, so frames and time start from zero in every test.
/// </summary>
public class LobbyTests
{
    public LobbyTests()
    {
        EngineLoop.Reset();
        UnityEngine.Debug.WriteToConsole = false;
    }

    /// <summary>
    /// Walks from the target's type up through its base types until a field with that name turns
    /// up, public or private, instance or static. This lets serialized fields declared on a base
    /// class be filled too. An unknown name leaves f null and the SetValue call fails.
    /// </summary>
    static void Set(object target, string name, object value)
    {
        FieldInfo f = null;
        for (var t = target.GetType(); f == null && t != null; t = t.BaseType)
            f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        f.SetValue(target, value);
    }

    // Signs the user in on the app's database; the returned value signs them out again (a later start begins signed out).
    static IDisposable SignIn(string user)
    {
        Components.App.database.OnUserLogin(GameBase.TLoginInfo.BuildWithPwd(user, "pw"));
        // Signing out sets the LoginUser property back to its default through reflection.
        return Disposable.Create(() => typeof(Components.DataCenter.GlobalDataCenter).GetProperty("LoginUser")
            .SetValue(Components.App.database, default(GameBase.TLoginInfo)));
    }

    /// <summary>
    /// Nulls the static loader instance, so the next SceneLoader.Instance builds a new loader.
    /// </summary>
    static void FreshSceneLoader() =>
        typeof(SceneLoader).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

    /// <summary>
    /// Builds a root with count children named seat0, seat1 and so on. Each seat holds one child
    /// per (path, type) pair with that component added. The flag test then finds its view by seat
    /// index and path.
    /// </summary>
    static Transform Seats(int count, params (string path, Type type)[] parts)
    {
        var seats = new GameObject("seats").transform;
        for (int i = 0; i < count; i++)
        {
            var seat = new GameObject("seat" + i).transform;
            seat.SetParent(seats, false);
            foreach (var (path, type) in parts)
            {
                var go = new GameObject(path);
                go.transform.SetParent(seat, false);
                go.AddComponent(type);
            }
        }
        return seats;
    }

    [Fact]
    public void PlayerScoreAndOfflineFlagShowAtTheirSeat()
    {
        var scores = new GameObject("scores").AddComponent<PlayerScoreView>();
        var numbers = new NumberView[3];
        for (int i = 0; i < 3; i++)
        {
            numbers[i] = new GameObject("n" + i).AddComponent<NumberView>();
            numbers[i].text = numbers[i].gameObject.AddComponent<Text>();
        }
        // The three number views each get a Text and are put into the private vScores field.
        // hideIfZero is turned on, and the normal effect shows from a score of 10 upwards.
        Set(scores, "vScores", numbers);
        Set(scores, "hideIfZero", true);
        scores.goEffectNormal = new[] { new GameObject("e0"), new GameObject("e1"), new GameObject("e2") };
        scores.minEffectNormal = 10;

        // Seat 1 gets 12. Since 12 ≥ 10, its effect turns on; the next score of 5 is below 10 and
        // turns it off.
        scores.UpdateModel(new PlayerScoreModel(1, 12));
        Assert.Equal("12", numbers[1].text.text);
        Assert.True(scores.goEffectNormal[1].activeSelf);
        scores.UpdateModel(new PlayerScoreModel(1, 5));
        Assert.Equal("5", numbers[1].text.text);
        Assert.False(scores.goEffectNormal[1].activeSelf);
        // a zero score is hidden when the view says so
        scores.UpdateModel(new PlayerScoreModel(1, 0));
        Assert.False(numbers[1].gameObject.activeSelf);
        // Hiding the number also clears its text to empty.
        Assert.Equal("", numbers[1].text.text);

        // the offline flag: 0 online, 1 offline, 2 ran away
        var seats = Seats(2, ("flag", typeof(FlagView)));
        var flags = new GameObject("flags").AddComponent<OfflineFlagView>();
        Set(flags, "viewPath", "flag");
        // The arrays are indexed by state 0, 1 and 2. State 0 stays hidden, while states 1 and 2
        // show their own text.
        Set(flags, "boolActive", new[] { false, true, true });
        Set(flags, "sInfo", new[] { "", "离线", "逃跑" });
        Set(flags, "spInfo", new Sprite[0]);
        Set(flags, "cInfo", new Color[0]);
        // Init gets the seat root and a table of 2 seats.
        flags.Init(seats, 2);
        var view = seats.GetChild(1).Find("flag").GetComponent<FlagView>();
        // The view's active object and text are added after Init and before the first update uses
        // them.
        view.goActive = new GameObject("on");
        view.txtInfo = view.gameObject.AddComponent<Text>();

        // Offline and run away together give state 2, so the flag shows and carries the third
        // text.
        flags.UpdateModel(new OfflineFlag(1, true, true));
        Assert.True(view.goActive.activeSelf);
        Assert.Equal("逃跑", view.txtInfo.text);
        // run-away counts only while offline
        flags.UpdateModel(new OfflineFlag(1, false, true));
        Assert.False(view.goActive.activeSelf);
        Assert.Equal("", view.txtInfo.text);
        // a seat past the table is ignored
        flags.UpdateModel(new OfflineFlag(5, true));
    }

    [Fact]
    public void ConfigsReadTheSwitchesFromTheSettingsFileAndKeepThemWithoutOne()
    {
        // The settings file lives in persistentDataPath. Its bytes and the three switches are
        // saved first and restored in finally, because the test deletes and rewrites the file.
        var path = Path.Combine(Application.persistentDataPath, Configs.CustomConfigsFileName);
        var had = File.Exists(path) ? File.ReadAllBytes(path) : null;
        bool log = Configs.g_IsLogMessage, repl = Configs.g_IsOpenRepl, test = Configs.g_IsLoadTestScene;
        try
        {
            // With no file at all, reading changes nothing, so IsOpenRepl stays true.
            File.Delete(path);
            Configs.g_IsOpenRepl = true;
            Configs.readCustomOnlineConfigs();
            Assert.True(Configs.g_IsOpenRepl);

            // The file is written with Configs.gameKey; 1 and 0 are read back as true and false.
            var ini = new GameBase.IniFile(path, Configs.gameKey, false);
            ini.writeValue("Configs", "IsLogMessage", "1");
            ini.writeValue("Configs", "IsOpenRepl", "0");
            Assert.True(ini.saveFile());
            // Two switches are set against the values expected afterwards. Each assert therefore
            // shows whether the read changed a switch or kept it.
            Configs.g_IsLogMessage = false;
            Configs.g_IsLoadTestScene = true;
            Configs.readCustomOnlineConfigs();
            Assert.True(Configs.g_IsLogMessage);
            Assert.False(Configs.g_IsOpenRepl);
            Assert.True(Configs.g_IsLoadTestScene);   // not in the file: kept
        }
        finally
        {
            if (had != null) File.WriteAllBytes(path, had); else File.Delete(path);
            Configs.g_IsLogMessage = log; Configs.g_IsOpenRepl = repl; Configs.g_IsLoadTestScene = test;
        }
    }

    [Fact]
    public void ToastShowsItsTextHidesAfterItsTimeAndThenGoes()
    {
        // Toast.New makes the popup under a bare canvas object and shows "first" for 2 s.
        var toast = Toast.New(new GameObject("canvas").transform, "first", 2f);   // the shipped popup
        var anim = toast.GetComponent<Animator>();
        EngineLoop.RunSeconds(1f);
        // showing again restarts the time with the new text
        toast.Show("second", 2f);
        Assert.Equal("second", toast.GetComponentInChildren<Text>().text);
        // Show at 1 s restarts the 2 s countdown, so the new end is at 3 s. At 2.5 s the toast is
        // still shown; at 3.5 s it has hidden.
        EngineLoop.RunSeconds(1.5f);
        Assert.True(anim.GetBool("Show"));
        EngineLoop.RunSeconds(1f);
        Assert.False(anim.GetBool("Show"));
        // A destroyed Unity object compares equal to null, so these asserts tell alive from
        // destroyed. 3.5 s more passes the three seconds that follow hiding.
        Assert.True(toast != null);
        EngineLoop.RunSeconds(3.5f);
        Assert.True(toast == null);   // destroyed three seconds after it hid
    }

    [Fact]
    public void SceneLoaderSwapsHomeForTheGamesRoomSceneAndDefersALoadAskedMeanwhile()
    {
        var events = new List<string>();
        var oldTokenServer = Nornerio.Bamboo.Authorization.TokenManager.ServerAddress;
        try
        {
            // Starts from a new loader and installs the scene player that builds the scenes.
            FreshSceneLoader();
            Player.Scenes.Install();
            // A room is entered signed in, on a game server (the room's controller signs in to it as the room starts).
            var user = "lee-" + Guid.NewGuid().ToString("N");
            System.Threading.SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);   // on the player's thread, as in Unity
            using var signedIn = SignIn(user);
            // A local game server for this user; its port goes into the game data below.
            using var gameServer = new StartTests.GameServer(user);
            // Every request to this server gets the same token, and TokenManager is pointed at it
            // for the room's sign-in.
            using var tokenServer = Serve(r => (200, "{\"access_token\":\"tok\"}"), out var tokenAddress);
            Nornerio.Bamboo.Authorization.TokenManager.ServerAddress = tokenAddress;
            Assert.NotNull(Common.AppController.Instance);   // made from its prefab; it tells when a scene is loaded
            var loader = SceneLoader.Instance;
            // Loading Home and running 3 frames makes Home the active scene before any events are
            // watched.
            loader.Load(SceneType.Home);
            EngineLoop.RunFrames(3);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);

            // The three subscriptions record unload, load and finish in order; using disposes them
            // at the end of the block.
            using var a = loader.OnSceneUnload.Subscribe(s => events.Add("unload " + s));
            using var b = loader.OnSceneLoad.Subscribe(s => events.Add("load " + s));
            using var c = loader.OnSceneLoadFinish.Subscribe(s => events.Add("finish " + s));
            // the room scene is chosen by the game's type: DDZ's is RoomDDZ
            Components.App.GameLoader.EnterSererGame(new Nornerio.Bamboo.Prop.Data.GameServerCommData
                { type = Nornerio.Bamboo.Prop.Data.ServerGameType.DDZ, name = "ddz", port = gameServer.Port });
            Assert.Null(loader.Load(SceneType.Home));   // asked while loading: waits for the room to finish
            // NowSceneName already names the room while it loads.
            Assert.Equal(SceneType.RoomScene, loader.NowSceneName);
            EngineLoop.RunFrames(3);
            Assert.Equal(new[] { "unload Home", "load RoomScene", "finish RoomScene" }, events.GetRange(0, 3));
            // 3 frames finish the room load and give the first three events. 5 more run the
            // deferred Home load and give the next three, after which LastSceneName is the room.
            EngineLoop.RunFrames(5);
            Assert.Equal(new[] { "unload RoomScene", "load Home", "finish Home" }, events.GetRange(3, 3));
            Assert.Equal(SceneType.RoomScene, loader.LastSceneName);
            Assert.Equal("Home", SceneManager.GetActiveScene().name);
        }
        finally
        {
            FreshSceneLoader();
            Nornerio.Bamboo.Authorization.TokenManager.ServerAddress = oldTokenServer;
            Debug.unityLogger.logEnabled = true;   // AppController.Awake turns it off
            // The static _gs field of AppController is nulled by reflection, so the next test
            // makes a fresh controller from its prefab.
            typeof(Common.AppController).GetField("_gs", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }
    }

    // A server on this machine: answers each request with what `answer` gives for "METHOD /path body".
    static HttpListener Serve(Func<string, (int, string)> answer, out string address)
    {
        // The port is found the same way as in the team test: bind to 0, read it, release it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new HttpListener();
        address = $"http://127.0.0.1:{port}";
        server.Prefixes.Add(address + "/");
        server.Start();
        // The loop runs on a pool thread and ends when GetContextAsync throws after the listener
        // stops. Disposing the returned listener stops it.
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await server.GetContextAsync(); } catch { return; }
                // answer sees method, path and body joined by spaces, and returns the status code
                // and the JSON text to send back.
                var (code, text) = answer(ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " +
                                          new StreamReader(ctx.Request.InputStream).ReadToEnd());
                var bytes = Encoding.UTF8.GetBytes(text);
                ctx.Response.StatusCode = code;
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        });
        return server;
    }

    /// <summary>
    /// Runs up to 600 single frames with a 5 ms sleep each, at least 3 s of wall time, and stops as
    /// soon as done is true. It never fails on its own; the asserts after it decide.
    /// </summary>
    static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            EngineLoop.RunFrames(1);
            System.Threading.Thread.Sleep(5);
        }
    }

    /// <summary>
    /// The first case gives share title T and one dislike. A 404 and a body that is not JSON both
    /// fall back to the built-in title and its four dislikes.
    /// </summary>
    [Theory]
    [InlineData(200, "{\"share\":{\"title\":\"T\",\"autoPopupTime\":0,\"titles\":[\"a\"],\"contents\":[\"b\"]},\"dislikes\":[{\"key\":\"ui\",\"text\":\"x\"}]}", "T", 1)]
    [InlineData(404, "", Home.HomeConfig.csShareTitle, 4)]       // no config on the server: the built-in one
    [InlineData(200, "not json", Home.HomeConfig.csShareTitle, 4)]
    public void HomeControllerTakesTheLobbyConfigFromTheServerOrItsDefaults(int code, string body, string title, int dislikes)
    {
        string seen = null;
        // seen keeps the last request line, for the path check below.
        using var server = Serve(r => { seen = r; return (code, body); }, out var address);
        var old = Home.HomeConfigComm.ConfigServer;
        Home.HomeConfigComm.ConfigServer = address;
        try
        {
            Home.HomeController updated = null;
            StartTests.TheLobby();   // the lobby's scene holds the home controller, which asks as it starts
            var home = UnityEngine.Object.FindObjectOfType<Home.HomeController>();
            // RunUntil stops once the update reports this very home controller.
            using var sub = Home.HomeController.OnConfigUpdate.Subscribe(h => updated = h);
            RunUntil(() => updated == home);

            Assert.Same(home, updated);
            // The config is fetched with a GET from /androidApk/HomeConfig.json on the config
            // server.
            Assert.StartsWith("GET /androidApk/HomeConfig.json", seen);
            Assert.Equal(title, home.GetShareTitle());
            Assert.Equal(dislikes, home.DislikeOptions.Length);
            // Auto popup is expected only in the fallback cases. The server's config sets
            // autoPopupTime to 0, so it is off there.
            Assert.Equal(code != 200 || body == "not json", home.ShareConfig.IsAutoPopup());
        }
        finally
        {
            Home.HomeConfigComm.ConfigServer = old;
        }
    }

    [Fact]
    public void GameRecordListIsReadFromTheRecordServerWithTheUsersToken()
    {
        // the calls start on the player's thread, as in Unity, so their continuations come back to it
        System.Threading.SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
        var seen = new List<string>();
        // Token requests get tok-ann. Every other request gets two records: r1 with a star count
        // of 3 and a star label of its own, and r2 with only an upload label.
        using var server = Serve(r =>
        {
            lock (seen) seen.Add(r);
            if (r.StartsWith("POST /token"))
                return (200, "{\"access_token\":\"tok-ann\"}");
            return (200, "[{\"record/id\":\"r1\",\"record/label-count\":{\"label.type/star\":3},\"record/labels\":[\"label.type/star\"]}," +
                         "{\"record/id\":\"r2\",\"record/labels\":[\"label.type/upload\"]}]");
        }, out var address);
        var oldAuth = Nornerio.Bamboo.Authorization.TokenManager.ServerAddress;
        var oldRecord = Home.GameRecordComm.RecordServer;
        Nornerio.Bamboo.Authorization.TokenManager.ServerAddress = address;
        Home.GameRecordComm.RecordServer = address;
        var oldProxy = Nornerio.Bamboo.Network.HttpProxy.CommDelegate;
        Nornerio.Bamboo.Network.HttpProxy.CommDelegate = Components.Network.BestHttpProxy.RequestDelegate;   // as MainScene sets it
        try
        {
            using var signedIn = SignIn("ann-" + Guid.NewGuid().ToString("N"));
            Home.RecordData[] records = null;
            Exception error = null;
            // GetUploadedRecord returns an observable. Either the records or the error is
            // captured, and RunUntil waits for one of them.
            Home.GameRecordComm.GetUploadedRecord("ann").Subscribe(r => records = r.ToArray(), e => error = e);
            RunUntil(() => records != null || error != null);

            Assert.Null(error);
            Assert.Equal(new[] { "r1", "r2" }, records.Select(r => r.id));
            // r1's star count 3 becomes like_count and its own star label sets i_like_it. r2 has
            // no count and no star label, which gives 0 and false.
            Assert.Equal((3, true), (records[0].like_count, records[0].i_like_it));
            Assert.Equal((0, false), (records[1].like_count, records[1].i_like_it));
            // A token was asked with a password grant, then a POST carried record-list and the
            // user name.
            Assert.Contains(seen, r => r.StartsWith("POST /token") && r.Contains("grant_type=password"));
            Assert.Contains(seen, r => r.StartsWith("POST /") && r.Contains("record-list") && r.Contains("ann"));
        }
        finally
        {
            Nornerio.Bamboo.Authorization.TokenManager.ServerAddress = oldAuth;
            Home.GameRecordComm.RecordServer = oldRecord;
            Nornerio.Bamboo.Network.HttpProxy.CommDelegate = oldProxy;
        }
    }

    [Fact]
    public void MitedexRoundsBirdsAndScoresComeThroughTheRoomCommIntoTheRoom()
    {
        // The comm starts with no connection. Each line is pushed as an already split list; update
        // plus queue.Update then hand the parsed replies to the handler in pushing order, so
        // got[0] to got[4] follow the lines.
        var comm = new MITEDEX.Comm.MITEDEXRoomComm();
        comm.initComm(null, null, false);
        var queue = new GameBase.EventQueue();
        var got = new List<object>();
        queue.AttachHandler(e => got.Add(e.Msg));
        comm.setCommEventReceiver(queue);
        foreach (var line in new[]
        {
            new[] { "<sg_Birds_Rule>", "1", "8" },
            new[] { "<sg_Select_Action>", "r", "2", "9", "14", "1", "0", "14;1" },
            new[] { "<sg_Jin_Pai>", "r", "1", "5;5" },
            new[] { "<sg_Bird_Pai>", "r", "1;5;9", "5" },
            new[] { "<sg_Win_Fan>", "r", "1", "9", "2", "3", "ZiMo", "4", "QingKou", "0", "4" },
        })
            comm.pushDataList(line.ToList(), 0);
        comm.update(0);
        queue.Update();

        // The app start runs once and the MITEDEX online info is synced, as joining the game does,
        // before the room controller is built.
        StartTests.RunTheStartOnce();
        Configs.syncOnlineGameInfos(Common.GameSigns.MITEDEX);   // as joining the game does
        var data = new MITEDEX.MITEDEXRoomData { m_SeatIdx = 0 };
        var room = new MITEDEX.MITEDEXRoomController();
        room.initCommData(data);
        var pushed = new List<object>();
        // pushToView is replaced so the models sent to the views can be inspected.
        room.pushToView = vm => pushed.Add(vm.modelData);

        var rule = Assert.IsType<MITEDEX.Comm.Resp.BirdRule>(got[0]);
        // The rule reply sets the remaining tile count to 8 and the rule type checked below, and a
        // GameRuleModel is pushed to the view.
        room.recvBirdRule(rule, 0);
        Assert.Equal((8, MITEDEX.Comm.BirdRuleType.Fan1Niao), (data.RemainTileCount, data.BirdData.ruleType));
        Assert.Contains(pushed, m => m.GetType().Name == "GameRuleModel");

        var offer = Assert.IsType<MITEDEX.Comm.Resp.SelectAction>(got[1]);
        // The offer carries seat 2, action key 9, tile 14, can-peng true and can-win false, plus
        // one gang entry on tile 14.
        Assert.Equal((2, 9, 14, true, false), (offer.seatIndex, offer.actionKey, offer.tileCode, offer.canPeng, offer.canWin));
        Assert.Equal(14, Assert.Single(offer.gangList).tileCode);

        room.recvJinPai(Assert.IsType<MITEDEX.Comm.Resp.JinPai>(got[2]), 0);
        var birds = Assert.IsType<MITEDEX.Comm.Resp.BirdPai>(got[3]);
        room.recvBird(birds, 0);
        room.recvBird(birds, 0);   // a repeat replaces the birds, it does not add to them
        // Pushing the same bird reply twice leaves three tiles and one hit, not six and two.
        Assert.Equal(new[] { 1, 5, 9 }, data.BirdData.tiles);
        Assert.Equal(new[] { 5 }, data.BirdData.hits);

        var fan = Assert.IsType<MITEDEX.Comm.Resp.WinFan>(got[4]);
        Assert.Equal(new[] { "ZiMo", "QingKou" }, fan.winTypes);
        // recvWinFan fills the balance for seat 1 after mapping that index to a seat type. The
        // total, jin, bird and pai scores are 9, 2, 3 and 4, and the jin tiles 5 and 5 come from
        // the earlier JinPai reply.
        room.recvWinFan(fan, 0);
        var balance = Assert.IsType<MITEDEX.MITEDEXBalanceData>(data.BalanceData);
        var seat = data.SeatIndexToSeatType(1);
        Assert.Equal((9, 2, 3, 4), (balance.totalScore[(int)seat], balance.jinScore[(int)seat], balance.birdScore[(int)seat], balance.paiScore[(int)seat]));
        Assert.True(balance.IsZiMo(seat) && balance.IsShaGui(seat));
        Assert.Equal(new[] { 5, 5 }, balance.jinCards[(int)data.SeatIndexToSeatType(1)]);
        Assert.Equal(3, data.BirdData.birdScore);
    }

    [Fact]
    public void Nornerio2DLauncherGuidesToTheInstalledLobbyThreeTimesAUser()
    {
        // the 2D lobby sits one folder above the app's own folder
        var root = Path.GetDirectoryName(Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]));
        var loader = Path.Combine(root, "H_Loader.exe");
        // needShow is the static cached answer; nulling it makes the next call work the answer out
        // again.
        var needShow = typeof(Home2.NORNERIO2DLauncher).GetField("needShow", BindingFlags.Static | BindingFlags.NonPublic);
        try
        {
            needShow.SetValue(null, null);
            // With no loader file and no user signed in, no guide is shown.
            Assert.False(Home2.NORNERIO2DLauncher.NeedShowGuide());   // nothing installed: no guide
            using var signedIn = SignIn("guide-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText(loader, "");

            var shown = new List<bool>();
            // Four rounds with the cache cleared after each: the first three say yes and the
            // fourth no, so one user sees the guide three times. The second ask in a round, with
            // the cache still set, must match the first.
            for (int i = 0; i < 4; i++)
            {
                shown.Add(Home2.NORNERIO2DLauncher.NeedShowGuide());
                Assert.Equal(shown[i], Home2.NORNERIO2DLauncher.NeedShowGuide());   // asked again: the same answer
                needShow.SetValue(null, null);   // as a change of user clears it
            }
            Assert.Equal(new[] { true, true, true, false }, shown);
        }
        finally
        {
            needShow.SetValue(null, null);
            // The loader file is removed so later runs start with nothing installed.
            File.Delete(loader);
            Debug.unityLogger.logEnabled = true;   // the app controller made on the way turns it off
        }
    }

    [Fact]
    public void MoneyChangeAnimationsThatOverlapBothFinish()
    {
        var view = new GameObject("moneyAnim").AddComponent<MoneyChangeAnimView>();
        view.prefFlyAnim = new GameObject("heart");
        view.prefSrc = new GameObject("src").transform;
        int done = 0;
        // Each model moves 5 for seat 0 and counts its completion in done.
        MoneyChangeAnimModel Model() => new MoneyChangeAnimModel
        {
            changes = new[] { new MoneyChangeModel.Change { index = 0, delta = 5 } }, onComplete = () => done++
        };

        view.UpdateModel(Model());
        EngineLoop.RunSeconds(0.5f);
        // The first animation ends at 1 s and the second, started at 0.5 s, at 1.5 s. The checks
        // at 1.2 s and 1.9 s therefore fall after each end in turn.
        view.UpdateModel(Model());   // the second starts while the first still flies (1 s each)
        EngineLoop.RunSeconds(0.7f);
        Assert.Equal(1, done);
        Assert.True(view.gameObject.activeSelf);   // the first to end leaves the view to the second
        EngineLoop.RunSeconds(0.7f);
        Assert.Equal(2, done);
        Assert.False(view.gameObject.activeSelf);
        Assert.Equal(0, view.prefSrc.childCount);   // no heart left
    }

    [Fact]
    public void AStoredLongReadsBackAfterTheArchiveIsLoadedAgain()
    {
        var user = "archive-reader";
        // The stored long fits in an int. Once the static manager is cleared, the next instance()
        // reads the file again, and the value must still come back as a long.
        Common.PlayerArchiveHelper.instance().SetGlobalValue(user, "NotPopupShareDate", 20261213L);
        // a new start reads the file, where the number fits an int
        typeof(Common.PlayerArchiveHelper).GetField("g_PlayerArchiveMgr", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Assert.Equal(20261213L, Common.PlayerArchiveHelper.instance().GetGlobalValue<long>(user, "NotPopupShareDate", 0));
    }

    [Fact]
    public void AUsersSharesTodayAreCountedAndKeptForTheNextStart()
    {
#pragma warning disable CS0618   // the old archive the home controller still keeps the share count in
        // Rebuild starts the old archive afresh. Two share updates count 2 for the user, and after
        // the static is cleared the same count is read back from the file. The closing Rebuild
        // resets the archive again for later tests.
        Common.PlayerArchiveMgr.Rebuild().UpdateShareStats("Ann");
        Common.PlayerArchiveMgr.instance().UpdateShareStats("Ann");
        Assert.Equal(2, Common.PlayerArchiveMgr.instance().GetShareStats("Ann").GetTimes());
        // a new start reads the file
        typeof(Common.PlayerArchiveMgr).GetField("g_PlayerArchiveMgr", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Assert.Equal(2, Common.PlayerArchiveMgr.instance().GetShareStats("Ann").GetTimes());
        Common.PlayerArchiveMgr.Rebuild();
#pragma warning restore CS0618
    }

    [Fact]
    public void TheHallsPanelsAreLaidOutOneAfterAnother()
    {
        var hall = new GameObject("hall").AddComponent<Common.HallScrollablePanel>();
        hall.ScrollingStops = Enumerable.Range(0, 3).Select(i =>
        {
            // Three stops, each 800 wide, under the hall; Start lays them out side by side, so
            // their x positions are 0, 800 and 1600.
            var stop = new GameObject("stop" + i, typeof(RectTransform)).GetComponent<RectTransform>();
            stop.SetParent(hall.transform, false);
            stop.sizeDelta = new Vector2(800, 600);
            return (Transform)stop;
        }).ToArray();
        EngineLoop.RunFrames(2);   // Start lays them out

        Assert.Equal(new[] { 0f, 800f, 1600f }, hall.ScrollingStops.Select(s => ((RectTransform)s).anchoredPosition.x));
    }
}
