/*
 * Sends HTTP requests through a swappable static delegate. HttpProxy.Create forwards its arguments
 * to CommDelegate, and HttpWebRequestProxy.RequestDelegate takes those same arguments and makes
 * the call with HttpWebRequest. That implementation waits for the connection under one timeout,
 * then writes the body and reads the whole response under a second, returning the status code and
 * bytes as an HttpResponse even for error statuses that carry a response. Cookies go into one
 * static container shared by all requests, so cookies passed once are sent on later requests to
 * matching hosts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Threading.Tasks;

namespace Nornerio.Bamboo.Network
{
    [ExcludeFromCodeCoverage]
    public class HttpTimeoutOption
    {
        /// <summary>
        /// Covers the connect phase only: how long to wait for the request stream before giving up.
        /// </summary>
        public TimeSpan connectTimeout { get; set; }
        /// <summary>
        /// Starts after the connect phase ends, so a request can take up to connectTimeout plus
        /// timeout in all.
        /// </summary>
        public TimeSpan timeout { get; set; }

        public HttpTimeoutOption(TimeSpan connectTimeout, TimeSpan timeout)
        {
            this.connectTimeout = connectTimeout;
            this.timeout = timeout;
        }

        /// <summary>
        /// Example: (3000, 10000) gives a 3 s connect timeout and a 10 s send-and-receive timeout.
        /// </summary>
        public HttpTimeoutOption(int connectTimeoutMs, int timeoutMs)
        {
            this.connectTimeout = TimeSpan.FromMilliseconds(connectTimeoutMs);
            this.timeout = TimeSpan.FromMilliseconds(timeoutMs);
        }
    }

    public static class HttpProxy
    {
        /// <summary>
        /// Must be assigned before Create is called, because invoking an unassigned delegate throws
        /// NullReferenceException.
        /// </summary>
        public static RequestDelegate CommDelegate { get; set; }

        /// <summary>
        /// 创建一个HTTP请求
        /// </summary>
        public static async Task<IHttpResponse> Create(
            string url, 
            HttpMethod method,
            byte[] data = null, 
            KeyValuePair<string, string>[] headers = null,
            KeyValuePair<string, string>[] cookies = null,
            HttpTimeoutOption timeoutOption = null)
        {
            // timeoutOption defaults to null, which HttpWebRequestProxy.RequestDelegate rejects
            // with ArgumentNullException, so callers using it must pass one.
            return await CommDelegate(url, method, data, headers, cookies, timeoutOption);
        }

    }

    
    [ExcludeFromCodeCoverage]
    public class HttpResponse : IHttpResponse
    {
        private readonly int _statusCode;
        
        private readonly byte[] _contents;
        
        /// <summary>
        /// Keeps the byte array as passed, and GetContent returns that same array.
        /// </summary>
        public HttpResponse(int statusCode, byte[] contents)
        {
            this._statusCode = statusCode;
            this._contents = contents;
        }

        public int GetStatusCode()
        {
            return this._statusCode;
        }
        

        public byte[] GetContent()
        {
            return this._contents;
        }
    }

    [ExcludeFromCodeCoverage]
    public static class HttpWebRequestProxy
    {
        // 全局的cookie容器，注意，非线程安全
        private static CookieContainer CookieContainer = new CookieContainer();
        
        public static async Task<IHttpResponse> RequestDelegate(
            string url, 
            HttpMethod method, 
            byte[] requestBytes,
            KeyValuePair<string, string>[] headers,
            KeyValuePair<string, string>[] cookies,
            HttpTimeoutOption httpTimeoutOption)
        {
            if (httpTimeoutOption == null)
            {
                throw new ArgumentNullException(nameof(httpTimeoutOption));
            }
            
            // new Uri throws UriFormatException for a malformed or relative url before any request
            // is made.
            var uri = new Uri(url);
            var httpWebRequest = (HttpWebRequest) WebRequest.Create(uri);
            
            // A fresh collection replaces the request's headers; Add on a name that is already
            // present appends the value to it rather than replacing it.
            var wHeaders = new WebHeaderCollection();
            if (headers!=null)
            {
                foreach (var kv in headers)
                {
                    wHeaders.Add(kv.Key, kv.Value);
                }   
            }
            httpWebRequest.Headers = wHeaders;
            
            // Cookies are added to the static container under this uri and stay there for every
            // later request, not only this one.
            if (cookies!=null)
            {
                foreach (var kv in cookies)
                {
                    CookieContainer.Add(uri, new Cookie(kv.Key, kv.Value));
                }
            }
            
            httpWebRequest.CookieContainer = CookieContainer;

            // The enum name becomes the HTTP verb, e.g. HttpMethod.POST sends "POST";
            // SendWithTimeout checks this string to skip the request stream for GET.
            httpWebRequest.Method = method.ToString();
            
            switch (method)
            {
                case HttpMethod.GET:
                    // For GET no body is written and no request stream is opened in
                    // SendWithTimeout.
                    return await SendWithTimeout(httpWebRequest, null, httpTimeoutOption);
                case HttpMethod.POST:
                case HttpMethod.PUT:
                    return await SendWithTimeout(httpWebRequest, requestBytes, httpTimeoutOption);
                default:
                    throw new NotSupportedException(method.ToString());
            }

        }

        private static async Task<IHttpResponse> SendWithTimeout(HttpWebRequest httpWebRequest, byte[] requestBytes, HttpTimeoutOption httpTimeoutOption)
        {
            // For GET no request stream is requested. An already finished task holding null lets
            // the connect wait below end at once, and the connection is then made inside
            // GetResponseAsync under the second timeout.
            var webstreamTask = httpWebRequest.Method == "GET"
                ? Task.FromResult<System.IO.Stream>(null)
                : httpWebRequest.GetRequestStreamAsync();
            var connectTimeoutMillisecond = (int)httpTimeoutOption.connectTimeout.TotalMilliseconds;
            // A connectTimeout of -1 ms means no connect limit, since Task.Delay(-1) waits
            // indefinitely.
            var connectTimeoutTask = Task.Delay(connectTimeoutMillisecond);
          
            // GetRequestStreamAsync() will wait until remote target port binded success
            if (await Task.WhenAny(webstreamTask, connectTimeoutTask) == connectTimeoutTask)
            {
                // The message carries the limit in milliseconds, e.g. "WebRequest ConnectTimeout -
                // 3000".
                throw new TimeoutException($"WebRequest ConnectTimeout - {connectTimeoutMillisecond}");
            }
            
            // send timeout
            var timeoutMillisecond = (int)httpTimeoutOption.timeout.TotalMilliseconds;
            var timeoutTask = Task.Delay(timeoutMillisecond);
            
            // webstreamTask has already finished here, so Result does not block. When requestBytes
            // is null no stream is passed and no body is written.
            var sendReciveTask = SendAndReceiveData(httpWebRequest, requestBytes == null ? null: webstreamTask.Result, requestBytes);
            if (await Task.WhenAny(sendReciveTask, timeoutTask) == timeoutTask)
            {
                throw new TimeoutException($"WebRequest Timeout - {timeoutMillisecond}");
            }

            // Reading Result on a faulted task rethrows its error wrapped in AggregateException,
            // so failures thrown inside SendAndReceiveData reach the caller in that form.
            var (ex, statusCode, outputBuf) = sendReciveTask.Result;

            if (ex != null)
            {
                throw ex;
            }
            
            // HttpStatusCode is cast to its numeric value, e.g. NotFound gives 404.
            return new HttpResponse((int)statusCode, outputBuf);
        }

        private static async Task<(Exception, HttpStatusCode, byte[])> SendAndReceiveData(
            HttpWebRequest httpWebRequest,
            System.IO.Stream webRequestStream,
            byte[] requestBytes)
        {
            try
            {
                if (webRequestStream != null)
                {
                    // The using disposes the request stream after the write, which completes the
                    // body before GetResponseAsync is called.
                    using (var wStream = webRequestStream)
                    {
                        await wStream.WriteAsync(requestBytes, 0, requestBytes.Length);
                        await wStream.FlushAsync();
                    }
                }
                
                using (var webResponse = (HttpWebResponse) await httpWebRequest.GetResponseAsync())
                {
                    using (var rStream = webResponse.GetResponseStream())
                    {
                        using (var outputStream = new System.IO.MemoryStream())
                        {
                            // Reads the whole body into memory synchronously and returns it as one
                            // byte array.
                            rStream.CopyTo(outputStream);
                            return (null, webResponse.StatusCode, outputStream.ToArray());
                        }
                    }
                }
            }
            catch (WebException e)
            {
                // 400级别的错误被认为是webexception
                // https://stackoverflow.com/questions/692426/net-webexception-how-to-properly-handle-404-errors
                if (!(e.Response is HttpWebResponse httpWebResponse))
                {
                    // Failures with no HTTP response, such as DNS or connection errors, propagate
                    // as the original WebException.
                    throw;
                }
                
                // An error status that arrives with a response is returned the same way as a
                // success, so callers must inspect the status code.
                using (var rStream = httpWebResponse.GetResponseStream())
                {
                    using (var outputStream = new System.IO.MemoryStream())
                    {
                        rStream.CopyTo(outputStream);
                        return (null, httpWebResponse.StatusCode, outputStream.ToArray());
                    }
                }
            }
        }
    }
    
    // 请求错误（参数错误等等
    [ExcludeFromCodeCoverage]
    public class NetworkException : Exception
    {
        public NetworkError Error { get; }
        /// <summary>
        /// Overridden so that Message holds exactly the text passed to the public constructor, and
        /// null when none is given.
        /// </summary>
        public override string Message { get; }

        public NetworkException(NetworkError error, string message = null)
        {
            this.Error = error;
            this.Message = message;
        }

        private NetworkException()
        {
        }

        private NetworkException(string message)
            : base(message)
        {
        }

        private NetworkException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
        
    }
    
    // 响应校验错误
    [ExcludeFromCodeCoverage]
    public class ResponseValidationFailedException : Exception
    {
        /// <summary>
        /// The response that failed validation, kept so callers can read its status code and body.
        /// </summary>
        public IHttpResponse Response;
        
        public ResponseValidationFailedException(IHttpResponse response)
        {
            this.Response = response;
        }

        private ResponseValidationFailedException()
        {
        }

        private ResponseValidationFailedException(string message)
            : base(message)
        {
        }

        private ResponseValidationFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
