// Tests for src/Components folders Model..WorldInput and the
// match-three view (src/Components/Game/MatchThree/View).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Components.QRCode;
using Components.ResetPassword;
using Components.SensitiveWords;
using Components.ServerEvent;
using Nornerio.Bamboo.Network;
using UniRx;
using GameAnalyticsSDK;
using Nornerio.Bamboo.UniReport;
using UnityEngine;
using Xunit;
using UnityEngine.Events;
using ZXing;
using HttpMethod = Nornerio.Bamboo.Network.HttpMethod;

public class ComponentsBTests
{
    // Reads the texture top row first (Unity's row 0 is the bottom) and decodes it with ZXing.
    static string DecodeTexture(Texture2D tex)
    {
        var pixels = tex.GetPixels32();
        var rgb = new byte[tex.width * tex.height * 3];
        for (int row = 0; row < tex.height; row++)
        {
            for (int x = 0; x < tex.width; x++)
            {
                // GetPixels32 lists rows bottom first, so output row `row` reads source row
                // `height - 1 - row`. For a 256×256 texture, output row 0 takes source index `255
                // * 256 + x`. It writes to `i = x * 3`, three bytes in R, G, B order with alpha
                // dropped.
                var c = pixels[(tex.height - 1 - row) * tex.width + x];
                int i = (row * tex.width + x) * 3;
                rgb[i] = c.r; rgb[i + 1] = c.g; rgb[i + 2] = c.b;
            }
        }
        // RGB24 tells ZXing that each pixel is three bytes in the order written above. Decode
        // returns null when it finds no code, so this helper returns null rather than throwing.
        var source = new RGBLuminanceSource(rgb, tex.width, tex.height, RGBLuminanceSource.BitmapFormat.RGB24);
        return new BarcodeReaderGeneric().Decode(source)?.Text;
    }

    [Fact]
    public void QRCodeMadeFromTextReadsBackAsThatText()
    {
        var tex = QRCodeGenerator.Encode("https://127.0.0.1/invite?code=42");
        // The generated texture must be 256 pixels wide. Decoding it back to the same string then
        // proves the round trip.
        Assert.Equal(256, tex.width);
        Assert.Equal("https://127.0.0.1/invite?code=42", DecodeTexture(tex));
    }

    [Fact]
    public void UniReportInitRegistersItsChannelsAndHandsALogOnWithItsSeverity()
    {
        var report = Components.UniReport.UniReport.Instance;
        // The singleton instance is shared, so both checks look for a matching entry rather than
        // comparing whole lists.
        report.Init();
        Assert.Contains(report.GetReporters(), r => r is Components.UniReport.Reporter.ReporterGA);

        report.Log("disk full", Severity.Critical);

        // The severity name comes before the message: a Critical log of "disk full" is expected as
        // an "error" event whose text is "Critical disk full".
        Assert.Contains(GameAnalytics.Events, e => e.Kind == "error" && e.Text == "Critical disk full");
    }

    // The sensitive-word server's stand-in: answers every check with `SensitiveStatus` and the text masked.
    static int SensitiveStatus;
    /// <summary>
    /// Shared by SensitiveServer and the test: the handler stores the last URL and UTF-8 body it
    /// got, and the test sets SensitiveStatus before each call.
    /// </summary>
    static string SensitiveUrl, SensitiveBody;
    /// <summary>
    /// Has the shape HttpProxy.CommDelegate takes. It ignores method, headers, cookies and timeout,
    /// and returns an already completed task.
    /// </summary>
    static Task<IHttpResponse> SensitiveServer(string url, HttpMethod method, byte[] data,
        KeyValuePair<string, string>[] headers, KeyValuePair<string, string>[] cookies, HttpTimeoutOption timeout)
    {
        SensitiveUrl = url;
        SensitiveBody = Encoding.UTF8.GetString(data);
        // The body is the same for every status, so only SensitiveStatus decides whether the
        // caller sees data or an error.
        var json = "{\"sensitive/origin\":\"you are bad\",\"sensitive/contains?\":true," +
                   "\"sensitive/words\":[\"bad\"],\"sensitive/treated\":\"you are ***\"}";
        return Task.FromResult<IHttpResponse>(new HttpResponse(SensitiveStatus, Encoding.UTF8.GetBytes(json)));
    }

