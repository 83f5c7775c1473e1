/*
 * Wraps a request delegate so bodies are gzip-compressed before sending: GZipData compresses only
 * when a body of at least minGzipSize exists and no Content-Encoding header is present, keeps the
 * result only if smaller, and then adds a gzip Content-Encoding header; otherwise the original
 * body and headers pass through.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BestHTTP.Decompression.Zlib;
using Nornerio.Bamboo.Network;
using TickTask.UI;

namespace Components.Network
{
    public static class RequestDelegateWrapper
    {
        private const string ContentEncodingStr = "Content-Encoding";
        private const string GzipStr = "gzip";

        public static (bool, byte[], KeyValuePair<string, string>[]) GZipData(byte[] data,
            KeyValuePair<string, string>[] headers, int minGzipSize)
        {
            try
            {
                // The header name is compared ignoring case, so a caller's own "content-encoding"
                // header prevents compression.
                if (data != null
                    && data.Length >= minGzipSize
                    && (headers == null || headers.All(kv => !string.Equals(kv.Key, ContentEncodingStr, StringComparison.OrdinalIgnoreCase)))
                )
                {
                    byte[] gzData;
                    using (var mem = new MemoryStream())
                    {
                        using (var compressStream = new GZipStream(mem, CompressionMode.Compress))
                        {
                            compressStream.Write(data, 0, data.Length);
                        }
                        // Read after the GZipStream is disposed so its final bytes are in mem.
                        gzData = mem.ToArray();
                    }

                    // Small bodies can grow, e.g. with the default minimum of 0 a few bytes get
                    // longer after gzip's header and trailer, so they go out uncompressed.
                    if (gzData.Length < data.Length)
                    {
                        var newHeaders = (headers ?? new KeyValuePair<string, string>[] { })
                            .Append(new
                                KeyValuePair<string, string>(ContentEncodingStr, GzipStr))
                            .ToArray();
                        return (true, gzData, newHeaders);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any compression error is logged and the request continues with the uncompressed
                // body.
                DebugWrapper.LogError("Gzip Error: " + ex.Message);
                DebugWrapper.LogException(ex);
            }

            return (false, data, headers);
        }

        /// <summary>
        /// The returned delegate ignores whether compression happened and forwards url, method,
        /// cookies and timeout unchanged.
        /// </summary>
        public static RequestDelegate WrapContentEncodingGzip(this RequestDelegate requestDelegate, int minGzipSize = 0)
        {
            return (string url, HttpMethod method, byte[] data, KeyValuePair<string, string>[] headers,
                KeyValuePair<string, string>[] cookies, HttpTimeoutOption option) =>
            {
                var (gzipSuccess, dataNow, headersNow) = GZipData(data, headers, minGzipSize);
                return requestDelegate(url, method, dataNow, headersNow, cookies, option);
            };
        }
    }
}
