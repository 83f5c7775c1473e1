using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Components;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.Prop.Data.Stored.UserItemSeed;
using Nornerio.Bamboo.PubSub;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The start's tests run first: the scenes that the start builds live until another test resets the engine.
[assembly: TestCollectionOrderer("StartTests+StartFirst", "Tests")]

// The test run keeps its data (Application.persistentDataPath) in a folder of its own, made empty as the run starts:
// not in the one that the player's runs on this machine share, where a sign-in leaves its user in the archive.
static class TestDataFolder
{
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void MakeEmpty()
    {
        var folder = Path.Combine(AppContext.BaseDirectory, "persistent");
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
    }
}

// The start: the player builds MainScene and runs frames; the start-up path runs through App.Init to the
// load of the server scene. The game switches Unity's log off on the way (AppController.Awake), so the player's own
// record is read: the scenes it loaded and what its loading screen showed.
// The lobby, the global scene and each game's room run from the start, on the player's scene table.
// The lobby hears a room's load before it unloads; its event stream, toasts and avatar camera.
public class StartTests
{
    static List<string> s_Built, s_Printed;
    static Components.GlobalScene.GlobalSceneController s_Global;

    /// <summary>Runs the start once in the test run (the app's statics keep it: a second start stops early); tests
    /// that need App's parts call it too, and this test reads the player's record of that one run.</summary>
    internal static void RunTheStartOnce()
    {
        if (s_Built != null) return;
        EngineLoop.Reset();
        Debug.WriteToConsole = false;
        bool logWasOn = Debug.unityLogger.logEnabled;
        try
        {
            Player.Scenes.Install();
            Player.Scenes.Start();
            EngineLoop.RunFrames(900);
        }
        finally
        {
            // The start opened the script REPL on its loopback port (a debug build does): closed again for the other tests.
            Components.Clojure.ClojureHelper.StopREPL();
            Debug.unityLogger.logEnabled = logWasOn;
            Debug.WriteToConsole = true;
        }
        s_Built = Player.Scenes.Built.ToList();
        s_Printed = Player.Scenes.Printed.ToList();
        s_Global = (Components.GlobalScene.GlobalSceneController) App.controllerHub.GetSceneController(SceneType.GlobalDefault);
    }

