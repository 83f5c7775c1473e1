// Tests for the components' jobs not covered by ComponentsBTests: notification, Apple Pay, startup parameters,
// register, server event, share, time limit, user guide (world input: StartTests, in the lobby); the update's install
// prompt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Components.Notification;
using Components.Pay.AppleStore;
using Components.ProcessComm;
using Components.Register;
using Components.TimeLimit.Script;
using Components.UserGuide;
using Components.ResetPassword;
using Prime31;
using UnityEngine;
using Xunit;

public class ComponentsCTests
{
    // A server on this machine: records "METHOD path body" of each request and answers `answer(path)`.
    sealed class LocalServer : IDisposable
    {
        /// <summary>
        /// Seen is written on the listener's task and read by the tests, so writes take a lock on
        /// it.
        /// </summary>
        readonly HttpListener listener = new HttpListener();
        public readonly List<string> Seen = new List<string>();
        public readonly string Address;

        public LocalServer(Func<string, string> answer)
        {
            // Binds port 0 to get a free port from the system, then releases it for the
            // HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            Address = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    // Closing the listener makes the pending wait throw, which ends the loop.
                    try { ctx = await listener.GetContextAsync(); } catch { return; }
                    var path = ctx.Request.Url.AbsolutePath;
                    // A record holds method, path and body, e.g. "POST /user-inter/register
                    // {...}".
                    lock (Seen) Seen.Add(ctx.Request.HttpMethod + " " + path + " " +
                                         new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    var bytes = Encoding.UTF8.GetBytes(answer(path));
                    // Paths under /sse are answered as an event stream; all others as JSON.
                    ctx.Response.ContentType = path.StartsWith("/sse") ? "text/event-stream" : "application/json";
                    ctx.Response.ContentLength64 = bytes.Length;   // a HEAD learns the size
                    // A HEAD gets headers only; a write to a client that has gone is swallowed so
                    // the loop keeps serving.
                    try { if (ctx.Request.HttpMethod != "HEAD") ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); } catch { }
                }
            });
        }

        /// <summary>
        /// Closing the listener ends the serving loop.
        /// </summary>
        public void Dispose() => listener.Close();
    }

    // Runs the player's frames until `done` holds (at most 10 s).
    static void FramesUntil(Func<bool> done)
    {
        // The deadline is checked between frames; the last check makes a timeout fail with "no
        // answer".
        var until = DateTime.UtcNow.AddSeconds(10);
        while (!done() && DateTime.UtcNow < until)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), "no answer");
    }

    [Fact]
    public void ANotificationFromItsConfigIsScheduledAndListedUnderItsId()
    {
        EngineLoop.Reset();
        // A fire time one minute past with a daily repeat falls tomorrow: at 12:00:30 with "11:59"
        // the delay is 86370 s. Since HH:mm drops the seconds, the range allows up to 120 s less
        // than a full day.
        var cfg = new JsonConfig { enable = true, id = 2001, type = "prop", repeat = "Day", title = "t", content = "c",
                                   fire_time = DateTime.Now.AddMinutes(-1).ToString("HH:mm") };
        var n = cfg.toNotification();
        Assert.Equal(Repeat.Day, n.RepeatInterval);
        Assert.InRange(n.DelaySec, 86400 - 120, 86400);

        // Add and Remove go by id: the first Remove of 2001 succeeds, the second finds nothing.
        Assert.True(NotificationService.Instance.Add(n));
        Assert.True(NotificationService.Instance.Remove(2001));
        Assert.False(NotificationService.Instance.Remove(2001));
    }

    [Theory]
    [InlineData(null, -1, Repeat.None, long.MaxValue)]   // unknown repeat fires once; a passed time never
    [InlineData("Minute", -1, Repeat.Minute, -60)]       // the next full minute
    [InlineData("None", 5, Repeat.None, 5 * 60)]         // a time still to come today
    public void ANotificationsDelayFollowsItsRepeat(string repeat, int minutes, Repeat expected, long delay)
    {
        var n = new JsonConfig { repeat = repeat, fire_time = DateTime.Now.AddMinutes(minutes).ToString("HH:mm") }
            .toNotification();
        Assert.Equal(expected, n.RepeatInterval);
        // -60 in the data marks the minute case rather than a delay: the next full minute is 1 to
        // 60 s away. long.MaxValue marks a one-off whose time has passed.
        if (delay == -60) Assert.InRange(n.DelaySec, 1, 60);
        else if (delay == long.MaxValue) Assert.Equal(long.MaxValue, n.DelaySec);
        else Assert.InRange(n.DelaySec, delay - 120, delay);
    }

    [Fact]
    public void ApplePayWithTheStoreKitAnsweringUnpaidGrantsNothing()
    {
        // Reset leaves the shipped waiting popup in place for the purchase.
        EngineLoop.Reset();   // the waiting popup is the shipped one (GlobalPopup)
        var pay = new ApplePayCtrler();
        pay.Init();
        var granted = new List<string>();
        pay.PurchaseProduct("com.game.gold100", (id, receipt, finish) => granted.Add(id));
        EngineLoop.RunFrames(10);

        // The StoreKit here refuses payments, so the callback is never called and no transaction
        // is finished.
        Assert.False(AppleStoreComm.CanMakePayments());
        Assert.Empty(granted);
        Assert.Empty(StoreKitBinding.FinishedTransactions);
        pay.Dispose();
    }

    [Theory]
    [InlineData("")]
    [InlineData("Game.exe -sp")]
    public void StartupParametersMissingOrUnreadableGiveNoUser(string args)
    {
        // Splitting "" with RemoveEmptyEntries gives an empty array; "Game.exe -sp" gives the flag
        // with no value after it.
        Assert.False(StartupParameter.ParseString(args.Split(' ', StringSplitOptions.RemoveEmptyEntries)).HasUserInfo());
    }

    [Fact]
    public void RegisterGoesToTheAccountServerOnThisMachineAndAMessageRefusesIt()
    {
        EngineLoop.Reset();
        // The lambda reads reply at each request, so setting it later changes the server's next
        // answers.
        string reply = "{\"msg\":\"name taken\"}";
        using var server = new LocalServer(_ => reply);
        ResetPasswordComm.AccountServer = server.Address;
        var comm = new GameObject("register").AddComponent<RegisterComm>();
        comm.GameSign = "3DHJD";
        comm.UDID = "dev1";
        // The host of the register address differs from the server's, yet the request reaches the
        // account server with this path, as Seen[0] shows.
        comm.RegisterUrl = "https://account.example/user-inter/register";

        TRegisterResult result = null;
        comm.Register(new TRegisterData { UserName = "ann", Password = "secret" }, r => result = r);
        FramesUntil(() => result != null);
        Assert.False(result.isSucc);
        Assert.Equal("name taken", result.message);
        // Seen[0] is the first request the server got: the register POST with its JSON body.
        Assert.StartsWith("POST /user-inter/register {", server.Seen[0]);
        Assert.Contains("\"username\":\"ann\"", server.Seen[0]);
        Assert.Contains("\"udid\":\"dev1\"", server.Seen[0]);

        // A second verify-code fetch is refused while one runs; a failed fetch frees it again.
        TCodeData code = null;
        // The second fetch is refused while the first is still running.
        Assert.True(comm.RefreshVerifyCode(c => code = c));
        Assert.False(comm.RefreshVerifyCode(c => { }));
        FramesUntil(() => code != null);
        Assert.True(comm.RefreshVerifyCode(c => { }));

        // An answer with no msg counts as success, and the result gives back the password that was
        // sent.
        reply = "{}";
        result = null;
        comm.Register(new TRegisterData { UserName = "ann", Password = "secret" }, r => result = r);
        FramesUntil(() => result != null);
        Assert.True(result.isSucc);
        Assert.Equal("secret", result.password);
    }

    // Fills a view's serialized field as the scene would.
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic |
                                         System.Reflection.BindingFlags.Public).SetValue(target, value);

    /// <summary>
    /// A FlagView with a Text, as the time-limit and guide views need.
    /// </summary>
    static Components.UI.FlagView Flag(string name)
    {
        var flag = new GameObject(name).AddComponent<Components.UI.FlagView>();
        flag.txtInfo = flag.gameObject.AddComponent<UnityEngine.UI.Text>();
        return flag;
    }

    [Fact]
    public void TimeLimitShowsTheEntriesStillRunningWithTheirTimeLeftAndColourBand()
    {
        EngineLoop.Reset();
        var go = new GameObject("timelimit");
        // The object starts inactive, so the test can see UpdateView switch it on.
        go.SetActive(false);
        var view = go.AddComponent<TimeLimitView>();
        var title = Flag("title");
        var time = Flag("time");
        var bg = go.AddComponent<UnityEngine.UI.Image>();
        Set(view, "title", title);
        Set(view, "time", time);
        Set(view, "bg", bg);
        Set(view, "animator", go.AddComponent<Animator>());
        // Entries turn every 5 s, and four colours form the bands for the time left.
        Set(view, "turnToNextTime", 5f);
        Set(view, "colors", new[] { Color.green, Color.yellow, Color.red, Color.white });
        long now = Components.App.database.NowMsInPropSvr;

        // The entry already past its deadline is dropped; the other has 30 min and 0.5 s left,
        // shown as 00:30:00 or, after a few seconds, 00:29:5x.
        view.UpdateView(new[]
        {
            new TimeLimitView.Model { Title = "gone", DeadlineTimeStamp = now - 1000 },
            new TimeLimitView.Model { Title = "task", DeadlineTimeStamp = now + 30 * 60 * 1000 + 500 },
        });
        EngineLoop.RunFrames(3);

        Assert.True(go.activeSelf);
        Assert.Equal("task", title.txtInfo.text);
        Assert.Matches("^00:30:00|00:29:5[0-9]$", time.txtInfo.text);
        // With about 30 minutes left the background takes the third colour.
        Assert.Equal(Color.red, bg.color);

        // With no entries the view hides itself.
        view.UpdateView(null);
        Assert.False(go.activeSelf);
    }

    [Fact]
    public void UserGuideShowsItsStepsOneAtATimeAndKeepsTheUsersPage()
    {
        EngineLoop.Reset();
        Components.App.database.OnUserLogin(GameBase.TLoginInfo.BuildWithPwd("guide-user", "pw"));
        // The record is saved for the logged-in user and read back with the same version and page.
        new GuideRecord { version = "1.2.3", page = 1 }.Save();
        var rec = GuideRecord.Load();
        Assert.Equal(("1.2.3", 1), (rec.version, rec.page));

        var go = new GameObject("guide");
        var view = go.AddComponent<GuideListView>();
        var pages = new[] { new GameObject("p0"), new GameObject("p1"), new GameObject("p2") };
        Set(view, "guidePage", pages);
        var next = Flag("next");
        next.btn = next.gameObject.AddComponent<UnityEngine.UI.Button>();
        Set(view, "closeBtn", Flag("close"));
        Set(view, "nextBtn", next);
        int nexts = 0;

        view.UpdateView(new GuildListModel { show = true, page = rec.page, onNext = () => nexts++ }).Wait();
        Assert.True(go.activeSelf);
        // Page 1 shows only the second of the three page objects.
        Assert.Equal(new[] { false, true, false }, Array.ConvertAll(pages, p => p.activeSelf));
        next.btn.onClick.Invoke();
        Assert.Equal(1, nexts);

        view.UpdateView(new GuildListModel { show = true, page = 3 }).Wait();
        // With three pages, numbered 0 to 2, page 3 ends the guide.
        Assert.False(go.activeSelf);   // past the last page the guide ends
    }

    [Fact]
    public void AShareThroughShareSdkAnswersEachJobOnceAndTheUserBackingOutIsNoSuccess()
    {
        EngineLoop.Reset();
        var results = new List<string>();
        var content = Components.Share.ShareJob.BuildImage("/tmp/shot.png");
        // Two jobs with the same content each answer once, in order, and both answer false.
        new Components.Share.ShareJob(cn.sharesdk.unity3d.PlatformType.WeChat, content, ok => results.Add("a" + ok));
        new Components.Share.ShareJob(cn.sharesdk.unity3d.PlatformType.WeChat, content, ok => results.Add("b" + ok));
        EngineLoop.RunFrames(5);

        Assert.Equal(new[] { "aFalse", "bFalse" }, results);
    }

    class Banner : Nornerio.Bamboo.PubSub.ISubscriber<Components.ServerEvent.BroadcastView.Model>
    {
        public readonly List<string> Shown = new List<string>();
        /// <summary>
        /// Shown is locked here and in the wait below, as the topic may be handled off the test
        /// thread.
        /// </summary>
        public Task HandleTopic(Components.ServerEvent.BroadcastView.Model topic) { lock (Shown) Shown.Add(topic.message); return Task.CompletedTask; }
        public Task HandleTopic(object topic) => HandleTopic((Components.ServerEvent.BroadcastView.Model) topic);
        public IEnumerable<Type> GetSupportTopics() { yield return typeof(Components.ServerEvent.BroadcastView.Model); }
    }

    [Fact]
    public void AServerEventFromTheEventSourceOnThisMachineReachesTheBroadcastViewModel()
    {
        EngineLoop.Reset();
        // Reads the JSON parser's table of custom parsers to learn whether the server-event parser
        // is already in it.
        var parsers = (System.Collections.IDictionary) typeof(Nornerio.Bamboo.Parsers.JsonParser.Parser)
            .GetField("customParsers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .GetValue(Components.Parsers.Json.JsonSmartParser.Parser);
        var registered = parsers.Contains(typeof(Nornerio.Bamboo.ServerEvent.IServerEvent));
        // Registers the parser only when missing and remembers that, so the finally block removes
        // only what this test added.
        if (!registered)   // as App.Init registers it
            Components.Parsers.Json.JsonSmartParser.RegisterCustomParser<Nornerio.Bamboo.ServerEvent.IServerEvent>(
                Nornerio.Bamboo.ServerEvent.ServerEventParser.ParseJson);
        // /token answers token tk1; every other path answers one event-stream block, a data line
        // then a blank line, holding a broadcast event.
        using var server = new LocalServer(path => path.EndsWith("/token") ? "{\"access_token\":\"tk1\"}" :
            "data: {\"event/type\":\"broadcast\",\"event/message\":\"restart at noon\",\"event/show\":{\"show/times\":1}}\n\n");
        Nornerio.Bamboo.Network.HttpProxy.CommDelegate = Components.Network.BestHttpProxy.RequestDelegate;
        Nornerio.Bamboo.Authorization.TokenManager.ServerAddress = server.Address;
        Components.ServerEvent.ServerEventCommNew.EventServer = server.Address + "/sse";
        Components.App.database.OnUserLogin(GameBase.TLoginInfo.BuildWithPwd("event-user", "pw"));
        var pub = new Nornerio.Bamboo.PubSub.PubSub();
        var banner = new Banner();
        pub.Subscribe(banner);
        // The controller passes server events to a SeqQueue on the test's PubSub, which is how the
        // broadcast model reaches Banner.
        var controller = new Components.ServerEvent.ServerEventController(null, null, new Components.GlobalScene.SeqQueue(pub));
        try
        {
            // Switching the login user starts the event connection, which must POST to the /sse
            // path with the user's name.
            Components.ServerEvent.ServerEventCommNew.LoginUserChange();
            FramesUntil(() => { lock (banner.Shown) return banner.Shown.Count > 0; });

            Assert.Equal("restart at noon", banner.Shown[0]);
            Assert.Contains(server.Seen, s => s.StartsWith("POST /sse/event-user"));
        }
        finally
        {
            controller.Dispose();
            if (!registered) parsers.Remove(typeof(Nornerio.Bamboo.ServerEvent.IServerEvent));
        }
    }

    class ViewModels : Nornerio.Bamboo.PubSub.ISubscriber
    {
        public readonly List<object> Got = new List<object>();
        public Task HandleTopic(object topic) { Got.Add(topic); return Task.CompletedTask; }
        public IEnumerable<Type> GetSupportTopics()
        {
            yield return typeof(Components.UserReport.View.ToolbarCreateReportView.Model);
            yield return typeof(Components.UserReport.View.UserReportView.Model);
        }
    }

    [Fact]
    public void AUserReportMadeDuringAGameIsHeldAndSentWithItsScreenshotOnceBackToIdle()
    {
        EngineLoop.Reset();
        Components.UniReport.UniReport.Instance.Init();
        // At 64 by 36 the report's screenshot is taken at half size, 32 wide.
        Screen.SetResolution(64, 36, false);
        var pub = new Nornerio.Bamboo.PubSub.PubSub();
        var views = new ViewModels();
        pub.Subscribe(views);
        var parent = new Components.QueuedModelingViewController(pub);
        // The parent is marked loaded before the report controller is set up on it.
        parent.ViewLoadFinish();
        new Components.UserReport.UserReportCtrler { parent = parent }.Init();
        // The current client's sent reports, or an empty list when no client exists yet.
        IReadOnlyList<Unity.Cloud.UserReporting.UserReport> Sent() =>
            Unity.Cloud.UserReporting.Plugin.UnityUserReporting.CurrentClient?.SentReports ?? new Unity.Cloud.UserReporting.UserReport[0];
        try
        {
            // While a game is played the report is made but not sent.
            Components.App.database.CurrentGameStatus = Components.DataCenter.GameStatus.PlayingGame;
            EngineLoop.RunFrames(2);
            var toolbar = (Components.UserReport.View.ToolbarCreateReportView.Model) views.Got.FindLast(
                m => m is Components.UserReport.View.ToolbarCreateReportView.Model);
            toolbar.OnClick();
            EngineLoop.RunFrames(3);
            var report = (Components.UserReport.View.UserReportView.Model) views.Got.FindLast(
                m => m is Components.UserReport.View.UserReportView.Model);
            Assert.True(report.IsShow);
            Assert.Equal(32, report.ScreenShot.texture.width);   // the screen at half size
            // The first argument holds the contact, the second the text the assertions look for.
            report.OnSend("555-0100", "cards froze");
            EngineLoop.RunFrames(3);
            Assert.DoesNotContain(Sent(), r => r.Fields.Exists(f => f.Value.Contains("cards froze")));   // held while playing

            // Back at idle, the held report is sent with its one screenshot.
            Components.App.database.CurrentGameStatus = Components.DataCenter.GameStatus.Idle;
            EngineLoop.RunFrames(3);
            Assert.Contains(Sent(), r => r.Fields.Exists(f => f.Value.Contains("cards froze")) && r.Screenshots.Count == 1);
        }
        finally
        {
            // Status and resolution are restored even when an assertion fails, so later tests
            // start at idle on the usual screen.
            Components.App.database.CurrentGameStatus = Components.DataCenter.GameStatus.Idle;
            Screen.SetResolution(1920, 1080, false);
        }
    }

    [Theory]
    [InlineData("1.0.1", true)]    // newer: the package is asked for
    [InlineData("1.0.0.9", false)] // the fourth part is not compared
    [InlineData("0.9.9", false)]   // older
    public void TheUpdateCheckFetchesThePackageOnlyForANewerVersion(string served, bool fetched)
    {
        EngineLoop.Reset();
        // The lambda reads pkg at each request, so the address set after the server starts is the
        // one served.
        string pkg = null;   // the package address is the config's answer, here on this machine
        using var server = new LocalServer(path => path.EndsWith("UpdateConfigs.txt")
            ? "{\"version\":\"" + served + "\",\"url\":\"" + pkg + "\"}" : "");
        pkg = server.Address + "/pkg/game.zip";
        typeof(Components.Update.UpdateController).Assembly.GetType("Components.Update.UpdateConfig")
            .GetField("UpdateServer").SetValue(null, server.Address);
        Application.version = "1.0.0";

        new Components.Update.UpdateController().Check();
        // A fetch is awaited up to 5 s; when none is expected, 1 s of frames shows that none
        // comes.
        var until = DateTime.UtcNow.AddSeconds(fetched ? 5 : 1);
        while (DateTime.UtcNow < until && !server.Seen.Exists(s => s.Contains("/pkg/")))
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(1);
        }

        // The first request is always the config, at this fixed path on the update server.
        Assert.StartsWith("GET /androidApk/pc_nornerioUpdateConfigs.txt", server.Seen[0]);
        Assert.Equal(fetched, server.Seen.Exists(s => s.StartsWith("HEAD /pkg/game.zip")));
    }

    [Fact]
    public void APackageFetchedInTheLobbyIsOfferedForInstallingAtTheNextCheck()
    {
        StartTests.RunTheStartOnce();
        EngineLoop.Reset();
        string pkg = null;
        using var server = new LocalServer(path => path.EndsWith("UpdateConfigs.txt")
            ? "{\"version\":\"1.0.2\",\"url\":\"" + pkg + "\"}" : "PACKAGE");
        pkg = server.Address + "/pkg/game.zip";
        typeof(Components.Update.UpdateController).Assembly.GetType("Components.Update.UpdateConfig")
            .GetField("UpdateServer").SetValue(null, server.Address);
        Application.version = "1.0.0";
        Player.Scenes.Install();
        SceneLoader.Instance.Load(SceneType.Home);   // the lobby, where the update shows its prompts
        try
        {
            var update = new Components.Update.UpdateController();
            update.Check();
            // The first check downloads the package file for 1.0.2; the second finds it there and
            // opens the install prompt.
            FramesUntil(() => File.Exists(Components.Update.UpdateFolderHelper.GetPkgFilePath("1.0.2")));
            update.Check();
            FramesUntil(() => UnityEngine.Object.FindObjectOfType<Components.ConfirmationBox>() != null);
            // The prompt names the prepared version 1.0.2 and asks whether to install it now.
            Assert.StartsWith("已为您准备好新版本（1.0.2），是否立即安装？",
                UnityEngine.Object.FindObjectOfType<Components.ConfirmationBox>().TextMessage.text);
        }
        finally
        {
            // Removes the downloaded package so later tests do not find it and prompt at once.
            Components.Update.UpdateFolderHelper.Clear();
        }
    }
}
