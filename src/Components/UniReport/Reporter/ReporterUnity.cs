/*
 * Initializes Unity Cloud Diagnostics and passes user feedback to its user report API; metrics and
 * log lines are accepted and discarded.
 */
using CloudDiagnostics;
using CloudDiagnostics.UserReport;
using Nornerio.Bamboo.UniReport;

namespace Components.UniReport.Reporter
{
    public class ReporterUnity : IReporter
    {
        private readonly string TAG = "#ReporterUnity#";

        public void Init()
        {
            UnityCloudDiagnostics.Initialize();
            // The progress and completion callbacks are registered empty, so upload progress and
            // results are not observed.
            UnityUserReportBase.SetCallBack((uploadProgress, downloadProgress) =>
            {
            }, ok => { });
        }

        public void UserFeedback(UserFeadback feadback)
        {
            UnityUserReportBase.AddFeadback(feadback);
        }

        public void Report(System.Collections.Generic.IEnumerable<string> hierarchyMetric, float value)
        {
        }

        public void Log(string log, Severity severity)
        {
        }
    }
}
