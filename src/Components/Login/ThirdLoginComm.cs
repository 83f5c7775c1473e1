/*
 * Wraps the third-party sign-in HTTP calls under OAuthServer plus "/oauth" as UniRx observables:
 * each method builds a URL with ObservableHttp.BuildUrl and maps the JSON reply with LitJson or
 * JsonSmartParser. GetWechatAuthUrl fetches a login address for provider "weixin",
 * GetWechatAuthInfo trades a code for an openid, unionid and access token, and those three values
 * are what the three-argument GetOauthInfo and AutoReg take.
 */
using System;
using System.Collections.Generic;
using Nornerio.Bamboo.Parsers;

using UniRx;
using LitJson;

using GameBase.Http;

using Components.Share;
using Components.Parsers.Json;

namespace Components.Login
{
	/// <summary>
	/// 第三方登录功能
	/// </summary>
	public static class ThirdLoginComm
	{
		/// <summary>
		/// The sign-in service of the messaging platform's accounts: 127.0.0.1 unless the environment
		/// variable OAUTH_SERVER names another; the address keeps only the path the code names.
		/// </summary>
		public static string OAuthServer = Environment.GetEnvironmentVariable("OAUTH_SERVER") ?? "http://127.0.0.1";
		/// <summary>
		/// Read on each call, so a change to OAuthServer at run time affects every later request.
		/// </summary>
		private static string apiUrl => OAuthServer + "/oauth";

		public static IObservable<TShareActivateResult> GetOauthInfo(string username)
		{
			string url = ObservableHttp.BuildUrl(apiUrl, "/third-info", new Dictionary<string, string> { { "username", username } });
			return ObservableHttp.GetJson(url, (response) => JsonMapper.ToObject<TShareActivateResult>(response));
		}

		public static IObservable<TShareActivateResult> GetOauthInfo(string openId, string unionId, string accessToken)
		{
			string url = ObservableHttp.BuildUrl(apiUrl, "/nornerio-info", new Dictionary<string, string> { { "token", accessToken }, { "openid", openId }, { "unionid", unionId } });
			return ObservableHttp.GetJson(url, (response) => JsonMapper.ToObject<TShareActivateResult>(response));
		}

		/// <summary>
		/// Unlike the lookups, this POSTs the token and ids as a JSON body instead of putting them
		/// in the query string.
		/// </summary>
		public static IObservable<TShareActivateResult> AutoReg(string openId, string unionId, string accessToken)
		{
			string url = ObservableHttp.BuildUrl(apiUrl, "/auto-reg");
			return ObservableHttp.PostJson(url, new Dictionary<string, object> { { "token", accessToken }, { "openid", openId }, { "unionid", unionId } }, (response) => JsonMapper.ToObject<TShareActivateResult>(response), true);
		}

		/// <summary>
		/// Only the url field of the reply is read; GetWechatAuthUrl drops the rest.
		/// </summary>
		private struct ThirdAuthUrlResp
		{
			public string url;
		}

		public static IObservable<string> GetWechatAuthUrl()
		{
			var qArgs = new Dictionary<string, string> { { @"provider", "weixin" } };
			var resp = ObservableHttp.Get(ObservableHttp.BuildUrl(apiUrl, "/third-login-url", qArgs), true);
			return resp.Select(r => JsonMapper.ToObject<ThirdAuthUrlResp>(r).url);
		}

		/// <summary>
		/// CommField names the JSON keys, so the reply's access_token fills AccessToken.
		/// </summary>
		public struct AuthData
		{
			[CommField(@"openid")] public string OpenId;
			[CommField(@"unionid")] public string UnionId;
			[CommField(@"access_token")] public string AccessToken;
		}
		public static IObservable<AuthData> GetWechatAuthInfo(string code)
		{
			var qArgs = new Dictionary<string, string> {
				{ @"code", code }, { @"provider", "weixin" }, { @"open-app", "web" }
			};
			var resp = ObservableHttp.Get(ObservableHttp.BuildUrl(apiUrl, "/third-token-info", qArgs), true);
			return resp.Select(r => JsonSmartParser.Parse<AuthData>(r));
		}
	}
}
