// Stand-in for Unity Cloud User Reporting (Unity.Cloud.UserReporting.Client): the user-report client. It keeps the
// reports it is given, in SentReports, and sends nothing: each send is answered on the player's thread as not
// delivered (false).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Cloud.UserReporting.Client
{
    public class UserReportingClientConfiguration
    {
    }

    public class UserReportingClient
    {
        readonly List<UserReportScreenshot> _screenshots = new List<UserReportScreenshot>();
        readonly List<UserReport> _sent = new List<UserReport>();

        public UserReportingClient(UserReportingClientConfiguration configuration)
        {
            Configuration = configuration;
        }

        public UserReportingClientConfiguration Configuration { get; }

        public IReadOnlyList<UserReport> SentReports => _sent;

        public void ClearScreenshots() => _screenshots.Clear();

        public void AddScreenShot(UserReportScreenshot screenshot) => _screenshots.Add(screenshot);

        public void CreateUserReport(Action<UserReport> callback)
        {
            var report = new UserReport();
            report.DeviceMetadata.Add(new UserReportNamedValue("Platform", Application.platform.ToString()));
            report.DeviceMetadata.Add(new UserReportNamedValue("Version", Application.version));
            report.Screenshots.AddRange(_screenshots);
            EngineLoop.Post(() => callback(report));
        }

        public void SendUserReport(UserReport userReport, Action<float, float> progressCallback, Action<bool, UserReport> callback)
        {
            _sent.Add(userReport);
            EngineLoop.Post(() =>
            {
                progressCallback?.Invoke(1, 1);
                callback?.Invoke(false, userReport);
            });
        }
    }
}
