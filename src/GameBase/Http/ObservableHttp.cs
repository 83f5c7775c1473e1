/*
 * Wraps BestHTTP requests in UniRx observables so callers can compose HTTP calls as streams. Every
 * Get, Post and Put overload goes through Create or CreateJson, which call CreateHttp. The lowest
 * CreateHttp builds the request, applies the caller's headers, cookies and body, sets timeouts,
 * sends it and emits the one response. Create then turns that response into its text, or into an
 * error when not200Error is set and the status is not 200, and the generic overloads pass that
 * text through a caller-supplied parser. Requests are built inside Observable.Create, so nothing
 * is sent until subscription, each subscription sends its own request, and disposing an unfinished
 * subscription aborts it.
 */
using Nornerio.Bamboo.Network;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UniRx;
using UnityEngine;

namespace GameBase.Http
{
    public static class ObservableHttp
    {
        public static readonly KeyValuePair<string, string> jsonContentHeader = new KeyValuePair<string, string>("Content-Type", "application/json");
        public static readonly KeyValuePair<string, string> jsonReturnHeader = new KeyValuePair<string, string>("Accept", "application/json");
        public static readonly KeyValuePair<string, string> ednContentHeader = new KeyValuePair<string, string>("Content-Type", "application/edn");

        /// <summary>
        /// Builds a bearer Authorization header with the token inserted as given, so "abc" yields
        /// the value "Bearer abc".
        /// </summary>
        public static KeyValuePair<string, string> GetAuthHeader(string token)
        {
            string v = string.Format("Bearer {0}", token);
            return new KeyValuePair<string, string>("Authorization", v);
        }

        public static IObservable<string> Get(string url, bool not200Error = true, params KeyValuePair<string, string>[] headers)
        {
            return Create(url, BestHTTP.HTTPMethods.Get, null, not200Error, headers);
        }

        public static IObservable<string> Get(string url, bool not200Error = true, HttpTimeoutOption timeoutOption = null, params KeyValuePair<string, string>[] headers)
        {
            return Create(url, BestHTTP.HTTPMethods.Get, null, not200Error, headers, null, timeoutOption);
        }

        public static IObservable<string> GetJson(string url, bool not200Error = true, HttpTimeoutOption timeoutOption = null)
        {
            return CreateJson(url
                , BestHTTP.HTTPMethods.Get
                , null
                , not200Error
                , timeoutOption);
        }

        /// <summary>
        /// Cookies are attached to the request. The response text reaches the parser only after
        /// Create's status check, so with not200Error a non-200 reply errors before parsing.
        /// </summary>
        public static IObservable<T> GetJson<T>(string url, Func<string, T> parser, bool not200Error = true
            , HttpTimeoutOption timeoutOption = null, params KeyValuePair<string, string>[] cookies)
        {
            return CreateJson(url, BestHTTP.HTTPMethods.Get, null, not200Error, timeoutOption, cookies)
                    .Select(parser);
        }

        // Post
        public static IObservable<string> Post(string url, string str, bool not200Error = true, params KeyValuePair<string, string>[] headers)
        {
            // The string body is encoded here as UTF-8, while the JSON helpers encode through
            // SysImport.getDefaultEncoding.
            return Post(url, Encoding.UTF8.GetBytes(str), not200Error, headers);
        }

        public static IObservable<string> Post(string url, string str, bool not200Error = true, HttpTimeoutOption timeoutOption = null, params KeyValuePair<string, string>[] headers)
        {
            return Post(url, Encoding.UTF8.GetBytes(str), not200Error, timeoutOption, headers);
        }

        public static IObservable<string> Post(string url, byte[] data, bool not200Error = true, params KeyValuePair<string, string>[] headers)
        {
            return Create(url, BestHTTP.HTTPMethods.Post, data, not200Error, headers);
        }

        public static IObservable<string> Post(string url, byte[] data, bool not200Error = true, HttpTimeoutOption timeoutOption = null, params KeyValuePair<string, string>[] headers)
        {
            return Create(url, BestHTTP.HTTPMethods.Post, data, not200Error, headers, null, timeoutOption);
        }

        public static IObservable<string> PostJson(string url, string jsonData, bool not200Error = true, HttpTimeoutOption timeoutOption = null)
        {
            // Sends jsonData as the body with the JSON Content-Type header as the only header; a
            // null or empty string sends no body.
            return CreateJson(url
                , BestHTTP.HTTPMethods.Post
                , jsonData
                , not200Error
                , timeoutOption);
        }

