// Tests for 008_Components/src/Components folders Model..WorldInput, 012_Components and
// 007_ComponentsGameMatchThreeView (issue 11).
using System.Linq;
using Components.QRCode;
using GameAnalyticsSDK;
using Nornerio.Bamboo.UniReport;
using UnityEngine;
using Xunit;
using ZXing;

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
}
