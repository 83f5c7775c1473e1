/*
 * Sends client metrics and log lines to AWS CloudWatch. Init assumes an IAM role from basic
 * credentials and builds a metrics client and a logs client for one region. It hands the logs
 * client to a nested LogUploader. Report posts each error metric at once, while both Log overloads
 * only queue an event. Every two seconds the uploader's loop drains the queue, groups events by
 * log group and stream, and puts each group as one batch. It tracks the sequence token per stream
 * and retries failed batches with a growing delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Amazon;
using Amazon.CloudWatch;
using Amazon.CloudWatch.Model;
using Amazon.CloudWatchLogs;
using Amazon.CloudWatchLogs.Model;
using Amazon.Runtime;
using Nornerio.Bamboo.UniReport;
using UniRx;
using UnityEngine;
using DimensionMetrics = Amazon.CloudWatch.Model.Dimension;
using MetricDatum = Amazon.CloudWatch.Model.MetricDatum;

namespace Components.UniReport.Reporter
{
    public class ReporterCloudWatch : IReporter
    {
        private const string Tag = "#ReporterCloudWatch#";
        const string MetricNameSpace = "ClientReport";
        const string LogGroupName = "nornerio-client-report";


        /// <summary>
        /// Both clients stay null until Init runs; Report reaches _cw through ?. and makes no
        /// request before then.
        /// </summary>
        private AmazonCloudWatchClient _cw;
        private AmazonCloudWatchLogsClient _cwl;
        private LogUploader _logUploader;

        public void Init()
        {
            InitAwsCloudWatch("YOUR_AWS_ACCESS_KEY",
                "YOUR_AWS_SECRET_KEY",
                "arn:aws-cn:iam::000000000000:role/YOUR_ROLE_NAME",
                "YOUR_ROLE_SESSION_NAME",
                RegionEndpoint.CNNorth1);

            // This runs after the clients and uploader exist, so the first message goes into this
            // reporter's own upload queue.
            Log("Aws CloudWatch init finished.", Severity.Debug);
        }

        /// <summary>
        /// Maps Unity log types to report severities: Assert and Error both become Error, Exception
        /// becomes Critical and plain Log becomes Debug. Any other value becomes Undefined.
        /// </summary>
        private static Severity ConvertToSeverity(LogType type)
        {
            switch (type)
            {
                case LogType.Assert:
                    return Severity.Error;
                case LogType.Error:
                    return Severity.Error;
                case LogType.Warning:
                    return Severity.Warning;
                case LogType.Log:
                    return Severity.Debug;
                case LogType.Exception:
                    return Severity.Critical;
                default:
                    return Severity.Undefined;
            }
        }

        private void InitAwsCloudWatch(string accessKey, string secretKey, string roleArn, string roleSessionName,
            RegionEndpoint endpoint)
        {
            // Sets the SDK-wide default region, as well as passing the endpoint to each client
            // below.
            AWSConfigs.AWSRegion = endpoint.SystemName;
            // The role credentials wrap the basic key pair, and both clients share this one
            // credentials object.
            AWSCredentials credentials = new AssumeRoleAWSCredentials(
                new BasicAWSCredentials(accessKey, secretKey), roleArn, roleSessionName);

            _cw = new AmazonCloudWatchClient(credentials, endpoint);
            _cwl = new AmazonCloudWatchLogsClient(credentials, endpoint);
            _logUploader = new LogUploader(_cwl);
        }

        public void Report(IEnumerable<string> hierarchyMetric, float value)
        {
            // Only metrics whose first segment contains "Err" are posted; every other metric
            // returns here without a request.
            if (!hierarchyMetric.FirstOrDefault().Contains("Err"))
                return;
            
            var request = new PutMetricDataRequest()
            {
                Namespace = MetricNameSpace
            };
            var datum = new MetricDatum()
            {
                MetricName = string.Join("|", hierarchyMetric),
                Value = value,
                
            };
            request.MetricData.Add(datum);

            // The request runs asynchronously and its result is moved to the main thread. A non-OK
            // status or an exception is written to the debug log and is not thrown to the caller.
            _cw?.PutMetricDataAsync(request)
                .ToObservable()
                .ObserveOnMainThread()
                .Subscribe(resp =>
                {
                    if (resp.HttpStatusCode != System.Net.HttpStatusCode.OK)
                        DebugWrapper.LogError($"{Tag} {nameof(Report)} result httpCode {resp.HttpStatusCode}");
                }, err => DebugWrapper.LogException(err));
        }

        public void Log(string log, Severity severity)
        {
            // The severity name becomes the stream name, so Severity.Warning goes to the stream
            // "Warning" in the fixed log group.
            string stream = severity.ToString();
            Log(LogGroupName, stream, log);
        }

        /// <summary>
        /// Feedback is not sent through this channel.
        /// </summary>
        public void UserFeedback(UserFeadback feadback)
        {
        }

        /// <summary>
        /// Only queues the line; the upload happens later, on the uploader's loop.
        /// </summary>
        public void Log(string group, string stream, string content)
        {
            _logUploader.Add(group, stream, content);
        }
        
        private class LogUploader
        {
            /// <summary>
            /// Serves as a dictionary and grouping key. Struct equality compares Group and Name, so
            /// two instances with the same names match.
            /// </summary>
            private struct LogStream
            {
                public string Group;
                public string Name;
            }

            private class Log
            {
                public LogStream Stream;
                public InputLogEvent Event;
            }

            private AmazonCloudWatchLogsClient _client;
            private List<Log> _logsQueue;
            /// <summary>
            /// Holds the last known upload sequence token for each stream. An entry is removed when
            /// a put fails, so the next attempt reloads it.
            /// </summary>
            private Dictionary<LogStream, string> _token;
            /// <summary>
            /// Milliseconds between queue drains.
            /// </summary>
            private int _loopDuration = 2000;

            public LogUploader(AmazonCloudWatchLogsClient logsClient)
            {
                _logsQueue = new List<Log>();
                _client = logsClient;
                _token = new Dictionary<LogStream, string>();
                // Started without awaiting, so the loop runs in the background for as long as the
                // application is playing.
                UploadLoop();
            }

            public void Add(string group, string stream, string content)
            {
                // The time stamp is taken when the line is queued, not when it is uploaded, so
                // delayed or retried batches keep their original event times.
                _logsQueue.Add(new Log()
                {
                    Stream = new LogStream()
                    {
                        Group = group,
                        Name = stream,
                    },
                    Event = new InputLogEvent()
                    {
                        Message = content,
                        Timestamp = DateTime.UtcNow,
                    }
                });
            }

            /// <summary>
            /// Lists the streams of the requested stream's group and stores the token of every
            /// listed stream, not just the requested one. Returns true when the requested stream
            /// now has an entry, and false when it is absent or the call throws.
            /// </summary>
            private async Task<bool> RefreshToken(LogStream stream)
            {
                try
                {
                    var resp = await _client.DescribeLogStreamsAsync(new DescribeLogStreamsRequest(stream.Group));
                    foreach (var streamInfo in resp.LogStreams)
                    {
                        _token[new LogStream()
                        {
                            Group = stream.Group,
                            Name = streamInfo.LogStreamName,
                        }] = streamInfo.UploadSequenceToken;
                    }

                    return _token.ContainsKey(stream);
                }
                catch (Exception e)
                {
                    DebugWrapper.LogError(e.ToString());
                    return false;
                }
            }

            private async Task DelayUpdateLog(LogStream stream, List<InputLogEvent> logs, int delayMs)
            {
                await Task.Delay(delayMs);

                // Without a cached token the group is reloaded. If the stream is still unknown,
                // token stays null and the put is sent without one.
                if (!_token.TryGetValue(stream, out var token))
                {
                    // 未检查到stream，刷新stream
                    if (await RefreshToken(stream))
                    {
                        token = _token[stream];
                    }
                }

                var req = new PutLogEventsRequest(stream.Group, stream.Name, logs) {SequenceToken = token};

                try
                {
                    var resp = await _client.PutLogEventsAsync(req);
                    // The returned token is kept for the next batch to this stream.
                    _token[stream] = resp.NextSequenceToken;
                }
                catch (Exception e)
                {
                    DebugWrapper.LogException(e);
                    _token.Remove(stream);
                    // The batch is dropped once a retry at the longest backoff has also failed.
                    if (delayMs >= 60000)
                        return;
                    // The delay doubles within 1000 to 60000 ms. The first retry after the 0 ms
                    // attempt waits 1000, then 2000 and 4000 up to 32000; 64000 is clamped to
                    // 60000.
                    var nextDelayMs = Mathf.Clamp(delayMs * 2, 1000,60000);
                    // The retry is started without awaiting, so this call finishes while the retry
                    // waits. The same logs list is sent again.
                    DelayUpdateLog(stream, logs, nextDelayMs);
                }
            }

            private async Task UploadLoop()
            {
                while (Application.isPlaying)
                {
                    await Task.Delay(_loopDuration);
                    // Each group's events are copied into a list before the async lambda reaches
                    // its first real await, so clearing the queue below does not touch batches in
                    // flight. The groups are not awaited and can upload at the same time.
                    _logsQueue.GroupBy(log => log.Stream).ForEach(async g =>
                    {
                        await DelayUpdateLog(g.Key, g.Select(log => log.Event).ToList(), 0);
                    });

                    // Clearing right after dispatch means each drain only sends lines queued since
                    // the previous one.
                    _logsQueue.Clear();
                }
            }
        }
    }
}
