// Tests for the home scene: its game records (src/Components/GameRecord: a live game
// recorded from the hall's dispatcher, saved, listed and collected on disk, and played back into a
// replay's dispatcher) and the team service (Components.Team.TeamComm) on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Components.GameRecord;
using GameBase;
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Components.Team;
using Nornerio.Bamboo.Authorization;
using UniRx;
using Xunit;

public class HomeTests : IDisposable
{
    /// <summary>
    /// A fresh Guid per test instance gives each test its own record folder. Listings such as
    /// GetTempRecordList(user).Single() then see only the files this test wrote, and Dispose can
    /// delete the whole folder without touching anyone else's.
    /// </summary>
    private readonly string user = "home-test-" + Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>
    /// xUnit calls Dispose after each test. It deletes this user's GameRecord folder recursively,
    /// then puts the global time scale back to 1 and resets the engine loop, so the next test does
    /// not inherit a changed clock or leftover frames.
    /// </summary>
    public void Dispose()
    {
        var dir = Path.Combine(Application.persistentDataPath, "GameRecord", user);
        if (Directory.Exists(dir))
        {
            Directory.Delete(dir, true);
        }
        Time.timeScale = 1f;
        EngineLoop.Reset();
    }

    /// <summary>
    /// The game server's side of the connection: hands the client the frames queued in it.
    /// </summary>
    private sealed class QueuedNetIO : INetIOBase
    {
        public readonly Queue<byte[]> Frames = new Queue<byte[]>();
        public bool connect(string hostName, int port) { return true; }
        public bool sendData(byte[] data) { return true; }
        /// <summary>
        /// Hands out one queued frame per call and returns false once the queue is empty. That
        /// false is what ends the dispatch loop in RecordGame. Because connected is always true and
        /// canRead follows the queue, the client reads without any socket behind it.
        /// </summary>
        public bool readData(ref byte[] data)
        {
            if (Frames.Count == 0) return false;
            data = Frames.Dequeue();
            return true;
        }
        public void close() { }
        public void processState(TNetStateInfo netStateInfo) { }
        public bool connected { get { return true; } }
        public bool canRead { get { return Frames.Count > 0; } }
        public void setNetIODelegate(INetIODelegate ioDelegate) { }
    }

    /// <summary>
    /// Records a game whose messages the hall's dispatcher reads from the network, saves it and
    /// loads it back from the Temp folder.
    /// </summary>
    private GameRecord RecordGame(params string[][] msgs) => RecordGame("3DCSMJ", msgs);

    /// <summary>
    /// Order matters here. The recorder is created on the dispatcher and started before any frame
    /// is queued, so every message the dispatcher reads afterwards passes it. With AutoSave off the
    /// recording stays unsaved, and so dirty, until the explicit Save call.
    /// </summary>
    private GameRecord RecordGame(string gameSign, params string[][] msgs)
    {
        var net = new QueuedNetIO();
        var dispatcher = new DispatchMessage();
        dispatcher.setNetIO(new CardNetClient(net));
        var recorder = GameRecorder.Create(user, gameSign, RoomType.NORMAL, "S1", 100, dispatcher);
        recorder.AutoSave = false;
        recorder.Start();
        Assert.Same(recorder, GameRecorder.Current);
        foreach (var m in msgs)
        {
            // Each message is encoded with the dispatcher's own communication encoding, so the
            // read side decodes the very same strings that the recorder keeps.
            net.Frames.Enqueue(CardNetClient.encode(dispatcher.CommunicationEncoding, m.ToList()));
        }
        List<string> data;
        // Drains the queue one frame per pass until dispatchMessage returns false, which happens
        // once QueuedNetIO has nothing left. The decoded data itself is not needed.
        while (dispatcher.dispatchMessage(true, out data)) { }
        Assert.True(recorder.IsDirty);

        // Room, seat and result are set after the messages and before Save, so all three land in
        // the saved file. SavedGameIsListed... reads back room-7, seat 2 and -40 from it.
        recorder.SetRoomSeat("room-7", 2);
        recorder.SetGameResult(-40);
        string path = recorder.Save();
        Assert.False(recorder.IsDirty);
        Assert.Equal(path, recorder.LastSaveRec);
        // Disposing the recorder clears GameRecorder.Current, as the assert below checks.
        recorder.Dispose();
        Assert.Null(GameRecorder.Current);

        // The path returned by Save is read twice: first only the header, whose FilePath must
        // match, and then the full record through LoadTempRecord, which is what callers get back.
        var header = GameRecordHelper.LoadRecordHeaderFromFile(path);
        Assert.Equal(path, header.FilePath);
        return GameRecordHelper.LoadTempRecord(header);
    }

