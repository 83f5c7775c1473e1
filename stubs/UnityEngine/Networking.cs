// Stand-in for the Unity engine's web requests (UnityEngine.Networking.UnityWebRequest): hands the request to
// System.Net.Http and ends it on the player's thread (EngineLoop.Post), so a coroutine waiting on it resumes in a frame.
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data = new byte[0];
        public byte[] data => m_Data;
        public string text => Encoding.UTF8.GetString(m_Data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }
    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable { internal byte[] m_Data; public byte[] data => m_Data; public string contentType { get; set; } public void Dispose() { } }
    public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { m_Data = data; } }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbHEAD = "HEAD", kHttpVerbPUT = "PUT";
        static readonly HttpClient s_Client = new HttpClient();

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        /// <summary>
        /// Progress stays 0 until the whole response has arrived and then jumps to 1, and the
        /// handler's data is empty until then. Unity reports progress and bytes while the download
        /// is still running.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data.Length ?? 0);
        readonly System.Collections.Generic.Dictionary<string, string> m_Headers = new System.Collections.Generic.Dictionary<string, string>();
        System.Collections.Generic.Dictionary<string, string> m_ResponseHeaders = new System.Collections.Generic.Dictionary<string, string>();
        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;
        public string GetResponseHeader(string name) => m_ResponseHeaders.TryGetValue(name.ToLowerInvariant(), out var v) ? v : null;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Post(string uri, string postData)
            => new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(WWW.EscapeURL(postData) ?? "")) { contentType = "application/x-www-form-urlencoded" });

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            var msg = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler?.data != null) { msg.Content = new ByteArrayContent(uploadHandler.data); if (uploadHandler.contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType); }
            foreach (var h in m_Headers) if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            var cts = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource();
            s_Client.SendAsync(msg, cts.Token).ContinueWith(async t =>
            {
                byte[] body = null; long code = 0; string err = null; var headers = new System.Collections.Generic.Dictionary<string, string>();
                if (t.IsFaulted || t.IsCanceled) err = t.Exception?.GetBaseException().Message ?? "Request timeout";
                else
                {
                    var resp = t.Result;
                    code = (long)resp.StatusCode;
                    foreach (var h in resp.Headers) headers[h.Key.ToLowerInvariant()] = string.Join(",", h.Value);
                    foreach (var h in resp.Content.Headers) headers[h.Key.ToLowerInvariant()] = string.Join(",", h.Value);
                    body = await resp.Content.ReadAsByteArrayAsync();
                    if (code >= 400) err = $"HTTP/1.1 {code} {resp.ReasonPhrase}";
                }
                EngineLoop.Post(() =>
                {
                    responseCode = code; error = err; m_ResponseHeaders = headers;
                    result = err == null ? Result.Success : code >= 400 ? Result.ProtocolError : Result.ConnectionError;
                    if (downloadHandler != null) { downloadHandler.m_Data = body ?? new byte[0]; downloadHandler.isDone = true; }
                    isDone = true;
                    op.Complete();
                });
            });
            return op;
        }
        [Obsolete] public UnityWebRequestAsyncOperation Send() => SendWebRequest();
        /// <summary>
        /// An empty body in this stub: the request keeps running and still completes normally,
        /// unlike Unity's Abort, which stops it and ends it with an error.
        /// </summary>
        public void Abort() { }
        public void Dispose() { }
    }
}

namespace UnityEngine.Assertions
{
    // Unity's assertions: a failed one logs an assertion error (raiseExceptions off, as in a player build).
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + (userMessage == null ? "" : "\n" + userMessage)) { } }

    public static class Assert
    {
        public static bool raiseExceptions = false;
        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(message + (userMessage == null ? "" : "\n" + userMessage));
        }
        public static void IsTrue(bool condition, string message = null) { if (!condition) Fail("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) Fail("Value was True", message); }
        public static void IsNull(object value, string message = null) { if (!(value == null || value is Object o && o == null)) Fail("Value was not Null", message); }
        public static void IsNotNull(object value, string message = null) { if (value == null || value is Object o && o == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!Equals(expected, actual)) Fail($"Values are not equal.\nExpected: {expected} == {actual}", message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (Equals(expected, actual)) Fail($"Values are equal.\nExpected: {expected} != {actual}", message); }
    }
}
