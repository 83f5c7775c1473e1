// Stand-in for BestHTTP (BestHTTP.HTTPRequest): hands the request on to System.Net.Http. The request really goes
// out to its Uri when that is this machine (HTTPManager; the code's settings point it here in runs and tests); its state and callback are
// set on the player's thread through EngineLoop.Post, as BestHTTP calls back on Unity's main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest : IEnumerator, IDisposable
    {
        static readonly CookieContainer s_CookieJar = new CookieContainer();

        readonly Dictionary<string, List<string>> _headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        CancellationTokenSource _cts;
        bool _timedOut, _connected;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null)
        {
        }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public byte[] RawData { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public HTTPRequestStates State { get; internal set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }
        public TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(60);
        public bool IsCookiesEnabled { get; set; } = true;
        public List<BestHTTP.Cookies.Cookie> Cookies { get; set; } = new List<BestHTTP.Cookies.Cookie>();
        public bool DisableCache { get; set; }
        public bool UseStreaming { get; set; }
        public int StreamFragmentSize { get; set; } = 4 * 1024;

        public void AddHeader(string name, string value)
        {
            if (!_headers.TryGetValue(name, out var values))
            {
                _headers[name] = values = new List<string>();
            }
            values.Add(value);
        }

        public void SetHeader(string name, string value)
        {
            _headers[name] = new List<string> { value };
        }

        public void SetRangeHeader(long firstBytePos)
        {
            SetHeader("Range", "bytes=" + firstBytePos + "-");
        }

        internal IEnumerable<KeyValuePair<string, List<string>>> Headers => _headers;

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            Task.Run(() => RunAsync(token));
            return this;
        }

        public void Abort()
        {
            if (State >= HTTPRequestStates.Finished)
            {
                return;
            }
            _cts?.Cancel();
        }

        internal HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new System.Net.Http.HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            foreach (var header in _headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    message.Content ??= new ByteArrayContent(Array.Empty<byte>());
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            var cookies = Cookies.Select(c => c.Name + "=" + c.Value).ToList();
            if (IsCookiesEnabled)
            {
                var jar = s_CookieJar.GetCookieHeader(Uri);
                if (!string.IsNullOrEmpty(jar))
                {
                    cookies.Insert(0, jar);
                }
            }
            if (cookies.Count > 0)
            {
                message.Headers.TryAddWithoutValidation("Cookie", string.Join("; ", cookies));
            }
            if (DisableCache)
            {
                message.Headers.TryAddWithoutValidation("Cache-Control", "no-cache");
            }
            return message;
        }

        internal HttpClient BuildClient()
        {
            var handler = new SocketsHttpHandler
            {
                UseCookies = false,
                ConnectTimeout = ConnectTimeout > TimeSpan.Zero ? ConnectTimeout : System.Threading.Timeout.InfiniteTimeSpan,
                AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
            };
            return new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        }

        internal void KeepCookies(HttpResponseMessage response)
        {
            if (IsCookiesEnabled && response.Headers.TryGetValues("Set-Cookie", out var setCookies))
            {
                foreach (var setCookie in setCookies)
                {
                    try
                    {
                        s_CookieJar.SetCookies(Uri, setCookie);
                    }
                    catch (CookieException)
                    {
                    }
                }
            }
        }

        async Task RunAsync(CancellationToken token)
        {
            HTTPResponse response = null;
            Exception error = null;
            var state = HTTPRequestStates.Finished;
            using (var timeout = new CancellationTokenSource())
            using (var linked = CancellationTokenSource.CreateLinkedTokenSource(token, timeout.Token))
            {
                if (Timeout > TimeSpan.Zero)
                {
                    timeout.CancelAfter(Timeout);
                }
                try
                {
                    Post(() => State = HTTPRequestStates.Processing);
                    HTTPManager.CheckReachable(Uri);
                    using (var client = BuildClient())
                    using (var message = BuildMessage())
                    using (var answer = await client.SendAsync(message, HttpCompletionOption.ResponseContentRead, linked.Token).ConfigureAwait(false))
                    {
                        KeepCookies(answer);
                        var data = await answer.Content.ReadAsByteArrayAsync(linked.Token).ConfigureAwait(false);
                        response = new HTTPResponse(this, answer, data);
                    }
                }
                catch (OperationCanceledException ex)
                {
                    error = ex;
                    state = token.IsCancellationRequested ? HTTPRequestStates.Aborted
                        : ex.InnerException is TimeoutException ? HTTPRequestStates.ConnectionTimedOut
                        : HTTPRequestStates.TimedOut;
                }
                catch (Exception ex)
                {
                    error = ex;
                    state = ex.InnerException is TimeoutException ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
                }
            }
            Post(() =>
            {
                Response = response;
                Exception = state == HTTPRequestStates.Finished ? null : error;
                State = state;
                // The callback runs once per request here, even with UseStreaming set, whereas
                // BestHTTP calls it again for each batch of fragments as they arrive.
                Callback?.Invoke(this, response);
            });
        }

        static void Post(Action action) => EngineLoop.Post(action);

        public object Current => null;

        public bool MoveNext() => State < HTTPRequestStates.Finished;

        public void Reset()
        {
        }

        public void Dispose()
        {
            _cts?.Dispose();
            _cts = null;
            Response?.Dispose();
        }
    }
}
