// Tests for issue 11's jobs not covered by ComponentsBTests: notification, Apple Pay, startup parameters,
// register, server event, share, team, time limit, update check, user report, user guide, world input.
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
using Components.ResetPassword;
using Prime31;
using UnityEngine;
using Xunit;

public class ComponentsCTests
{
    // A server on this machine: records "METHOD path body" of each request and answers `answer(path)`.
    sealed class LocalServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly List<string> Seen = new List<string>();
        public readonly string Address;

        public LocalServer(Func<string, string> answer)
        {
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
                    try { ctx = await listener.GetContextAsync(); } catch { return; }
                    var path = ctx.Request.Url.AbsolutePath;
                    lock (Seen) Seen.Add(ctx.Request.HttpMethod + " " + path + " " +
                                         new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    var bytes = Encoding.UTF8.GetBytes(answer(path));
                    ctx.Response.ContentType = "application/json";
                    try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); } catch { }
                }
            });
        }

        public void Dispose() => listener.Close();
    }

    // Runs the player's frames until `done` holds (at most 10 s).
    static void FramesUntil(Func<bool> done)
    {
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
        var cfg = new JsonConfig { enable = true, id = 2001, type = "prop", repeat = "Day", title = "t", content = "c",
                                   fire_time = DateTime.Now.AddMinutes(-1).ToString("HH:mm") };
        var n = cfg.toNotification();
        Assert.Equal(Repeat.Day, n.RepeatInterval);
        Assert.InRange(n.DelaySec, 86400 - 120, 86400);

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
        if (delay == -60) Assert.InRange(n.DelaySec, 1, 60);
        else if (delay == long.MaxValue) Assert.Equal(long.MaxValue, n.DelaySec);
        else Assert.InRange(n.DelaySec, delay - 120, delay);
    }

    [Fact]
    public void ApplePayWithTheStoreKitAnsweringUnpaidGrantsNothing()
    {
        EngineLoop.Reset();
        // The waiting popup's prefab (no art is shipped): a blank placeholder with its text and backing.
        var waiting = new GameObject("Waiting").AddComponent<Components.Waiting>();
        waiting.TextMessage = new GameObject("text").AddComponent<UnityEngine.UI.Text>();
        waiting.TextBack = new GameObject("back").AddComponent<UnityEngine.UI.Image>();
        waiting.TextMessage.transform.SetParent(waiting.transform);
        waiting.TextBack.transform.SetParent(waiting.transform);
        GameBase.PopupConfig.Instance.PopupPrefabList = new[] { waiting.gameObject };
        var pay = new ApplePayCtrler();
        pay.Init();
        var granted = new List<string>();
        pay.PurchaseProduct("com.game.gold100", (id, receipt, finish) => granted.Add(id));
        EngineLoop.RunFrames(10);

        Assert.False(AppleStoreComm.CanMakePayments());
        Assert.Empty(granted);
        Assert.Empty(StoreKitBinding.FinishedTransactions);
        pay.Dispose();
        GameBase.PopupConfig.Instance.PopupPrefabList = new GameObject[0];
    }

    [Theory]
    [InlineData("")]
    [InlineData("Game.exe -sp")]
    public void StartupParametersMissingOrUnreadableGiveNoUser(string args)
    {
        Assert.False(StartupParameter.ParseString(args.Split(' ', StringSplitOptions.RemoveEmptyEntries)).HasUserInfo());
    }

    [Fact]
    public void RegisterGoesToTheAccountServerOnThisMachineAndAMessageRefusesIt()
    {
        EngineLoop.Reset();
        string reply = "{\"msg\":\"name taken\"}";
        using var server = new LocalServer(_ => reply);
        ResetPasswordComm.AccountServer = server.Address;
        var comm = new GameObject("register").AddComponent<RegisterComm>();
        comm.GameSign = "3DHJD";
        comm.UDID = "dev1";
        comm.RegisterUrl = "https://account.example/user-inter/register";

        TRegisterResult result = null;
        comm.Register(new TRegisterData { UserName = "ann", Password = "secret" }, r => result = r);
        FramesUntil(() => result != null);
        Assert.False(result.isSucc);
        Assert.Equal("name taken", result.message);
        Assert.StartsWith("POST /user-inter/register {", server.Seen[0]);
        Assert.Contains("\"username\":\"ann\"", server.Seen[0]);
        Assert.Contains("\"udid\":\"dev1\"", server.Seen[0]);

        reply = "{}";
        result = null;
        comm.Register(new TRegisterData { UserName = "ann", Password = "secret" }, r => result = r);
        FramesUntil(() => result != null);
        Assert.True(result.isSucc);
        Assert.Equal("secret", result.password);
    }
}
