/*
 * Forwards report metrics to GameAnalytics as design events, and log lines as error events with a
 * mapped severity; user feedback is ignored. Init must run first so the SDK is set up before any
 * events are sent.
 */
using System.Linq;
using GameAnalyticsSDK;
using GameAnalyticsSDK.Events;
using Nornerio.Bamboo.UniReport;

namespace Components.UniReport.Reporter
{
    public class ReporterGA : IReporter
    {
        public void Init()
        {
            GAImportBase.Initialize(); // 游戏分析的初始化
        }

        /// <summary>
        /// GA对统计值的格式有要求，字符串所用的字符集只能在此限制范围内：^[A-Za-z0-9\s\-_\.\(\)]{1,64}$
        /// 并且，长度不能超过64字符
        /// </summary>
        /// <param name="hierarchyMetric"></param>
        /// <param name="value"></param>
        public void Report(System.Collections.Generic.IEnumerable<string> hierarchyMetric, float value)
        {
            // Null and empty segments are dropped before joining with ':'. For example, ["Battle",
            // "", "Win"] with value 1 becomes the design event "Battle:Win" with value 1.
            GameAnalytics.NewDesignEvent(string.Join(":", hierarchyMetric.Where(v => !string.IsNullOrEmpty(v))),
                value);
            
        }

        public void Log(string log, Severity severity)
        {
            // The severity is translated to the SDK's own enum before the error event is created.
            GA_Error.NewEvent(ConvertToGaSeverity(severity), log);
        }
        
        /// <summary>
        /// Maps each severity one to one; any value outside the listed cases becomes Undefined.
        /// </summary>
        private static GAErrorSeverity ConvertToGaSeverity(Severity severity)
        {
            switch (severity)
            {
                case Severity.Undefined:
                    return GAErrorSeverity.Undefined;
                case Severity.Debug:
                    return GAErrorSeverity.Debug;
                case Severity.Info:
                    return GAErrorSeverity.Info;
                case Severity.Warning:
                    return GAErrorSeverity.Warning;
                case Severity.Error:
                    return GAErrorSeverity.Error;
                case Severity.Critical:
                    return GAErrorSeverity.Critical;
                default:
                    return GAErrorSeverity.Undefined;
            }
        }

        /// <summary>
        /// Takes no action; among these reporters only ReporterUnity forwards feedback.
        /// </summary>
        public void UserFeedback(UserFeadback feadback)
        {
        }
    }
}
