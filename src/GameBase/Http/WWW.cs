/*
 * Wraps a BestHTTP request in a WWW-like object that sends on construction and exposes results
 * once done. The constructor sends a GET, or a POST when data is given, and applies any headers.
 * BestHTTP calls Callback on completion, which stores the response, sets error for failures and
 * flags isDone. The enumerator members forward to the request, so the object can be yielded from a
 * coroutine until the request finishes, and the result accessors return null, empty or -1 while no
 * response has arrived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Debug = DebugWrapper;
using BestHTTP;

namespace GameBase.Http
{
    /// <summary>
    /// WWW
    /// </summary>
    public class WWW : IEnumerator<WWW>
    {
        public WWW(string url, byte[] data = null, Dictionary<string, string> header = null)
        {
            _request = new HTTPRequest(new Uri(url), Callback);
            if (data != null)
            {
                _request.MethodType = HTTPMethods.Post;
                _request.RawData = data;
            }
            if (header != null)
            {
                header.ForEach(h => _request.SetHeader(h.Key, h.Value));
                //// cookie  如果自定义了 关闭BestHttp自动管理策略 不然会直接异常
                string cookie = null;
                if (header.TryGetValue("Cookie",out cookie))
                {
                    _request.IsCookiesEnabled = false;
                }
                
            }
            // The request is sent from the constructor, so there is no separate start call.
            _request.Send();
            isDone = false;
        }

        #region IEnumerator<WWW>

        /// <summary>
        /// Current
        /// </summary>
        public WWW Current
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Current
        /// </summary>
        object IEnumerator.Current
        {
            // Returns null, so a coroutine stepping this enumerator waits a frame per step.
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Always disposes the request, and disposes the response only if one arrived.
            _request.Dispose();
            if (_response != null)
            {
                _response.Dispose();
            }
        }
        
        /// <summary>
        /// MoveNext
        /// </summary>
        /// <returns></returns>
        public bool MoveNext()
        {
            // Delegates to the request's own enumerator, so iteration ends when the request
            // reports that it is finished.
            return _request.MoveNext();
        }
        /// <summary>
        /// Reset
        /// </summary>
        public void Reset()
        {
            _request.Reset();
        }
        #endregion //IEnumerator<WWW>

        /// <summary>
        /// Callback
        /// </summary>
        /// <param name="request"></param>
        /// <param name="response"></param>
        private void Callback(HTTPRequest request, HTTPResponse response)
        {
            // Request states ordered after Finished count as failures and report the exception
            // message. A finished request with a non-success status records its status code and
            // message, and a missing response records a fixed text. error stays null on success,
            // which HttpResponse checks.
            if (request.State > HTTPRequestStates.Finished)
            {
                error = (request.Exception != null) ? request.Exception.Message : "unknown error";
            }
            else if (response != null && !response.IsSuccess)
            {
                error = string.Format("{0} {1}", response.StatusCode, response.Message);
            }
            else if (response == null)
            {
                error = "no response";
            }

            _response = response;
            isDone = true;
        }

        /// <summary>
        /// errorcode (2xx is ok)
        /// </summary>
        public int StatusCode
        {
            get
            {
                if (_response == null)
                {
                    // -1 marks that no response has arrived yet.
                    return -1;
                }
                return _response.StatusCode;
            }
        }
        
        /// <summary>
        /// url
        /// </summary>
        public string url
        {
            get
            {
                return _request.Uri.ToString();
            }
        }
        /// <summary>
        /// bytes
        /// </summary>
        public byte[] bytes
        {
            get
            {
                if (_response == null)
                {
                    return null;
                }
                else
                {
                    return _response.Data;
                }
            }
        }

        /// <summary>
        /// text
        /// </summary>
        public string text
        {
            get
            {
                if (_response == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _response.DataAsText;
                }
            }
        }

        /// <summary>
        /// isDone
        /// </summary>
        public bool isDone
        {
            get;
            private set;
        }

        /// <summary>
        /// responseHeaders
        /// </summary>
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (_response == null || _response.Headers == null)
                {
                    return null;
                }

                // Built from the first response seen, then reused. Multiple values of one header
                // are joined with commas, and lookups ignore case.
                if (this.m_cacheRespHeaders == null)
                {
                    this.m_cacheRespHeaders = _response.Headers.ToDictionary(kv => kv.Key, kv => string.Join(",", kv.Value.ToArray()), StringComparer.OrdinalIgnoreCase);
                }
                return this.m_cacheRespHeaders;
            }
        }

        public UnityEngine.Texture2D texture {
            get {
                if (_response == null) return null;
                return _response.DataAsTexture2D;
            }
        }
        /// <summary>
        /// EscapeURL
        /// </summary>
        public static string EscapeURL(string url)
        {
            // Delegates escaping to Unity's built-in WWW class of the same name.
            return UnityEngine.WWW.EscapeURL(url);
        }

        /// request
        private HTTPRequest _request;
        /// response
        private HTTPResponse _response;
        /// response header (for cpu save.)
        private Dictionary<string, string> m_cacheRespHeaders;
        /// <summary>
        /// error message
        /// </summary>
        public string error;
    }
}
