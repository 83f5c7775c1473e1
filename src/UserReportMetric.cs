/*
 * Sends the three steps of the user report flow as metrics. Each call puts "userReport" in front
 * of its keys and reports them through uniReport with 0f, so StartReport("chat") sends userReport,
 * start, chat.
 */
using static Components.App;
using System.Collections.Generic;

public class UserReportMetric {

    /// <summary>
    /// 开始举报
    /// </summary>
    /// <param name="from">从哪个入口</param>
    public static void StartReport(string from) {
        ReportMetric("start", from);
    }

    /// <summary>
    /// 取消举报
    /// </summary>
    public static void CancelReport() {
        ReportMetric("cancel");
    }

    /// <summary>
    /// 发送举报
    /// </summary>
    public static void SendReport() {
        ReportMetric("send");
    }

    private const string USER_REPORT = "userReport";
    private static void ReportMetric(params string[] keys) {
        List<string> list = new List<string>(keys);
        list.Insert(0, USER_REPORT);
        uniReport.Report(list, 0f);
    }
}
