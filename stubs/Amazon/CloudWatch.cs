// Stand-in for the AWS SDK for .NET (Amazon.CloudWatch): a CloudWatch client that keeps the metric data it is
// sent, in Sent, answers OK, and sends nothing.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Amazon.CloudWatch.Model;
using Amazon.Runtime;

namespace Amazon.CloudWatch
{
    public class AmazonCloudWatchClient
    {
        readonly List<PutMetricDataRequest> _sent = new List<PutMetricDataRequest>();

        /// <summary>
        /// The credentials argument is dropped here; the SDK client uses credentials to sign each
        /// request.
        /// </summary>
        public AmazonCloudWatchClient(AWSCredentials credentials, RegionEndpoint region)
        {
            Region = region;
        }

        public RegionEndpoint Region { get; }

        public IReadOnlyList<PutMetricDataRequest> Sent => _sent;

        public Task<PutMetricDataResponse> PutMetricDataAsync(PutMetricDataRequest request, CancellationToken cancellationToken = default)
        {
            lock (_sent)
            {
                _sent.Add(request);
            }
            return Task.FromResult(new PutMetricDataResponse());
        }
    }
}

namespace Amazon.CloudWatch.Model
{
    public class PutMetricDataRequest : AmazonWebServiceRequest
    {
        public string Namespace { get; set; }
        public List<MetricDatum> MetricData { get; set; } = new List<MetricDatum>();
    }

    public class PutMetricDataResponse : AmazonWebServiceResponse
    {
    }

    public class MetricDatum
    {
        public string MetricName { get; set; }
        public double Value { get; set; }
        public List<Dimension> Dimensions { get; set; } = new List<Dimension>();
    }

    public class Dimension
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
