// Tests for 008_Components/src/Components folders Model..WorldInput, 012_Components and
// 007_ComponentsGameMatchThreeView (issue 11).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Components.QRCode;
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
                var c = pixels[(tex.height - 1 - row) * tex.width + x];
                int i = (row * tex.width + x) * 3;
                rgb[i] = c.r; rgb[i + 1] = c.g; rgb[i + 2] = c.b;
            }
        }
        var source = new RGBLuminanceSource(rgb, tex.width, tex.height, RGBLuminanceSource.BitmapFormat.RGB24);
        return new BarcodeReaderGeneric().Decode(source)?.Text;
    }

    [Fact]
    public void QRCodeMadeFromTextReadsBackAsThatText()
    {
        var tex = QRCodeGenerator.Encode("https://127.0.0.1/invite?code=42");
        Assert.Equal(256, tex.width);
        Assert.Equal("https://127.0.0.1/invite?code=42", DecodeTexture(tex));
    }

    [Fact]
    public void UniReportInitRegistersItsChannelsAndHandsALogOnWithItsSeverity()
    {
        var report = Components.UniReport.UniReport.Instance;
        report.Init();
        Assert.Contains(report.GetReporters(), r => r is Components.UniReport.Reporter.ReporterGA);

        report.Log("disk full", Severity.Critical);

        Assert.Contains(GameAnalytics.Events, e => e.Kind == "error" && e.Text == "Critical disk full");
    }

    // The sensitive-word server's stand-in: answers every check with `SensitiveStatus` and the text masked.
    static int SensitiveStatus;
    static string SensitiveUrl, SensitiveBody;
    static Task<IHttpResponse> SensitiveServer(string url, HttpMethod method, byte[] data,
        KeyValuePair<string, string>[] headers, KeyValuePair<string, string>[] cookies, HttpTimeoutOption timeout)
    {
        SensitiveUrl = url;
        SensitiveBody = Encoding.UTF8.GetString(data);
        var json = "{\"sensitive/origin\":\"you are bad\",\"sensitive/contains?\":true," +
                   "\"sensitive/words\":[\"bad\"],\"sensitive/treated\":\"you are ***\"}";
        return Task.FromResult<IHttpResponse>(new HttpResponse(SensitiveStatus, Encoding.UTF8.GetBytes(json)));
    }

    // Called apart from the test body so the class's settings are read after the stand-in is set.
    [MethodImpl(MethodImplOptions.NoInlining)]
    static (SensitiveWordsData data, Exception error) Filter(string text)
    {
        SensitiveWordsData data = null;
        Exception error = null;
        bool done = false;
        SensitiveWordsComm.SensitiveWordsFilter(text).Subscribe(d => { data = d; done = true; },
            e => { error = e; done = true; });
        for (int i = 0; i < 300 && !done; i++)
        {
            EngineLoop.Frame();
            System.Threading.Thread.Sleep(1);
        }
        return (data, error);
    }

    [Fact]
    public void SensitiveWordsAreMaskedByTheServerOnThisMachineAndAFailedAnswerIsRefused()
    {
        EngineLoop.Reset();
        HttpProxy.CommDelegate = SensitiveServer;
        SensitiveStatus = 200;

        var (data, error) = Filter("you are bad");

        Assert.Null(error);
        Assert.StartsWith("http://127.0.0.1/sensitive-word/", SensitiveUrl);
        Assert.Contains("you are bad", SensitiveBody);
        Assert.True(data.Contains);
        Assert.Equal(new[] {"bad"}, data.SensitiveWords);
        Assert.Equal("you are ***", data.Treated);

        SensitiveStatus = 500;
        (data, error) = Filter("you are bad");
        Assert.Null(data);
        Assert.NotNull(error);
    }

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

        scheduler.Schedule(a);
        scheduler.Schedule(b);
        scheduler.Schedule(b);
        scheduler.Schedule(a);
        EngineLoop.RunFrames(10);

        Assert.Equal(new[] {"a+", "a-", "b+", "b-", "a+", "a-"}, log);
        Assert.Equal(1, idle);
    }
}