    [Fact]
    public void SavedGameIsListedCollectedUnderItsIdAndLoadedBack()
    {
        // Two messages are recorded under the default sign. The saved temp list for this user
        // holds exactly one entry, carrying the user name, the -40 result and the multiplier 100
        // passed to GameRecorder.Create.
        var rec = RecordGame(new[] { "<sr_Start>", "0" }, new[] { "<sr_Card>", "5", "6" });
        var temp = GameRecordHelper.GetTempRecordList(user).Single();
        Assert.Equal(user, temp.UserName);
        Assert.Equal(-40, temp.Score);
        Assert.Equal(100, temp.Multiply);

        // Collecting after the upload gave it an id moves the file into Store as <id>.srec.
        temp.ID = "abc";
        // The header goes in by ref because StoreRecord rewrites its FilePath to the new location.
        // Afterwards the temp list is empty and the file name is the id plus .srec.
        GameRecordHelper.StoreRecord(ref temp);
        Assert.Empty(GameRecordHelper.GetTempRecordList(user));
        Assert.Equal("abc.srec", Path.GetFileName(temp.FilePath));
        var stored = GameRecordHelper.GetStoredRecordList(user).Single();
        Assert.Equal("abc", stored.ID);

        // Loading from the stored header shows the move kept the body intact: room and seat come
        // back, the second message (index 1) keeps its three strings, and the message count equals
        // the one loaded before the move.
        var loaded = GameRecordHelper.LoadStoredRecord(stored);
        Assert.Equal("room-7", loaded.RoomName);
        Assert.Equal(2, loaded.SeatIndex);
        Assert.Equal(new[] { "<sr_Card>", "5", "6" }, loaded.Messages[1].Data);
        Assert.Equal(rec.Messages.Count, loaded.Messages.Count);

        // Deleting by the stored header removes the file, so the stored list is empty again.
        GameRecordHelper.DeleteRecord(stored);
        Assert.Empty(GameRecordHelper.GetStoredRecordList(user));
    }

    [Fact]
    public void DamagedOrForeignFileIsRefusedAndLeftOutOfLists()
    {
        // A single short message is enough; two damaged copies are then written over the same file
        // in turn.
        var rec = RecordGame(new[] { "<sr_Start>" });
        var header = rec.Header;
        var bytes = File.ReadAllBytes(header.FilePath);

        // Dropping the last three bytes leaves a body that ends early, and loading it throws
        // BadFormatException.
        File.WriteAllBytes(header.FilePath, bytes.Take(bytes.Length - 3).ToArray());
        Assert.Throws<BadFormatException>(() => GameRecordHelper.LoadTempRecord(header));

        bytes[4] = 99; // the format version
        File.WriteAllBytes(header.FilePath, bytes);
        // With the full length back but an unknown version byte, loading reports the format as
        // unsupported rather than bad. The temp listing leaves the file out instead of throwing.
        Assert.Throws<FormatNotSupportException>(() => GameRecordHelper.LoadTempRecord(header));
        Assert.Empty(GameRecordHelper.GetTempRecordList(user));
        // Reading only the header of such a file yields the default header rather than an
        // exception.
        Assert.Equal(default(GameRecordHeader), GameRecordHelper.LoadRecordHeaderFromFile(header.FilePath));
    }