    /// <summary>The global scene's controller that the start made, its views ready. The game never unloads the global
    /// scene, but a test's EngineLoop.Reset ends its object and the hub lets the controller go while the app's statics
    /// stay (a second one could not register its openers again): the start's controller goes back to the hub.</summary>
    internal static Components.GlobalScene.GlobalSceneController TheGlobalScene()
    {
        RunTheStartOnce();
        if (App.controllerHub.GetSceneController(SceneType.GlobalDefault) == null)
        {
            var controllers = (Dictionary<string, IModelingViewController>) typeof(ControllerHub)
                .GetField("mViewControllers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(App.controllerHub);
            controllers[nameof(SceneType.GlobalDefault)] = s_Global;
        }
        s_Global.ViewLoadFinish();
        return s_Global;
    }

    /// <summary>The lobby where the player's start leaves it, for a test that goes on from there: an earlier test's
    /// reset may have ended the start's objects, so the app controller loads the lobby again (with the global scene and
    /// the start's controller of it) on the player's scene table.</summary>
    internal static void TheLobby()
    {
        RunTheStartOnce();
        EngineLoop.Reset();
        TheGlobalScene();
        Player.Scenes.Install();
        typeof(SceneLoader).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Common.AppController.Instance.LoadServerScene();
        EngineLoop.RunFrames(10);
    }

    /// <summary>Puts this class's collection ahead of the others, which keep xunit's own order.</summary>
    public class StartFirst : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections) =>
            new DefaultTestCollectionOrderer().OrderTestCollections(collections).OrderBy(c => c.DisplayName.EndsWith(nameof(StartTests)) ? 0 : 1);
    }

    [Fact]
    public void TheStartRunsAppInitAndAsksForTheServerScene()
    {
        RunTheStartOnce();

        Assert.Equal(new[] { "MainScene", "ApplicationEntryScenes" }, s_Built.Take(2));
        Assert.Contains("Home", s_Built);
        // Every loading step, in order, from the first to the server scene's.
        var steps = s_Printed.Where(l => l.StartsWith("[Player] loading: ")).Select(l => l.Substring(18)).ToList();
        Assert.Equal(new[] { "加载全局控制器", "加载场景控制器", "初始化子模块", "加载公共存档", "加载玩家存档1", "加载玩家存档2",
            "加载游戏配置", "预加载全局资源", "初始化游戏" }, steps.Take(9));
        Assert.Equal("加载场景资源", steps.Last());
        Assert.Contains("[Player] progress: 85%", s_Printed);
        // App.Init registered its openers: the url opener is there to remove.
        Assert.True(Components.App.openerHub.UnregisterOpener(new Components.HyperlinkOpeners.UrlLinkOpener()));
    }

    [Fact]
    public void ALoadOfASceneWithoutAConfigLeavesTheLoaderFreeForTheNextLoad()
    {
        var instance = typeof(SceneLoader).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic);
        Player.Scenes.Install();
        instance.SetValue(null, null);
        try
        {
            // No scene config holds PlayerScene: nothing is loaded, and the loader is not left loading.
            Assert.Null(SceneLoader.Instance.Load(SceneType.PlayerScene));
            Assert.False(SceneLoader.Instance.IsLoading);
        }
        finally
        {
            instance.SetValue(null, null);
        }
    }

    /// <summary>A view on the view-model PubSub: keeps the models of type T that reach it.</summary>
    sealed class View<T> : ISubscriber<T>
    {
        public readonly List<T> Got = new List<T>();
        public Task HandleTopic(T topic) { lock (Got) Got.Add(topic); return Task.CompletedTask; }
        public Task HandleTopic(object topic) => HandleTopic((T) topic);
        public IEnumerable<Type> GetSupportTopics() { yield return typeof(T); }
    }

    sealed class Probe { public string Scene; }

    [Fact]
    public void TheLobbyAndTheGlobalSceneRunTheirControllersWithTheirViewQueuesOn()
    {
        RunTheStartOnce();

        var home = Assert.IsType<Components.HomeScene.HomeSceneController>(App.controllerHub.GetSceneController(SceneType.Home));
        var global = Assert.IsType<Components.GlobalScene.GlobalSceneController>(App.controllerHub.GetSceneController(SceneType.GlobalDefault));
        Assert.NotNull(global.gameEntranceCtrler);
        // The lobby's start looked through its camera preset, from the objects of the player's Home scene.
        Assert.Equal(Components.Cam.CameraPresetHelper.Home3D, Components.Cam.CameraManager.FindInstance.CurrentCameraPreset);

        // Each scene's views are ready: what its controller queues reaches the views.
        var view = new View<Probe>();
        App.viewModelPubsub.Subscribe(view);
        try
        {
            home.Push(new Probe { Scene = "Home" });
            global.Push(new Probe { Scene = "GlobalDefault" });
            EngineLoop.RunFrames(2);
            Assert.Equal(new[] { "Home", "GlobalDefault" }, view.Got.Select(p => p.Scene));
        }
        finally
        {
            App.viewModelPubsub.UnSubscribe(view);
        }
    }

    [Fact]
    public void TwoToastsInTheLobbyHideEachAtItsOwnTime()
    {
        RunTheStartOnce();
        var first = Toast.New("one second", 1f);   // in the middle of the lobby's main camera's view
        var second = Toast.New("two seconds", 2f);
        EngineLoop.RunSeconds(1.5f);
        Assert.False(first.GetComponent<Animator>().GetBool("Show"));
        Assert.True(second.GetComponent<Animator>().GetBool("Show"));
        EngineLoop.RunSeconds(1f);
        Assert.False(second.GetComponent<Animator>().GetBool("Show"));
    }

    [Fact]
    public void ADoubleClickOnTheLobbysAvatarLooksThroughItsCloseUpAndASecondOneBack()
    {
        RunTheStartOnce();
        var avatar = UnityEngine.Object.FindObjectOfType<Home3D.ThemeAvatarTouchUIView>();
        var brain = UnityEngine.Object.FindObjectOfType<Cinemachine.CinemachineBrain>();
        Assert.Equal(Components.Cam.CameraPresetHelper.Home3D.ToString(), brain.ActiveVirtualCamera.Name);

        avatar.OnDoubleClickHandle();
        Assert.Equal(Components.Cam.CameraPresetHelper.Home3DAvatarCloseup.ToString(), brain.ActiveVirtualCamera.Name);
        avatar.OnDoubleClickHandle();
        Assert.Equal(Components.Cam.CameraPresetHelper.Home3D.ToString(), brain.ActiveVirtualCamera.Name);
    }

    sealed class ClickRecorder : Components.WorldInput.IClickListener
    {
        public readonly List<string> Clicks = new List<string>();
        public bool OnClick(bool hitted, RaycastHit hit, bool isOverUI)
        {
            Clicks.Add(hitted ? hit.collider.gameObject.name : "-");
            return hitted;
        }
    }

    // A click on the world goes through App's selector, which the start's app controller runs each frame, and the lobby
    // camera manager's main camera (moved from ComponentsCTests, which added a camera and ran a selector of its own): a
    // table in front of the camera is under the middle of the screen, nothing under a corner; off the screen is ignored.
    [Fact]
    public void AClickInTheLobbyHandsItsLayersListenerTheObjectUnderIt()
    {
        RunTheStartOnce();
        var cam = Components.Cam.CameraManager.main.transform;
        var box = new GameObject("table");
        box.AddComponent<BoxCollider>();
        box.transform.position = cam.position + cam.forward * 10;
        var listener = new ClickRecorder();
        App.worldSelector.RegisterLayer("Default", listener);
        try
        {
            Input.MouseButtonsUp.Add(0);
            foreach (var pos in new[] { new Vector3(Screen.width / 2f, Screen.height / 2f), new Vector3(5, 5), new Vector3(-5, 5) })
            {
                Input.mousePosition = pos;
                EngineLoop.RunFrames(1);
            }
        }
        finally
        {
            Input.MouseButtonsUp.Clear();
            App.worldSelector.UnregisterLayer("Default", listener);
            UnityEngine.Object.Destroy(box);
        }
        Assert.Equal(new[] { "table", "-" }, listener.Clicks);
    }

    /// <summary>A game server on this machine: answers the hall's sign-in, and seats whoever asks to queue (or, with
    /// Seats off, tells them they are queueing).</summary>
    internal sealed class GameServer : IDisposable
    {
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Seen = new List<string>();
        public bool Seats = true;
        /// <summary>The lines the server answers a message with (a round's, for a room test), if any.</summary>
        public Func<string[], IEnumerable<string[]>> Reply;
        public int Port => ((IPEndPoint) _listener.LocalEndpoint).Port;

        public GameServer(string user)
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await _listener.AcceptTcpClientAsync(); } catch { return; }
                    _ = Task.Run(() => Serve(client.GetStream(), user));
                }
            });
        }

        void Serve(Stream stream, string user)
        {
            void Send(params string[] fields)
            {
                var frame = GameBase.CardNetClient.encode(Encoding.UTF8, fields.ToList());
                stream.Write(frame, 0, frame.Length);
            }
            try
            {
                var length = new byte[4];
                while (Read(stream, length))
                {
                    var frame = new byte[(length[0] << 24) | (length[1] << 16) | (length[2] << 8) | length[3]];
                    if (!Read(stream, frame)) return;
                    var fields = GameBase.CardNetClient.decodeFields(Encoding.UTF8, frame);
                    lock (Seen) Seen.Add(string.Join("|", fields));
                    if (fields[0] == "<ch_Logon>")
                    {
                        Send("<sh_Logon>", "success");
                        Send("<sh_Init_Finish>");
                    }
                    if (fields[0] == "<ch_Queue>" && fields[1] == "1" && !Seats)
                    {
                        Send("<sh_Queue_Self>", "1");
                    }
                    else if (fields[0] == "<ch_Queue>" && fields[1] == "1")
                    {
                        Send("<sh_Qiju_Join_Self>", "table-1", user, "0", "0");
                        Send("<sg_Swap_Room>", "r", "table-2", "0");   // a room's message: only the seated room reads it
                    }
                    foreach (var line in Reply?.Invoke(fields.ToArray()) ?? Enumerable.Empty<string[]>()) Send(line);
                }
            }
            catch (IOException) { }
        }

        static bool Read(Stream stream, byte[] buffer)
        {
            for (int at = 0, n; at < buffer.Length; at += n)
                if ((n = stream.Read(buffer, at, buffer.Length - at)) <= 0) return false;
            return true;
        }

        public void Dispose() => _listener.Stop();
    }

    static HttpListener Listen(out string address)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        address = $"http://127.0.0.1:{((IPEndPoint) probe.LocalEndpoint).Port}";
        probe.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(address + "/");
        server.Start();
        return server;
    }

    // The sign-in service on this machine: hands out a token.
    static HttpListener TokenServer(out string address)
    {
        var server = Listen(out address);
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await server.GetContextAsync(); } catch { return; }
                var bytes = Encoding.UTF8.GetBytes("{\"access_token\":\"tok\"}");
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        });
        return server;
    }

    // The user event server on this machine: keeps each stream open, a comment (a ping) on it every half second.
    static HttpListener EventServer(out string address, List<string> opened)
    {
        var server = Listen(out address);
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await server.GetContextAsync(); } catch { return; }
                lock (opened) opened.Add(ctx.Request.Url.AbsolutePath);
                _ = Task.Run(async () =>
                {
                    ctx.Response.ContentType = "text/event-stream";
                    ctx.Response.SendChunked = true;
                    var ping = Encoding.UTF8.GetBytes(": ping\n\n");
                    try
                    {
                        while (server.IsListening)
                        {
                            await ctx.Response.OutputStream.WriteAsync(ping, 0, ping.Length);
                            await ctx.Response.OutputStream.FlushAsync();
                            await Task.Delay(500);
                        }
                    }
                    catch { }
                });
            }
        });
        return server;
    }

    [Fact]
    public void TheUsersEventStreamHoldsOnTheServersPingsAfterASignInLateInTheRun()
    {
        RunTheStartOnce();
        System.Threading.SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
        EngineLoop.RunSeconds(20f);   // the lobby waits a while at its login box: past the stream's heartbeat span
        var opened = new List<string>();
        using var tokenServer = TokenServer(out var tokenAddress);
        using var eventServer = EventServer(out var eventAddress, opened);
        var oldTokenServer = Nornerio.Bamboo.Authorization.TokenManager.ServerAddress;
        var oldEventServer = Components.ServerEvent.ServerEventCommNew.EventServer;
        Nornerio.Bamboo.Authorization.TokenManager.ServerAddress = tokenAddress;
        Components.ServerEvent.ServerEventCommNew.EventServer = eventAddress;
        try
        {
            var user = "kay-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            App.database.OnUserLogin(GameBase.TLoginInfo.BuildWithPwd(user, "pw"));   // the stream opens for the new user
            for (int i = 0; i < 1000 && opened.Count == 0; i++, System.Threading.Thread.Sleep(10)) EngineLoop.RunFrames(1);
            for (var until = DateTime.UtcNow.AddSeconds(1.5); DateTime.UtcNow < until; System.Threading.Thread.Sleep(15))
                EngineLoop.RunFrames(1);

            // One stream, held on the pings: no reconnect on a heartbeat timeout.
            lock (opened) Assert.EndsWith("/" + user, Assert.Single(opened));
        }
        finally
        {
            Nornerio.Bamboo.Authorization.TokenManager.ServerAddress = oldTokenServer;
            Components.ServerEvent.ServerEventCommNew.EventServer = oldEventServer;
            typeof(Components.DataCenter.GlobalDataCenter).GetProperty("LoginUser").SetValue(App.database, default(GameBase.TLoginInfo));
        }
    }

    [Theory]
    [InlineData(ServerGameType.DDZ, "RoomDDZ")]
    [InlineData(ServerGameType.CSMJ, "RoomCSMJ")]
    [InlineData(ServerGameType.PHZ, "RoomPHZ")]
    [InlineData(ServerGameType.SITUAN, "RoomSITUAN")]
    [InlineData(ServerGameType.MITEDEX, "RoomMITEDEX")]
    public void TheLobbysGameLoaderOpensTheGamesRoomWhoseControllerStartsAndSeatsThePlayer(ServerGameType game, string scene)
    {
        var entered = new View<Home2.HomePlayerEnterRoomView.Model>();
        var roomInfo = new View<Common.RoomInfoViewModel>();
        InTheGamesRoom(game, null, new ISubscriber[] { entered, roomInfo }, (gameServer, server, exceptions) =>
        {
            ComponentsDTests.Until(() => roomInfo.Got.Any(m => m.roomId == "table-2"));

            Assert.Equal(scene, Player.Scenes.Built.Last());
            var room = App.controllerHub.GetSceneController(SceneType.RoomScene);
            Assert.Equal(typeof(Common.RoomControllerAdapter<,,>), room.GetType().GetGenericTypeDefinition());
            // Init ran to its end and ViewLoadFinish let its views have what it queued.
            Assert.Contains(entered.Got, m => m.status == Home2.HomePlayerEnterRoomView.Model.Status.EnteredRoom);
            // The lobby's controller heard the room's load announced before the lobby unloaded.
            Assert.Contains(entered.Got, m => m.status == Home2.HomePlayerEnterRoomView.Model.Status.EnteringRoom);
            // The room signed in to the game's server and, once started, asked for a seat.
            string[] seen;
            lock (gameServer.Seen) seen = gameServer.Seen.ToArray();
            Assert.Contains(seen, m => m.StartsWith("<ch_Logon>|") && m.Contains("|" + Common.GameSigns.GetGameSign(game) + "|"));
            Assert.Contains("<ch_Queue>|1", seen);
            // Seated: the room's own comm took over from the hall's and passed on the room's message.
            Assert.Contains(roomInfo.Got, m => m.roomId == "table-2" && m.serverName == server.name);
            Assert.Empty(exceptions);
        });
    }

    /// <summary>A view of every model the room pushes.</summary>
    sealed class Models : ISubscriber
    {
        readonly List<object> _got = new List<object>();
        public IEnumerable<T> Got<T>() { lock (_got) return _got.OfType<T>().ToList(); }
        public Task HandleTopic(object topic) { lock (_got) _got.Add(topic); return Task.CompletedTask; }
        public IEnumerable<Type> GetSupportTopics() { yield return typeof(object); }
    }

    // The rooms' rounds run on the managers of the player's room scenes (the game's audio manager, PDK's
    // RoomCoord, the mahjong tile managers): each round the server deals (seat 0 is the player's) runs to its balance,
    // whose next game queues again and the server deals a second round. The test clicks as the balance views do.
    [Fact]
    public void PdkAndMahjongRoundsRunToTheirBalanceWhoseNextGameStartsASecondRound()
    {
        static string[] L(params string[] fields) => fields;
        void TwoRounds(ServerGameType game, string[][] round, Action<Models> nextGame, Func<Models, int> roundsEnded)
        {
            var models = new Models();
            InTheGamesRoom(game, m => m[0] == "<ch_Queue>" ? round : null, new ISubscriber[] { models }, (gameServer, server, exceptions) =>
            {
                ComponentsDTests.Until(() => roundsEnded(models) == 1);
                nextGame(models);
                ComponentsDTests.Until(() => roundsEnded(models) == 2);

                lock (gameServer.Seen) Assert.Equal(2, gameServer.Seen.Count(m => m == "<ch_Queue>|1"));
                Assert.Equal(2, roundsEnded(models));
                // (The balance's refresh of the player's items asks the prop service, which is not run here.)
                Assert.DoesNotContain(exceptions, e => !e.StartsWith("HttpRequestException"));
            });
        }

        // PDK: seat 0 plays its one card and wins; the game-over page, the winner's page, then the balance's next game.
        TwoRounds(ServerGameType.PDK, new[]
        {
            L("<sg_Qiju_Join>", "table-2", "bob", "1", "1"), L("<sg_Qiju_Join>", "table-2", "cat", "2", "1"),
            L("<sg_Begin_Play>", "table-2", "0", "15000", "15000", "15000"),
            L("<sg_Fa_Pai>", "table-2", "0", "42"), L("<sg_Fa_Pai>", "table-2", "1", "1", "2", "3"), L("<sg_Fa_Pai>", "table-2", "2", "14", "15", "16"),
            L("<sg_Da_Pai_Select>", "table-2", "0", "1", "", ""), L("<sg_Da_Pai>", "table-2", "0", "42", "1", "0", "-1"),
            L("<sg_Win_Fan>", "table-2", "0", "0", "0", "1", "0", "6", "1", "3", "1", "0", "3", "2", "3", "1", "0", "3"),
            L("<sg_Game_Over>", "table-2"), L("<sg_Win_MoneyChange>", "table-2", "600", "-300", "-300"), L("<sg_Win_Balance>", "table-2"),
        }, models =>
        {
            models.Got<PDK.GameOverModel>().Last().OnFinish(false);
            ComponentsDTests.Until(() => models.Got<PDK.View.PDKBalanceModel1>().Any(m => m.show));
            models.Got<PDK.View.PDKBalanceModel1>().Last(m => m.show).onFinish();
            ComponentsDTests.Until(() => models.Got<Components.PerspectiveBalance.BalanceSecondModel>().Any(m => m.isShow));
            models.Got<Components.PerspectiveBalance.BalanceSecondModel>().Last(m => m.isShow).nextGameModel.onClick();
        }, models => models.Got<PDK.GameOverModel>().Count());

        // CSMJ: seat 1 wins on the player's discard; the birds fly, the balance opens, and its next game.
        TwoRounds(ServerGameType.CSMJ, new[]
        {
            L("<sg_Qiju_Join>", "table-2", "bob", "1", "1"), L("<sg_Qiju_Join>", "table-2", "cat", "2", "1"), L("<sg_Qiju_Join>", "table-2", "dan", "3", "1"),
            L("<sg_Begin_Play>", "table-2", "0", "15000", "15000", "15000"),
            L("<sg_Fa_Pai>", "table-2", "0", "1;2;3;4;5;6;7;8;9;10;10;10;14"), L("<sg_Da_Pai>", "table-2", "0", "14"),
            L("<sg_Win_Pai>", "table-2", "1", "0", "14"),
            L("<sg_Win_Fan>", "table-2", "1", "8", "2", "6", "PengPengHu", "6"), L("<sg_Win_Fan>", "table-2", "0", "-8", "0", "-8"),
            L("<sg_Win_Fan>", "table-2", "2", "0", "0", "0"), L("<sg_Win_Fan>", "table-2", "3", "0", "0", "0"),
            L("<sg_Win_MoneyChange>", "table-2", "-800", "800", "0", "0"), L("<sg_Win_Balance>", "table-2"),
        }, models =>
        {
            models.Got<CSMJ.Messages.ZhaNiaoModel>().Last(m => m.onFinish != null).onFinish();
            ComponentsDTests.Until(() => models.Got<Mahjong.Balance.BalanceModel>().Any());
            models.Got<Mahjong.Balance.BalanceModel>().Last().callback(Mahjong.Balance.BalanceAction.Queue);
        }, models => models.Got<CSMJ.Messages.ZhaNiaoModel>().Count(m => m.onFinish != null));
    }

    // A drawn CSMJ round (moved from MahjongTests, which added the tile manager that the room scene holds): no birds and
    // no settlement; the balance closes after its delay as the view runs it, clearing the scene's tiles, the room is back
    // at its start, and the start's click queues a second round.
    [Fact]
    public void ACsmjDrawnRoundOpensNoSettlementAndTheRoomsStartQueuesTheNextRound()
    {
        var models = new Models();
        var round = new[]
        {
            new[] { "<sg_Qiju_Join>", "table-2", "bob", "1", "1" }, new[] { "<sg_Qiju_Join>", "table-2", "cat", "2", "1" },
            new[] { "<sg_Qiju_Join>", "table-2", "dan", "3", "1" }, new[] { "<sg_Begin_Play>", "table-2", "0", "15000", "15000", "15000" },
            new[] { "<sg_Fa_Pai>", "table-2", "0", "1;2;3;4;5;6;7;8;9;10;10;10;14" }, new[] { "<sg_Win_None>", "table-2" }, new[] { "<sg_Win_Balance>", "table-2" },
        };
        InTheGamesRoom(ServerGameType.CSMJ, m => m[0] == "<ch_Queue>" ? round : null, new ISubscriber[] { models }, (gameServer, server, exceptions) =>
        {
            ComponentsDTests.Until(() => models.Got<Common.GameModel.DelayTimeModel>().Any(m => m.onDelayEnd != null));
            Assert.True(models.Got<Mahjong.Model.GameOverModel>().Single().isDrawGame);
            int starts = models.Got<Common.GameModel.StartModel>().Count(m => m.canStart);
            models.Got<Common.GameModel.DelayTimeModel>().Last(m => m.onDelayEnd != null).onDelayEnd();
            ComponentsDTests.Until(() => models.Got<Common.GameModel.StartModel>().Count(m => m.canStart) > starts);
            models.Got<Common.GameModel.StartModel>().Last(m => m.canStart).onStart();
            ComponentsDTests.Until(() => models.Got<Mahjong.Model.GameOverModel>().Count() == 2);

            Assert.Equal(2, models.Got<Mahjong.Model.GameOverModel>().Count(m => m.isDrawGame));
            lock (gameServer.Seen) Assert.Equal(2, gameServer.Seen.Count(m => m == "<ch_Queue>|1"));
            Assert.Empty(models.Got<CSMJ.Messages.ZhaNiaoModel>());
            Assert.Empty(models.Got<Mahjong.Balance.BalanceModel>());
            Assert.DoesNotContain(exceptions, e => !e.StartsWith("HttpRequestException"));
        });
    }

    // A PHZ win in the room (moved from GameRulesTests, which added the PHZ audio manager that RoomPHZ holds): the win's
    // card groups and ming-tang from the server reach the room's win balance, whose ming-tang list (the balance view's, a
    // scene file's object: built here) shows them on the room's audio manager, then the total.
    [Fact]
    public void APhzWinShowsItsCardGroupsAndMingTangThenTheTotal()
    {
        var models = new Models();
        var round = new[]
        {
            new[] { "<sg_Qiju_Join>", "table-2", "bob", "1", "1" }, new[] { "<sg_Qiju_Join>", "table-2", "cat", "2", "1" },
            new[] { "<sg_Win_Pai>", "table-2", "1", "5", "2", "0" },
            new[] { "<sg_Win_PaiXing>", "table-2", "21", "3", "11;11;11", "Wei", "6", "1;2;3", "Chi", "0" },
            new[] { "<sg_Win_HuaYang>", "table-2", "4", "3", "12", "120", "HongHu", "2;13;1", "ZiMo", "1;0;0", "Nothing", "1;0;0" },
            new[] { "<sg_Win_MoneyChange>", "table-2", "-300", "300", "0" }, new[] { "<sg_Win_Balance>", "table-2" },
        };
        InTheGamesRoom(ServerGameType.PHZ, m => m[0] == "<ch_Queue>" ? round : null, new ISubscriber[] { models }, (gameServer, server, exceptions) =>
        {
            ComponentsDTests.Until(() => models.Got<PHZ.ZiPaiGameOverModel>().Any());
            models.Got<PHZ.ZiPaiGameOverModel>().Single().onDone();
            ComponentsDTests.Until(() => models.Got<PHZ.ZiPaiWinBalanceModel>().Any(m => m.show));
            var win = models.Got<PHZ.ZiPaiWinBalanceModel>().Single(m => m.show).balanceMsg.GameData;
            Assert.Equal((21, 3, 2), (win.WinPaiXing.HuXiTotalCount, win.WinPaiXing.TunCount, win.WinPaiXing.SinglePaiXing.Length));
            Assert.Equal(new[] { 6, 0 }, win.WinPaiXing.SinglePaiXing.Select(p => p.HuXiCount));
            // self-drawn is shown beside the tun count, so it is dropped from the list
            Assert.Equal(new[] { "HongHu", "Nothing" }, win.WinMingTang.MingTangInfos.Select(m => m.MingTangType));
            Assert.Equal((4, 12, 120), (win.WinMingTang.TotalFanCount, win.WinMingTang.TotalTunCount, win.WinMingTang.TotalBetCount));

            var list = new GameObject("mingtang").AddComponent<PHZ.MingTangListManager>();
            list.MingTangList = Enumerable.Range(0, 2).Select(i =>
            {
                var slot = new GameObject("slot" + i).AddComponent<PHZ.SingleMingTangInfo>();
                slot.MingTang = slot.gameObject.AddComponent<UnityEngine.UI.Image>();
                slot.MingTangZiList = Enumerable.Repeat((Sprite) null, 13).ToList();
                slot.MingTangTypeName = new GameObject("name").AddComponent<UnityEngine.UI.Text>();
                slot.Count = new GameObject("count").AddComponent<UnityEngine.UI.Text>();
                slot.gameObject.SetActive(false);
                return slot;
            }).ToList();
            list.TotalCount = new GameObject("total").AddComponent<UnityEngine.UI.Text>();
            list.TotalCount.gameObject.SetActive(false);
            list.FenDing = new GameObject("fending");
            list.FenDing.SetActive(false);
            list.UpdateMingTang(win.WinMingTang, true, 12, "囤");
            EngineLoop.RunFrames(120);
            // red hu shows its name and base plus added count; an unknown pattern leaves its slot hidden
            Assert.Equal(("红胡", "3"), (list.MingTangList[0].MingTangTypeName.text, list.MingTangList[0].Count.text));
            Assert.True(list.MingTangList[0].gameObject.activeSelf);
            Assert.False(list.MingTangList[1].gameObject.activeSelf);
            Assert.Equal("12", list.TotalCount.text);
            Assert.True(list.TotalCount.gameObject.activeSelf && list.FenDing.activeSelf);
            Assert.DoesNotContain(exceptions, e => !e.StartsWith("HttpRequestException"));
        });
    }

    /// <summary>Signed in with the right to the game's server (a game server on this machine that also answers with
    /// reply's lines), clicks it in the lobby's game loader, subscribes the views in the room and runs inRoom with the
    /// exceptions logged so far; then back to the lobby.</summary>
    static void InTheGamesRoom(ServerGameType game, Func<string[], IEnumerable<string[]>> reply, ISubscriber[] views,
        Action<GameServer, GameServerCommData, List<string>> inRoom, bool seats = true)
    {
        RunTheStartOnce();
        // The calls start on the player's thread, as in Unity, so their continuations come back to it.
        System.Threading.SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
        var user = "rae-" + Guid.NewGuid().ToString("N").Substring(0, 6);
        using var gameServer = new GameServer(user) { Reply = reply, Seats = seats };
        var server = new GameServerCommData { type = game, name = game + "-low", host = "game.example", port = gameServer.Port, betCount = 5 };
        var signOut = SignInWithTheRightTo(server, user);
        // The log is on while the room opens (the game switched it off), so that no exception goes unseen.
        var exceptions = new List<string>();
        Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message + "\n" + stack); };
        Application.logMessageReceived += onLog;
        Debug.WriteToConsole = false;
        bool logWasOn = Debug.unityLogger.logEnabled;
        Debug.unityLogger.logEnabled = true;
        // The views see the lobby's models, and the room's as the lobby goes (its unload drops every handler that is not a
        // scene's own view).
        void Views(UnityEngine.SceneManagement.Scene _)
        {
            foreach (var view in views) { App.viewModelPubsub.UnSubscribe(view); App.viewModelPubsub.Subscribe(view); }
        }
        try
        {
            Views(default);
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded += Views;
            App.GameLoader.EnterSererGame(server);
            inRoom(gameServer, server, exceptions);
        }
        finally
        {
            UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= Views;
            signOut();
            Application.logMessageReceived -= onLog;
            Debug.unityLogger.logEnabled = logWasOn;
            Debug.WriteToConsole = true;
            foreach (var view in views) App.viewModelPubsub.UnSubscribe(view);
        }
    }

    [Fact]
    public void TheQueuePopupsCancelButtonSendsTheCancelToTheGameServer()
    {
        InTheGamesRoom(ServerGameType.DDZ, null, new ISubscriber[0], (gameServer, server, exceptions) =>
        {
            bool Sent(string line) { lock (gameServer.Seen) return gameServer.Seen.Contains(line); }
            ComponentsDTests.Until(() => UnityEngine.Object.FindObjectOfType<Components.Queue.QueueSprite>() != null);
            var popup = UnityEngine.Object.FindObjectOfType<Components.Queue.QueueSprite>();
            Assert.True(Sent("<ch_Queue>|1"));   // queueing, as the server answered
            Assert.False(Sent("<ch_Queue>|0"));

            popup.transform.Find("View/BtnCancel").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            ComponentsDTests.Until(() => Sent("<ch_Queue>|0"));
            Assert.True(Sent("<ch_Queue>|0"));
        }, seats: false);
    }

    /// <summary>Signed in as the user, with the right to the game's server (as the prop server tells it) and the sign-in
    /// service on this machine; what it returns goes back to the lobby, as the room's return does, and puts these back.</summary>
    static Action SignInWithTheRightTo(GameServerCommData server, string user)
    {
        var tokenServer = TokenServer(out var tokenAddress);
        var oldTokenServer = Nornerio.Bamboo.Authorization.TokenManager.ServerAddress;
        Nornerio.Bamboo.Authorization.TokenManager.ServerAddress = tokenAddress;
        var oldSign = Common.AppController.GameSign;
        App.database.OnUserLogin(GameBase.TLoginInfo.BuildWithPwd(user, "pw"));
        App.dataUpdater.UpdateUserPropInfo(new UserPropInfo
        {
            userName = user,
            items = new[] { new UserItem { Seed = new UserGameRightItemSeed { RawType = StoredItemType.GameRight, GameType = server.type, ServerName = server.name }, CreatedMs = long.MinValue } },
        });
        App.database.GameServers.Assoc(server.type, new List<GameServerCommData> { server });
        return () =>
        {
            Common.AppController.Instance.LoadServerScene();
            EngineLoop.RunFrames(10);
            App.database.GameServers.Dissoc(server.type);
            Common.AppController.SetGameSignForTest(oldSign);
            Nornerio.Bamboo.Authorization.TokenManager.ServerAddress = oldTokenServer;
            typeof(Components.DataCenter.GlobalDataCenter).GetProperty("LoginUser").SetValue(App.database, default(GameBase.TLoginInfo));
            tokenServer.Close();
        };
    }
}
