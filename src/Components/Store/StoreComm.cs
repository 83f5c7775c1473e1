/*
 * Calls the store server to exchange points for game coins: each overload builds an exchange URL
 * for a user with an optional amount, posts it with an auth header and parses the JSON into
 * ExchangeResp, whose IsSuccess needs no error type, the exchanged flag and a balance.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using Components.Parsers.Json;
using GameBase.Http;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Parsers.Exceptions;
using UniRx;

namespace Components.Store
{
    public static class StoreComm
    {
        /// <summary>
        /// The base comes from STORE_SERVER, or the loopback address when unset; only the path of
        /// the literal URI is appended and its host is dropped.
        /// </summary>
        private static readonly string apiUrl = (Environment.GetEnvironmentVariable("STORE_SERVER") ?? "http://127.0.0.1") + new Uri("https://pay.example/rechargeapi").AbsolutePath;

        /// <summary>
        /// 积分兑换游戏币
        /// </summary>
        public static IObservable<ExchangeResp> ExchangeCoinToMoney(string username, long amount, KeyValuePair<string, string> token)
        {
            // A negative amount sends no amount parameter at all.
            var param = amount >= 0
                ? new Dictionary<string, string>
                {
                    {"amount", amount.ToString()}
                }
                : null;
            var url = ObservableHttp.BuildUrl(apiUrl, $"/exchange/{UnityEngine.WWW.EscapeURL(username)}", param);

            return ObservableHttp.PostJson(url, null, JsonSmartParser.Parse<ExchangeResp>, false,
                token);
        }

        /// <summary>
        /// Uses the current user's name and fetches a token first, posting only after the token
        /// arrives.
        /// </summary>
        public static IObservable<ExchangeResp> ExchangeCoinToMoney(long amount)
        {
            var param = amount >= 0
                ? new Dictionary<string, string>
                {
                    {"amount", amount.ToString()}
                }
                : null;
            var url = ObservableHttp.BuildUrl(apiUrl,
                $"/exchange/{UnityEngine.WWW.EscapeURL(App.database.CurrentUsername)}", param);

            return RootTokenComm.GetToken()
                .ContinueWith(token =>
                {
                    return ObservableHttp.Create(url, HTTPMethods.Post, null, true,
                        new[] { ObservableHttp.GetAuthHeader(token) });
                })
                .Select(JsonSmartParser.Parse<ExchangeResp>);
        }
    }

    public class RespWithErrorMsg
    {
        public const string ServerError = "server-error";

        [CommField("error-type")] public string errorType;

        [CommField("error-msg")] public string errorMsg;

        /// <summary>
        /// An empty or missing error type counts as success.
        /// </summary>
        public bool IsSuccess => string.IsNullOrEmpty(errorType);
    }

    public class Balance
    {
        public long money;
        public long coins;
    }

    public class ExchangeResp : RespWithErrorMsg
    {
        [CommField("exchanged?")] public bool exchanged;

        public Balance balance;

        /// <summary>
        /// Declared with new, so code holding an ExchangeResp as RespWithErrorMsg gets the base
        /// check, which ignores exchanged and balance.
        /// </summary>
        public new bool IsSuccess => base.IsSuccess && exchanged && balance != null;
    }
}