        public static IObservable<T> PostJson<T>(string url, string jsonData, Func<string, T> parser, bool not200Error = true, HttpTimeoutOption timeoutOption = null)
        {
            return CreateJson(url, BestHTTP.HTTPMethods.Post, jsonData, not200Error, timeoutOption)
                .Select(parser);
        }

        public static IObservable<T> PostJson<T>(string url, Dictionary<string, object> kvsToJson, Func<string, T> parser, bool not200Error = true, params KeyValuePair<string, string>[] cookies)
        {
            return PostJson(url, kvsToJson, parser, not200Error, null, cookies);
        }

        public static IObservable<T> PostJson<T>(string url, Dictionary<string, object> kvsToJson, Func<string, T> parser, bool not200Error = true, HttpTimeoutOption timeoutOption = null, params KeyValuePair<string, string>[] cookies)
        {
            // A null dictionary becomes a null body rather than the text "null", so the POST goes
            // out without data.
            string jsonStr = kvsToJson == null ? null : JsonMapper.ToJson(kvsToJson);
            return CreateJson(url, BestHTTP.HTTPMethods.Post, jsonStr, not200Error, timeoutOption, cookies).Select(parser);
        }

        public static IObservable<string> Put(string url, byte[] data, bool not200Error = true, params KeyValuePair<string, string>[] headers)
        {
            return Create(url, BestHTTP.HTTPMethods.Put, data, not200Error, headers);
        }

        public static IObservable<string> Put(string url, byte[] data, bool not200Error = true, HttpTimeoutOption timeoutOption = null, params KeyValuePair<string, string>[] headers)
        {
            return Create(url, BestHTTP.HTTPMethods.Put, data, not200Error, headers, null, timeoutOption);
        }

        public static IObservable<string> PutJson(string url, string jsonData, bool not200Error = true, HttpTimeoutOption timeoutOption = null)
        {
            return CreateJson(url
                , BestHTTP.HTTPMethods.Put
                , jsonData
                , not200Error
                , timeoutOption);
        }

        public static IObservable<T> PutJson<T>(string url, string jsonData, Func<string, T> parser, bool not200Error = true, HttpTimeoutOption timeoutOption = null)
        {
            return CreateJson(url, BestHTTP.HTTPMethods.Put, jsonData, not200Error, timeoutOption)
                .Select(parser);
        }

        //http query builder
        public static string BuildUrl(string host, string path, Dictionary<string, string> querys = null)
        {
            string qs = string.Empty;
            if (querys != null && querys.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("?");
                foreach (var q in querys)
                {
                    sb.AppendFormat("{0}={1}&", q.Key, WWW.EscapeURL(q.Value));
                }
                // Every pair appends a trailing "&", so dropping one character removes the last
                // one; this runs only when at least one pair was written.
                sb.Length -= 1; //remove last &
                qs = sb.ToString();
            }

            return string.Format("{0}{1}{2}", host, path, qs);
        }

        // http base
        public static IObservable<string> Create(string url, BestHTTP.HTTPMethods method, byte[] data = null, bool not200Error = true, KeyValuePair<string, string>[] headers = null, KeyValuePair<string, string>[] cookies = null, HttpTimeoutOption timeoutOption = null)
        {
            // With not200Error true, only status 200 passes: a 201 or a 404 throws inside Select,
            // and UniRx delivers that to subscribers as OnError. With it false, the body text of
            // any status is emitted.
            return CreateHttp(url, method, data, headers, cookies, timeoutOption)
                .Select(resp => {
                    if (!not200Error || resp.StatusCode == 200)
                    {
                        return resp.DataAsText;
                    }

                    // The exception carries the status code and the raw response bytes, so
                    // handlers can inspect an error body.
                    throw new ResponseValidationFailedException(new HttpResponse(resp.StatusCode, resp.Data));
                });
        }

        /// <summary>
        /// Sends the JSON Content-Type header and no other caller headers. The body bytes come from
        /// SysImport.getDefaultEncoding, and a null or empty jsonStr sends no body at all.
        /// </summary>
        public static IObservable<string> CreateJson(string url
            , BestHTTP.HTTPMethods method
            , string jsonStr
            , bool not200Error = true
            , HttpTimeoutOption timeoutOption = null, params KeyValuePair<string, string>[] cookies)
        {
            var data = string.IsNullOrEmpty(jsonStr) ? null 
                : SysImport.getDefaultEncoding().GetBytes(jsonStr);
            
            return Create(url, method, data, not200Error
                , new[] { jsonContentHeader }
                , cookies, timeoutOption);
        }

        public static IObservable<T> CreateJson<T>(string url, BestHTTP.HTTPMethods method, string data, Func<string, T> parser, bool not200Error = true, HttpTimeoutOption timeoutOption = null)
        {
            return CreateJson(url, method, data, not200Error, timeoutOption)
                .Select(parser);
        }

