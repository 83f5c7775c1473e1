using System;
using System.Collections.Generic;
using GameBase.Http;
using UniRx;
using UnityEngine;

namespace Components.QA
{
    public class QAWebComm
    {
        /// <summary>
        /// The chat service every query goes to (scheme, host, port): this machine unless the
        /// QA_CHAT_SERVER environment variable names another (a test or run may also set it).
        /// </summary>
        public static string ChatServer = Environment.GetEnvironmentVariable("QA_CHAT_SERVER") ?? "http://127.0.0.1";
        /// <summary>
        /// {0} is inserted without URL-encoding, so enterUrl must already be escaped.
        /// </summary>
        private const string queryUrl = "/customer/live800/chat-url?enter-url={0}";
        public static IObservable<string> GetChatUrl(string enterUrl)
        {
            // Gets a token first, then queries with it as the auth header.
            return RootTokenComm.GetToken().ContinueWith(token =>
                    ObservableHttp.Get(ChatServer + string.Format(queryUrl, enterUrl), true, new KeyValuePair<string, string>[]
                    {
                        ObservableHttp.GetAuthHeader(token)
                    }))
                .Select(resp => resp.Substring(1, resp.Length - 2));
        }
    }
}
