/*
 * Posts one query as UTF-8 EDN text, with headers chosen by the accept type plus an optional
 * bearer token. It logs the request and the response, and returns the body decoded as UTF-8 once
 * the response validator accepts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Debug;

namespace Nornerio.Bamboo.Pull.Api
{
    internal class PullExecuter
    {
        public Uri Uri { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// The default validator accepts every response, so error statuses come back as body text
        /// unless a stricter validator is set.
        /// </summary>
        public Func<IHttpResponse, bool> ResponseValidator { get; set; } = DefaultResponseValidator;
        public HttpTimeoutOption TimeoutOption { get; set; } = new HttpTimeoutOption(5000, 5000);
        public RequestDelegate RequestDelegate { get; set; }
        public ILogger Logger { get; set; }

        static bool DefaultResponseValidator(IHttpResponse httpResponse)
        {
            return true;
        }

        public async System.Threading.Tasks.Task<string> Execute(AcceptType acceptType, IApiQuery query)
        {
            List<KeyValuePair<string, string>> headers = GetAcceptHeaders(acceptType);
            if (!string.IsNullOrEmpty(Token))
            {
                // Headers are rebuilt on each call, so the Authorization header is added at most
                // once, and a null or empty token sends none.
                headers.Add(new KeyValuePair<string, string>("Authorization", "Bearer " + Token));
            }
            string reqStr = (query.ToEdn()).ToString();
            Logger.Log($"#Pull# Request: {reqStr}");
            byte[] reqBytes = System.Text.Encoding.UTF8.GetBytes(reqStr);
            var response = await RequestDelegate(Uri.ToString(), HttpMethod.Post, reqBytes, headers.ToArray(), null, TimeoutOption);
            string resStr = System.Text.Encoding.UTF8.GetString(response.GetContent());
            // The response is logged before validation, so rejected responses still appear in the
            // log.
            Logger?.Log($"#Pull# Response Status:{response.GetStatusCode()}, Content: {resStr}");
            if (!ResponseValidator(response))
            {
                throw new ResponseValidationFailedException(response);
            }
            return resStr;
        }

        /// <summary>
        /// Requests are always sent as EDN, and only the Accept header follows the type; any other
        /// type throws NotImplementedException. A new list is returned each call because Execute
        /// may append to it.
        /// </summary>
        List<KeyValuePair<string, string>> GetAcceptHeaders(AcceptType acceptType)
        {
            switch (acceptType)
            {
                case AcceptType.Json:
                    return new List<KeyValuePair<string, string>>(){ new KeyValuePair<string, string>("Content-Type", "application/edn"), new KeyValuePair<string, string>("Accept", "application/json") };
                case AcceptType.Edn:
                    return new List<KeyValuePair<string, string>>(){ new KeyValuePair<string, string>("Content-Type", "application/edn"), new KeyValuePair<string, string>("Accept","application/edn") };
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
