// Stand-in for the AWS SDK for .NET (Amazon.Runtime): credentials, held as given and never sent; the response base.
using System.Net;

namespace Amazon.Runtime
{
    public abstract class AWSCredentials
    {
    }

    public class BasicAWSCredentials : AWSCredentials
    {
        /// <summary>
        /// The secret key is dropped here; the SDK keeps it and signs requests with it.
        /// </summary>
        public BasicAWSCredentials(string accessKey, string secretKey)
        {
            AccessKey = accessKey;
        }

        public string AccessKey { get; }
    }

    public class AssumeRoleAWSCredentials : AWSCredentials
    {
        public AssumeRoleAWSCredentials(AWSCredentials sourceCredentials, string roleArn, string roleSessionName)
        {
            SourceCredentials = sourceCredentials;
            RoleArn = roleArn;
            RoleSessionName = roleSessionName;
        }

        public AWSCredentials SourceCredentials { get; }
        public string RoleArn { get; }
        public string RoleSessionName { get; }
    }

    public class AmazonWebServiceRequest
    {
    }

    public class AmazonWebServiceResponse
    {
        public HttpStatusCode HttpStatusCode { get; set; } = HttpStatusCode.OK;
    }
}
