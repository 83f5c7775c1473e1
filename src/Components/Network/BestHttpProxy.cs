/*
 * Adapts BestHTTP to the request delegate signature: it maps the method, builds a request with
 * body, headers, cookies and timeouts, sends it, and turns the completion callback into a Task
 * that succeeds, cancels or faults by the request's final state.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BestHTTP;
using BestHTTP.Cookies;
using Nornerio.Bamboo.Network;
using IHttpResponse = Nornerio.Bamboo.Network.IHttpResponse;
using HttpMethod = Nornerio.Bamboo.Network.HttpMethod;

namespace Components.Network
{
    public static class BestHttpProxy
    {
        /// <summary>
        /// Used when no timeout option is passed: 5 seconds to connect, 15 seconds overall.
        /// </summary>
        static HttpTimeoutOption defaultTimeOutOption = new HttpTimeoutOption(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(15));

        static BestHTTP.HTTPMethods Convert(HttpMethod httpMethod)
        {
            switch (httpMethod)
            {
                case HttpMethod.Get:
                    return BestHTTP.HTTPMethods.Get;
                case HttpMethod.Post:
                    return BestHTTP.HTTPMethods.Post;
                // HttpMethod.Option is sent as OPTIONS.
                case HttpMethod.Option:
                    return HTTPMethods.Options;
                default:
                    throw new NotSupportedException($"Not Support Method:{httpMethod}");
            }
        }

        public static Task<IHttpResponse> RequestDelegate(string url, HttpMethod method, byte[] data, KeyValuePair<string, string>[] headers, KeyValuePair<string, string>[] cookies, HttpTimeoutOption httpTimeoutOption)
        {
            // Convert runs before the Task exists, so an unsupported method throws
            // NotSupportedException to the caller synchronously rather than returning a faulted
            // Task.
            var request = new HTTPRequest(new Uri(url), Convert(method))
            {
                RawData = data
            };

            headers?.ForEach(h => request.AddHeader(h.Key, h.Value));
            cookies?.ForEach(kv => request.Cookies.Add(new Cookie(kv.Key, kv.Value)));

            // BestHTTP's own cookie handling is on only when no cookies were passed.
            request.IsCookiesEnabled = cookies == null;
            var timeoutOption = httpTimeoutOption ?? defaultTimeOutOption;
            request.ConnectTimeout = timeoutOption.connectTimeout;
            request.Timeout = timeoutOption.timeout;

            TaskCompletionSource<IHttpResponse> task = new TaskCompletionSource<IHttpResponse>();

            request.Callback = (originalRequest, response) =>
            {
                switch (originalRequest.State)
                {
                    case HTTPRequestStates.Finished:
                        try
                        {
                            // Any HTTP status is a result here; a 404 still completes with its
                            // code and body, and only a failure building the response faults the
                            // Task.
                            task.SetResult(new Nornerio.Bamboo.Network.HttpResponse(response.StatusCode, response.Data));
                        }
                        catch (Exception ex)
                        {
                            task.SetException(ex);
                        }
                        break;
                    case HTTPRequestStates.Aborted:
                        task.SetCanceled();
                        break;
                    // Both connect and overall timeouts map to the same NetworkError.Timeout.
                    case HTTPRequestStates.ConnectionTimedOut:
                    case HTTPRequestStates.TimedOut:
                        task.SetException(new NetworkException(NetworkError.Timeout));
                        break;
                    default:
                        // Other states, such as Error, fault with the request's exception when it
                        // has one, otherwise with a generic exception naming the state.
                        task.SetException(originalRequest.Exception ?? new Exception($"Unknown Error, state:{originalRequest.State}"));
                        break;
                }
            };

            request.Send();
            return task.Task;
        }
    }
}
