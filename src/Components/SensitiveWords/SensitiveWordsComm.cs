/*
 * Sends a piece of text to a sensitive-word server and returns the verdict. SensitiveWordsFilter
 * wraps the text in an EDN map under sensitive/origin and sends it as the sensitive/info operation
 * through the shared PullApiFactory. The request carries a pull pattern for four fields, and the
 * reply is mapped onto SensitiveWordsData. Only status 200 is accepted, and requests use a timeout
 * option of 2 s and 5 s.
 */
using System;
using Components.Parsers.Json;
using GameBase;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Pull.Api;
using Plugins.Utils;
using Robertluo;
using UniRx;
using UnityEngine;

namespace Components.SensitiveWords
{
    /// <summary>
    /// Each CommField key matches one key requested in KW_PULL, which is how the reply fills these
    /// fields.
    /// </summary>
    public class SensitiveWordsData
    {
        [CommField("sensitive/origin")] public string Origin;
        [CommField("sensitive/contains?")] public bool Contains;
        [CommField("sensitive/words")] public string[] SensitiveWords;
        [CommField("sensitive/treated")] public string Treated;
    }

    public class SensitiveWordsComm
    {
        /// <summary>
        /// The server the checks go to: 127.0.0.1 unless the environment variable
        /// SENSITIVE_WORDS_SERVER names another. Read once, when this class is first used.
        /// </summary>
        public static readonly string SensitiveServer =
            Environment.GetEnvironmentVariable("SENSITIVE_WORDS_SERVER") ?? "http://127.0.0.1";

        /// <summary>
        /// Every request made through _apiFactory is resolved against this base URL: the path of
        /// the address the code names, on SensitiveServer.
        /// </summary>
        private static readonly string SensitiveApiUrl =
            new Uri(new Uri(SensitiveServer), new Uri("https://api.example/sensitive-word/").AbsolutePath).ToString();

        /// <summary>
        /// Every call shares this factory; JSON replies are parsed with JsonSmartParser.
        /// </summary>
        private static PullApiFactory _apiFactory = new PullApiFactory(
            SensitiveApiUrl,
            new DebugLogger(),
            HttpProxy.CommDelegate,
            new Accepter(AcceptType.Json, JsonSmartParser.Parser)
        );

        private static readonly HttpTimeoutOption shortTimeoutOption =
            new HttpTimeoutOption(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(5));
        
        private static readonly Edn KW_OP = EdnHelper.ParseKw("sensitive/info");

        private static readonly Edn KW_PULL =
            Edn.Parse("[:sensitive/contains? :sensitive/origin :sensitive/words :sensitive/treated]");

        private static readonly Edn KW_ORIGIN = EdnHelper.ParseKw("sensitive/origin");

        /// <summary>
        /// Any other status, including other 2xx codes such as 204, fails validation.
        /// </summary>
        private static bool RespCode200Validator(IHttpResponse response)
        {
            return response.GetStatusCode() == 200;
        }

        /// <summary>
        /// Example: origin "abc" sends the map {:sensitive/origin "abc"}. ObserveOnMainThread
        /// delivers the result on Unity's main thread, so subscribers may work with scene objects.
        /// </summary>
        public static IObservable<SensitiveWordsData> SensitiveWordsFilter(string origin)
        {
            var requestEdn = EdnHelper.Map(EdnHelper.Pair(KW_ORIGIN, Edn.NewEString(origin)));
            return _apiFactory.Api(KW_OP, KW_PULL, requestEdn).SetResponseValidator(RespCode200Validator)
                .SetTimeout(shortTimeoutOption)
                .Execute<SensitiveWordsData>()
                .ToObservable()
                .ObserveOnMainThread();
        }
    }
}