    [Fact]
    public void PlayerPushesMessagesAtTheirRecordedTimesSkippingIgnoredHeads()
    {
        // The messages sit at 5 s, 5.5 s and 7 s in ticks. The record therefore spans 7 − 5 = 2 s
        // from first to last, which is the value TimeLengthSeconds reports.
        var second = TimeSpan.TicksPerSecond;
        // The record is built in memory, with no file behind it.
        var rec = new GameRecord { RoomName = "room-7", SeatIndex = 2 };
        rec.Header.UserName = user;
        rec.Messages.Add(new Message { TimeTicks = 5 * second, Data = new List<string> { "<sr_Start>" } });
        rec.Messages.Add(new Message { TimeTicks = 5 * second + second / 2, Data = new List<string> { "<sg_Pai_Pu>", "x" } });
        rec.Messages.Add(new Message { TimeTicks = 7 * second, Data = new List<string> { "<sr_End>" } });

        var player = new GameObject("player").AddComponent<GameRecordPlayer>();
        player.SetRecord(rec);
        // The middle message's head is put on the ignore list, so only the start and end heads
        // should reach the dispatcher.
        player.IgnoreHeaders.Add("<sg_Pai_Pu>");
        // The replay hall takes room name and seat from the record, as the next two asserts show.
        var hall = new GameRecordHallComm(new TGameServerBase { m_ServerName = "S1" }, rec);
        Assert.Equal("room-7", hall.refDataBase.m_JoinedRoom.roomName);
        Assert.Equal(2, hall.refDataBase.m_JoinedRoom.seatIdx);

        player.SetDispatcher(hall.dispatcher);
        player.Play();
        Assert.Same(player, GameRecordPlayer.Instance);
        Assert.Equal(2f, player.TimeLengthSeconds, 3);

        // After 1 s of 0.1 s frames, only the first message (offset 0) has been pushed, and the
        // ignored one at 0.5 s is skipped. Progress is 1 s of 2 s, about 0.5, checked within ±0.1.
        EngineLoop.RunSeconds(1f, 0.1f);
        var heads = hall.dispatcher.getCachedMessage().Select(m => m.data[0]).ToList();
        Assert.Equal(new[] { "<sr_Start>" }, heads);
        Assert.InRange(player.Progress, 0.4f, 0.6f);

        // 1.5 s more brings the clock to 2.5 s, past the end at 2 s. The end message is pushed,
        // the player stops running, and progress is exactly 1.
        EngineLoop.RunSeconds(1.5f, 0.1f);
        heads = hall.dispatcher.getCachedMessage().Select(m => m.data[0]).ToList();
        Assert.Equal(new[] { "<sr_Start>", "<sr_End>" }, heads);
        Assert.False(player.Running);
        Assert.Equal(1f, player.Progress);
    }

    /// <summary>The lobby's record views on the view PubSub: keep what they are given.</summary>
    sealed class RecordViews : Nornerio.Bamboo.PubSub.ISubscriber
    {
        /// <summary>
        /// Every topic handed in is kept in arrival order; the lobby test picks the widget and
        /// manage-view models out by type.
        /// </summary>
        public readonly List<object> Got = new List<object>();
        /// <summary>
        /// The handler finishes at once, so nothing is left pending after a publish.
        /// </summary>
        public System.Threading.Tasks.Task HandleTopic(object topic) { Got.Add(topic); return System.Threading.Tasks.Task.CompletedTask; }
        /// <summary>
        /// Names the two model types this subscriber asks for.
        /// </summary>
        public IEnumerable<Type> GetSupportTopics()
        {
            yield return typeof(Home.GameRecordWidget.Model);
            yield return typeof(Home.GameRecordManageView.Model);
        }
    }