    // Runs the player's frames until the stream answers (BestHTTP and ObserveOnMainThread post to them).
    internal static (T value, Exception error) Await<T>(IObservable<T> stream)
    {
        T value = default;
        Exception error = null;
        bool done = false;
        // `done` is set by OnNext or OnError only. A stream that completes with no value leaves it
        // false and ends in the "no answer" assertion.
        stream.Subscribe(v => { value = v; done = true; }, e => { error = e; done = true; });
        // The wait is bounded by 10 seconds of wall time. Each pass runs one engine frame, then
        // sleeps 1 ms so work on other threads can post back.
        var until = DateTime.UtcNow.AddSeconds(10);
        while (!done && DateTime.UtcNow < until)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done, "no answer");
        // On success error is null. On failure value keeps its default, so a reference result is
        // null.
        return (value, error);
    }

    // Called apart from the test body so the class's settings are read after the stand-in is set.
    [MethodImpl(MethodImplOptions.NoInlining)]
    static (SensitiveWordsData data, Exception error) Filter(string text) =>
        Await(SensitiveWordsComm.SensitiveWordsFilter(text));

    [Fact]
    public void SensitiveWordsAreMaskedByTheServerOnThisMachineAndAFailedAnswerIsRefused()
    {
        // The loop is cleared and the delegate installed before Filter runs, which is the order
        // Filter's note depends on.
        EngineLoop.Reset();
        HttpProxy.CommDelegate = SensitiveServer;
        SensitiveStatus = 200;

        var (data, error) = Filter("you are bad");

        Assert.Null(error);
        // The request must go to the local sensitive-word path, and its body must carry the
        // original text.
        Assert.StartsWith("http://127.0.0.1/sensitive-word/", SensitiveUrl);
        Assert.Contains("you are bad", SensitiveBody);
        Assert.True(data.Contains);
        Assert.Equal(new[] {"bad"}, data.SensitiveWords);
        Assert.Equal("you are ***", data.Treated);

        // Only the status changes, to 500. The same JSON then yields an error and no data.
        SensitiveStatus = 500;
        (data, error) = Filter("you are bad");
        Assert.Null(data);
        Assert.NotNull(error);
    }

    /// <summary>
    /// Logs its name plus "+", yields one frame, then logs its name plus "-". Two tasks running at
    /// once would therefore show as "a+", "b+" in the shared log.
    /// </summary>
    class RecordedTask : MonoBehaviour, IScheduleable
    {
        public List<string> Log;
        public void SetScheduler(IScheduler scheduler) { }

        public IEnumerator Run()
        {
            Log.Add(name + "+");
            yield return null;
            Log.Add(name + "-");
        }
    }

    [Fact]
    public void QueueRunsItsTasksOneAtATimeInOrderAndCollapsesAdjacentRepeats()
    {
        EngineLoop.Reset();
        var log = new List<string>();
        // Local factory: every task it makes writes to the same `log`, so the order across tasks
        // can be checked.
        RecordedTask Task(string name)
        {
            var t = new GameObject(name).AddComponent<RecordedTask>();
            t.Log = log;
            return t;
        }
        var a = Task("a");
        var b = Task("b");
        var scheduler = new GameObject("queue").AddComponent<QueueRunScheduler>();
        int idle = 0;
        scheduler.onIdle = new UnityEvent();
        scheduler.onIdle.AddListener(() => idle++);

        // Schedule order is a, b, b, a. The two adjacent b's collapse into one run, while the a's
        // are not adjacent, so a runs twice.
        scheduler.Schedule(a);
        scheduler.Schedule(b);
        scheduler.Schedule(b);
        scheduler.Schedule(a);
        // Three runs, each yielding once, finish well within ten frames.
        EngineLoop.RunFrames(10);

        // Each task ends before the next begins. onIdle fires once, after the queue empties, not
        // after each task.
        Assert.Equal(new[] {"a+", "a-", "b+", "b-", "a+", "a-"}, log);
        Assert.Equal(1, idle);
    }

    // A quick-queue layer hidden once its machines were gone: a machine put back in it shows the layer again, with
    // the machine's height between the paddings.
    [Fact]
    public void AMachineAddedToAHiddenQuickQueueLayerShowsTheLayerAgain()
    {
        EngineLoop.Reset();
        var layer = new GameObject("layer", typeof(RectTransform)).AddComponent<Components.Queue.QuickQueueLayer>();
        layer.padding = new RectOffset(0, 0, 10, 10);
        // The layer starts inactive, as a layer left hidden after its machines were removed.
        layer.gameObject.SetActive(false);
        var machine = new GameObject("machine", typeof(RectTransform)).AddComponent<Components.Queue.QueueMachineView>();

        layer.AddMachine(machine);
        // Marks the layout dirty so contentHeight is recomputed before it is read.
        layer.SetLayoutDirty(true);

        Assert.True(layer.gameObject.activeSelf);
        // Top padding + machine height + bottom padding: a machine 100 high would give 10 + 100 +
        // 10 = 120.
        Assert.Equal(10 + ((RectTransform) machine.transform).rect.height + 10, layer.contentHeight);
    }

    [Fact]
    public void ResetPasswordGoesToTheAccountServerOnThisMachineAndAnErrorMessageRefusesIt()
    {
        EngineLoop.Reset();
        // Listening on port 0 lets the OS pick a free port. The probe is stopped at once so
        // HttpListener can bind that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        string seen = null, answer = null;
        // Serves requests in the background: stores method, path and body in `seen` and answers
        // with the current `answer`. GetContextAsync throws once the listener is disposed, which
        // ends the loop.
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await server.GetContextAsync(); } catch { return; }
                seen = ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " +
                       new StreamReader(ctx.Request.InputStream).ReadToEnd();
                var bytes = Encoding.UTF8.GetBytes(answer);
                ctx.Response.ContentType = "application/json";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        });
        // The request path is appended to this base, so it has no trailing slash.
        ResetPasswordComm.AccountServer = $"http://127.0.0.1:{port}";

        // The server reads `answer` on each request, so it is set before each call.
        answer = "{\"msg\":\"wrong code\"}";
        // A "msg" field is not an HTTP error. The stream still yields a value, with isSucc false
        // and errMsg set to the message.
        var (refused, error) = Await(ResetPasswordComm.ResetPasswordByPhone("ann", "p1", "v2", "secret"));
        Assert.Null(error);
        Assert.False(refused.isSucc);
        Assert.Equal("wrong code", refused.errMsg);
        // The user name goes in the path of a PUT, and the picture code, verification code and
        // password go as JSON fields in the body.
        Assert.StartsWith("PUT /user-inter/password/ann {", seen);
        Assert.Contains("\"pic-vcode\":\"p1\"", seen);
        Assert.Contains("\"vercode\":\"v2\"", seen);
        Assert.Contains("\"password\":\"secret\"", seen);

        // An empty JSON object, with no "msg", reads as success.
        answer = "{}";
        var (done, _) = Await(ResetPasswordComm.ResetPasswordByPhone("ann", "p1", "v2", "secret"));
        Assert.True(done.isSucc);
    }

    [Fact]
    public void APortraitHiddenWhileItIsStillFadingInFadesOut()
    {
        EngineLoop.Reset();
        var go = new GameObject("portrait");
        // The object is inactive while components are added, so their Awake waits until activation
        // and the private animator field can be set first.
        go.SetActive(false);
        var portrait = go.AddComponent<Components.Portrait.Portrait>();
        var animator = go.AddComponent<Animator>();
        var display = new GameObject("display");
        display.SetActive(false);   // only its target is read and written here
        // `animator` is private, so it is set by reflection.
        typeof(Components.Portrait.Portrait).GetField("animator", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(portrait, animator);
        portrait.display = display.AddComponent<Components.UI.UI3DRenderer>();

        portrait.Show(null, GameBase.TSeatType.stSelf, 0, null);
        // Five frames fall inside the fade-in; IsShown must already be true.
        EngineLoop.RunFrames(5);   // the 0.3 s fade-in is still running
        Assert.True(animator.GetBool("IsShown"));

        // Hide comes mid fade-in. A second later IsShown must be false, so the hide is not
        // swallowed by the running fade.
        portrait.Hide();
        EngineLoop.RunSeconds(1);

        Assert.False(animator.GetBool("IsShown"));
        // Cleared again so later tests start from an empty loop.
        EngineLoop.Reset();
    }

    // Downloads `path` from a server on this machine that writes each answer with `answer`; the download's end and status.
    static (bool? finished, Components.Network.DownloadStatusType status) DownloadFrom(Action<HttpListenerContext> answer, string path)
    {
        // Same free-port step as the reset-password test: probe on port 0, stop, then bind
        // HttpListener to that port.
        EngineLoop.Reset();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await server.GetContextAsync(); } catch { return; }
                // `answer` sets status and body. The loop closes every response after it.
                answer(ctx);
                ctx.Response.Close();
            }
        });
        var downloader = new Components.Network.Http.HttpDownloader();
        bool? finished = null;
        // The returned id is later used for the status. The callback sets `finished` to true or
        // false.
        var id = downloader.DownloadFile($"http://127.0.0.1:{port}/update/game.zip", path, ok => finished = ok);
        // At most 600 frames with 5 ms sleeps. `finished` stays null if the callback never runs.
        for (int i = 0; i < 600 && finished == null; i++) { EngineLoop.RunFrames(1); System.Threading.Thread.Sleep(5); }
        // The status is read whether or not the download ended in time.
        return (finished, downloader.GetDownloadStatus(id).status);
    }

    [Fact]
    public void ADownloadOfAFileTheServerDoesNotHaveEndsFailed()
    {
        var path = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N") + ".zip");

        try
        {
            var (finished, status) = DownloadFrom(ctx =>
            {
                var bytes = Encoding.UTF8.GetBytes("not found");
                // The handler also answers HEAD, giving the length but no body, as HTTP requires
                // for HEAD.
                ctx.Response.StatusCode = 404;
                ctx.Response.ContentLength64 = bytes.Length;
                if (ctx.Request.HttpMethod != "HEAD") ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }, path);

            Assert.False(finished);
            // A failed download must leave nothing at the target path.
            Assert.False(File.Exists(path));
            Assert.Equal(Components.Network.DownloadStatusType.Fail, status);
        }
        finally
        {
            // Removes any file named after the target plus an extension, which the failed download
            // may have left beside it.
            foreach (var temp in Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileName(path) + ".*")) File.Delete(temp);
        }
    }

    [Fact]
    public void ADownloadWhoseSizeTheServerDoesNotTellIsStillFetched()
    {
        var path = Path.Combine(Path.GetTempPath(), "download-" + Guid.NewGuid().ToString("N") + ".zip");

        try
        {
            var (finished, _) = DownloadFrom(ctx =>
            {
                var bytes = Encoding.UTF8.GetBytes("the whole file");
                // With chunked sending there is no Content-Length, so the downloader cannot learn
                // the size beforehand.
                ctx.Response.SendChunked = true;   // no Content-Length, on HEAD too
                if (ctx.Request.HttpMethod != "HEAD") ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }, path);

            Assert.True(finished);
            Assert.Equal("the whole file", File.ReadAllText(path));
        }
        finally
        {
            // The pattern "*" also matches the finished file itself, so it is removed too.
            foreach (var temp in Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileName(path) + "*")) File.Delete(temp);
        }
    }

    [Fact]
    public void APlaylistReportsTheLengthOfItsGroupsEachCountedOnce()
    {
        EngineLoop.Reset();
        var go = new GameObject("playlist", typeof(RectTransform));
        var list = go.AddComponent<Components.UIAnimation.UIAnimationPlaylist>();
        list._animations.Add(new Components.UIAnimation.UIScaleAnimation { duration = 1f, appendToPrevious = true, isDeserialized = true });
        list._animations.Add(new Components.UIAnimation.UIAnimationInterval { duration = 0.5f, isDeserialized = true });
        list._animations.Add(new Components.UIAnimation.UIScaleAnimation { duration = 0.25f, isDeserialized = true });   // joined: inside the interval

        // The 1 s scale runs, then the 0.5 s interval. The 0.25 s scale joins inside the interval
        // and adds nothing, so the total is 1 + 0.5 = 1.5, compared to 3 decimals.
        Assert.Equal(1.5f, list.Play().duration, 3);
    }
}
