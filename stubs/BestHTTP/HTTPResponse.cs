// Stand-in for BestHTTP (BestHTTP.HTTPResponse): what System.Net.Http answered, in BestHTTP's shape.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace BestHTTP
{
    public partial class HTTPResponse : IDisposable
    {
        List<byte[]> _fragments;

        internal HTTPResponse(HTTPRequest request, HttpResponseMessage answer, byte[] data)
        {
            Request = request;
            StatusCode = (int)answer.StatusCode;
            Message = answer.ReasonPhrase ?? string.Empty;
            VersionMajor = answer.Version.Major;
            VersionMinor = answer.Version.Minor;
            Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var header in answer.Headers.Concat(answer.Content.Headers))
            {
                var key = header.Key.ToLowerInvariant();
                if (!Headers.TryGetValue(key, out var values))
                {
                    Headers[key] = values = new List<string>();
                }
                values.AddRange(header.Value);
            }
            // The whole body is already read before it is split, unlike BestHTTP, which fills
            // fragments during the download. For example, 10000 bytes with a fragment size of 4096
            // gives fragments of 4096, 4096 and 1808 bytes, all at once.
            if (request.UseStreaming)
            {
                _fragments = new List<byte[]>();
                int size = Math.Max(1, request.StreamFragmentSize);
                for (int at = 0; at < data.Length; at += size)
                {
                    _fragments.Add(data.Skip(at).Take(size).ToArray());
                }
                IsStreamingFinished = true;
            }
            else
            {
                Data = data;
            }
        }

        public HTTPRequest Request { get; }
        public int VersionMajor { get; }
        public int VersionMinor { get; }
        public int StatusCode { get; }
        public string Message { get; }
        public bool IsSuccess => (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304;
        public bool IsStreamed => Request.UseStreaming;
        public bool IsStreamingFinished { get; }
        public Dictionary<string, List<string>> Headers { get; }
        public byte[] Data { get; }

        string _dataAsText;

        public string DataAsText
        {
            get
            {
                if (Data == null)
                {
                    return string.Empty;
                }
                return _dataAsText ??= Encoding.UTF8.GetString(Data);
            }
        }

        public List<string> GetHeaderValues(string name) =>
            Headers.TryGetValue(name.ToLowerInvariant(), out var values) && values.Count > 0 ? values : null;

        public string GetFirstHeaderValue(string name) => GetHeaderValues(name)?.FirstOrDefault();

        public bool HasHeader(string name) => GetHeaderValues(name) != null;

        /// <summary>The fragments not yet taken (all of the body, at the end, in this stand-in).</summary>
        public List<byte[]> GetStreamedFragments()
        {
            var taken = _fragments ?? new List<byte[]>();
            _fragments = new List<byte[]>();
            return taken;
        }

        public void Dispose()
        {
        }
    }
}