    [Fact]
    public void ARecordPickedInTheLobbysListReplaysInItsRoom()
    {
        // Console output is off for the lobby start; finally turns it back on together with
        // Unity's logger.
        Debug.WriteToConsole = false;
        StartTests.TheLobby();
        Components.App.database.OnUserLogin(TLoginInfo.BuildWithPwd(user, "pw"));
        var views = new RecordViews();
        // The static instance field of SceneLoader is fetched by reflection so that finally can
        // null it, letting the next test build a fresh loader.
        var sceneLoader = typeof(SceneLoader).GetField("m_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        try
        {
            // The PDK sign decides which room scene the replay opens; RoomPDK is checked below.
            RecordGame(GameSigns.PDK, new[] { "<sr_Start>", "0" }, new[] { "<sr_Card>", "5", "6" });

            // The home's record button, its list of this user's games and an item's replay button, as the lobby
            // (the global scene's record controller) wires them; the player view comes from Resources.
            Components.App.viewModelPubsub.Subscribe(views);
            var global = StartTests.TheGlobalScene();
            global.GameRecordCtrler.InitGameRecord();
            // Invoking the widget's callback stands in for pressing the home's record button. That
            // press is what publishes the single manage-view model picked out next.
            views.Got.OfType<Home.GameRecordWidget.Model>().Single().callback();
            var list = views.Got.OfType<Home.GameRecordManageView.Model>().Single();
            List<GameRecordHeader> records = null;
            // getDataCallback answers through the delegate. The lambda keeps the list of
            // not-collected headers, which holds just the game recorded above.
            list.getDataCallback(Home.GameRecordManageView.GameRecordType.NotCollected, (type, r) => records = r);
            list.replayCallback(Home.GameRecordManageView.GameRecordType.NotCollected, records.Single());
            // 300 frames give the scene change and the whole record time to run, until the
            // player's progress reaches 1.
            EngineLoop.RunFrames(300);

            // The room scene was entered as a replay and the record played into it to its end.
            Assert.True(AppController.Instance.IsReplay);
            Assert.Contains("RoomPDK", Player.Scenes.Built);
            var player = GameRecordPlayer.Instance;
            Assert.Equal(GameSigns.PDK, player.Record.Header.GameSign);
            Assert.Equal(1f, player.Progress);

            // The player's exit button goes back to the lobby.
            UnityEngine.Object.FindObjectOfType<GameRecordPlayerView>().transform.Find("Content/ControlView/Exit")
                .GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            // 30 frames let the loader go back to Home, which is then the last scene built.
            EngineLoop.RunFrames(30);
            Assert.False(AppController.Instance.IsReplay);
            Assert.Equal("Home", Player.Scenes.Built.Last());
        }
        finally
        {
            // Every global touched is put back here: the view subscription, both scene
            // controllers, the loader instance, the signed-in user (reset to default through the
            // LoginUser setter by reflection) and the two log switches.
            Components.App.viewModelPubsub.UnSubscribe(views);
            Components.App.controllerHub.DestroySceneController(SceneType.RoomScene);
            Components.App.controllerHub.DestroySceneController(SceneType.GlobalDefault);
            sceneLoader.SetValue(null, null);
            typeof(Components.DataCenter.GlobalDataCenter).GetProperty("LoginUser").SetValue(Components.App.database, default(TLoginInfo));
            Debug.unityLogger.logEnabled = true;
            Debug.WriteToConsole = true;
        }
    }

    [Fact]
    public void TeamServiceOnThisMachineGivesTheOwnTeamAndRefusesACreateWithItsMessage()
    {
        EngineLoop.Reset();
        // Binding to port 0 makes the system pick a free port. It is read and released at once so
        // the HttpListener can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        var seen = new List<string>();
        string answer = null;
        // The server loop runs on a pool thread. GetContextAsync throws once the listener stops,
        // and the catch ends the loop.
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await server.GetContextAsync(); } catch { return; }
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                // /token always gets a fixed access token. Every other path gets whatever answer
                // holds at that moment, which is why the test swaps answer between the two calls.
                string reply = ctx.Request.Url.AbsolutePath == "/token" ? "{\"access_token\":\"t1\"}" : answer;
                // Each request is logged as "path Authorization body" under a lock, since the
                // server thread writes the list while the test thread reads it.
                lock (seen) seen.Add(ctx.Request.Url.AbsolutePath + " " + ctx.Request.Headers["Authorization"] + " " + body);
                var bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        });
        // The token server address and the HTTP delegate are process-wide, so both are saved here
        // and restored in finally.
        string oldAuth = TokenManager.ServerAddress;
        var oldProxy = Nornerio.Bamboo.Network.HttpProxy.CommDelegate;
        try
        {
            // As the start sets it (MainScene).
            Nornerio.Bamboo.Network.HttpProxy.CommDelegate = Components.Network.BestHttpProxy.RequestDelegate;
            TokenManager.ServerAddress = $"http://127.0.0.1:{port}";
            TeamComm.TeamServer = $"http://127.0.0.1:{port}";
            // Signing in gives the token request a user to ask for.
            Components.App.database.OnUserLogin(TLoginInfo.BuildWithPwd(user, "pw"));

            // The team reply is keyed by team/team-info, with this test's user as leader.
            answer = "{\"team/team-info\":{\"team-name\":\"Reds\",\"team-leader\":\"" + user + "\",\"member-count\":3}}";
            var (team, error) = ComponentsBTests.Await(TeamComm.GetTeamInfo());
            Assert.Null(error);
            Assert.Equal("Reds", team.TeamInfo.TeamName);
            Assert.Equal(3, team.TeamInfo.MemberCount);
            // GetTeamInfo also keeps the team name in SelfTeamName.
            Assert.Equal("Reds", TeamComm.SelfTeamName);
            // The team call went to /api/ carrying the token t1, obtained from /token, as a Bearer
            // header.
            Assert.Contains(seen, s => s.StartsWith("/api/ Bearer t1 "));

            // A refusal comes back as a normal reply, not a failure: the error slot stays null,
            // Succ is false and the text is taken from error-msg.
            answer = "{\"succ?\":false,\"error-msg\":\"name taken\"}";
            var (resp, err2) = ComponentsBTests.Await(TeamComm.CreateTeam("Reds", "hi"));
            Assert.Null(err2);
            Assert.False(resp.Succ);
            Assert.Equal("name taken", resp.ErrMsg);
        }
        finally
        {
            TokenManager.ServerAddress = oldAuth;
            Nornerio.Bamboo.Network.HttpProxy.CommDelegate = oldProxy;
            // TeamServer goes back to a fixed loopback address, not to a saved value.
            TeamComm.TeamServer = "http://127.0.0.1";
            server.Stop();
        }
    }
}