        /// <summary>
        /// Captures headers, cookies and body in a closure that the lower CreateHttp runs on each
        /// new request before timeouts are set and it is sent, so they are applied again for every
        /// subscription.
        /// </summary>
        public static IObservable<BestHTTP.HTTPResponse> CreateHttp(string url
            , BestHTTP.HTTPMethods method
            , byte[] data = null
            , KeyValuePair<string, string>[] headers = null
            , KeyValuePair<string, string>[] cookies = null
            , HttpTimeoutOption timeoutOption = null)
        {
            return CreateHttp(request =>
            {
                if (headers != null)
                {
                    headers.ForEach(kv => request.AddHeader(kv.Key, kv.Value));
                }

                // When cookies are given, they are added and IsCookiesEnabled is then set to
                // false; with none, the request's cookie setting is left as it is.
                if (!cookies.IsNullOrEmpty())
                {
                    cookies.ForEach(kv => request.Cookies.Add(new BestHTTP.Cookies.Cookie(kv.Key, kv.Value)));
                    request.IsCookiesEnabled = false;
                }

                if (data != null)
                {                     
                    request.RawData = data;
                }

            }, url, method, timeoutOption);
        }


        /// <summary>
        /// Used whenever a caller passes no timeout option; built with 5 and 15 seconds.
        /// </summary>
        static HttpTimeoutOption _defaultTimeoutOption = new HttpTimeoutOption(TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(15));
        /// <summary>
        /// Each subscription parses the url, builds and sends one request, and then emits one
        /// response followed by completion, or an error. reqAction runs after the response callback
        /// is attached but before the timeouts are assigned, so any timeout it sets is overwritten.
        /// </summary>
        public static IObservable<BestHTTP.HTTPResponse> CreateHttp(Action<BestHTTP.HTTPRequest> reqAction, string url, BestHTTP.HTTPMethods method, HttpTimeoutOption timeoutOption = null)
        {
            return Observable.Create<BestHTTP.HTTPResponse>(observer =>
            {
                // Set on disposal so that a response arriving after unsubscription is dropped
                // instead of reaching a disposed observer.
                bool disposed = false;
                Uri uri = null;
                try
                {
                    // An invalid url is reported to the observer as an error, and no request is
                    // built or sent.
                    uri = new Uri(url);
                }
                catch(Exception ex)
                {
                    observer.OnError(ex);
                }
                if(uri == null)                
                {
                    observer.OnError(new Exception("HTTP错误：创建Uri对象失败"));
                    return Disposable.Empty;
                }

                BestHTTP.HTTPRequest request = new BestHTTP.HTTPRequest(uri, method,
                (req, resp) =>
                {
                    if (disposed)
                    {
                        return;
                    }

                    if (req == null)
                    {
                        observer.OnError(new Exception("HTTP错误：Request为空"));
                        return;
                    }

                    if (resp == null)
                    {
                        // A missing response means the request did not complete; the request's own
                        // exception is preferred so the subscriber sees its cause.
                        var ex = req.Exception ?? new Exception("HTTP错误：Response为空");
                        observer.OnError(ex);
                        return;
                    }

                    // Any status code reaches here as a normal value; status checks happen later,
                    // in Create.
                    observer.OnNext(resp);
                    observer.OnCompleted();
                });

                if (reqAction != null)
                {
                    reqAction(request);
                }

                var timeoutOpt = timeoutOption == null ? _defaultTimeoutOption
                    : timeoutOption;

                request.ConnectTimeout = timeoutOpt.connectTimeout;
                request.Timeout = timeoutOpt.timeout;
                request.Send();

                // Disposal marks the subscription dead and aborts only requests whose state is
                // still below Finished in BestHTTP's state ordering.
                return Disposable.Create(() =>
                {
                    disposed = true;

                    if (request.State < BestHTTP.HTTPRequestStates.Finished)
                    {
                        request.Abort();
                    }
                });
            });

        }

        // observable extension
        public static IDisposable ForceRun<T>(this IObservable<T> observable)
        {
            // Publish plus Connect subscribes once with no observer, so the request runs for its
            // side effects alone; disposing the returned handle aborts it if it is unfinished.
            return observable.Publish().Connect();
        }

        public static IObservable<T> Timeout<T>(this IObservable<T> observable, float timeoutSec)
        {
            // Converts seconds to a TimeSpan for UniRx's Timeout, which errors if no value arrives
            // in time and unsubscribes from the source.
            return observable.Timeout(TimeSpan.FromSeconds(timeoutSec));
        }
    }
}
