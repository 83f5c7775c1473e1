// Stand-in for the AWS SDK for .NET (Amazon.CloudWatchLogs): a CloudWatch Logs client that keeps the log events
// it is sent, in Sent, and sends nothing. Streams it has been sent to are listed with their next sequence token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Amazon.CloudWatchLogs.Model;
using Amazon.Runtime;

namespace Amazon.CloudWatchLogs
{
    public class AmazonCloudWatchLogsClient
    {
        readonly List<PutLogEventsRequest> _sent = new List<PutLogEventsRequest>();
        readonly Dictionary<(string, string), int> _tokens = new Dictionary<(string, string), int>();

        /// <summary>
        /// The credentials argument is dropped here; the SDK client uses credentials to sign each
        /// request.
        /// </summary>
        public AmazonCloudWatchLogsClient(AWSCredentials credentials, RegionEndpoint region)
        {
            Region = region;
        }

        public RegionEndpoint Region { get; }

        public IReadOnlyList<PutLogEventsRequest> Sent => _sent;

        public Task<DescribeLogStreamsResponse> DescribeLogStreamsAsync(DescribeLogStreamsRequest request, CancellationToken cancellationToken = default)
        {
            lock (_sent)
            {
                // An unknown log group yields an empty list here, where the service answers with
                // ResourceNotFoundException.
                var streams = _tokens.Where(kv => kv.Key.Item1 == request.LogGroupName)
                    .Select(kv => new LogStream { LogStreamName = kv.Key.Item2, UploadSequenceToken = kv.Value.ToString() })
                    .ToList();
                return Task.FromResult(new DescribeLogStreamsResponse { LogStreams = streams });
            }
        }

        public Task<PutLogEventsResponse> PutLogEventsAsync(PutLogEventsRequest request, CancellationToken cancellationToken = default)
        {
            lock (_sent)
            {
                _sent.Add(request);
                // A put to a group or stream that was never created starts its count at 1 here,
                // where the service answers with ResourceNotFoundException.
                _tokens.TryGetValue((request.LogGroupName, request.LogStreamName), out int token);
                _tokens[(request.LogGroupName, request.LogStreamName)] = ++token;
                return Task.FromResult(new PutLogEventsResponse { NextSequenceToken = token.ToString() });
            }
        }
    }
}

namespace Amazon.CloudWatchLogs.Model
{
    public class InputLogEvent
    {
        public string Message { get; set; }
        public DateTime Timestamp { get; set; }
    }

    public class DescribeLogStreamsRequest : AmazonWebServiceRequest
    {
        public DescribeLogStreamsRequest()
        {
        }

        public DescribeLogStreamsRequest(string logGroupName)
        {
            LogGroupName = logGroupName;
        }

        public string LogGroupName { get; set; }
    }

    public class DescribeLogStreamsResponse : AmazonWebServiceResponse
    {
        public List<LogStream> LogStreams { get; set; } = new List<LogStream>();
    }

    public class LogStream
    {
        public string LogStreamName { get; set; }
        public string UploadSequenceToken { get; set; }
    }

    public class PutLogEventsRequest : AmazonWebServiceRequest
    {
        public PutLogEventsRequest()
        {
        }

        public PutLogEventsRequest(string logGroupName, string logStreamName, List<InputLogEvent> logEvents)
        {
            LogGroupName = logGroupName;
            LogStreamName = logStreamName;
            LogEvents = logEvents;
        }

        public string LogGroupName { get; set; }
        public string LogStreamName { get; set; }
        public List<InputLogEvent> LogEvents { get; set; } = new List<InputLogEvent>();
        public string SequenceToken { get; set; }
    }

    public class PutLogEventsResponse : AmazonWebServiceResponse
    {
        public string NextSequenceToken { get; set; }
    }
}
