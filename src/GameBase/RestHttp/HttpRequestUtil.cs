/*
 * Builds and runs HTTP requests as Unity coroutines and fetches session tokens from the SSO
 * service. BuildRequest turns an HttpRequest into a WWW with JSON headers, URL-encoded parameters
 * and a JSON body. ExecuteWWW or Request then waits on it and passes the status and text, or a
 * response, to a callback. The token helpers authenticate with the stored login info and hand the
 * token on as a "nornerio-token" cookie pair. ReqWithCookie attaches that cookie before sending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using GameBase;
using GameBase.Http;
using UnityEngine;
using LitJson;
using WWW = GameBase.Http.WWW;


namespace GameBase.RestHttp {
	public class HttpRequestUtil {
		const string csPutMethod = "PUT";
		const string csDeleteMethod = "DELETE";
		const string csGetMethod = "GET";
		const string csPostMethod = "POST";
		const string SsoUrl = "https://api.sso.example/sso/json/invoke";

		/// <summary>
		/// Writes into the caller's header dictionary when one is given. Any existing Content-Type,
		/// X-HTTP-Method-Override or Cookie key makes Add throw. PUT and DELETE carry their method
		/// in the override header.
		/// </summary>
		static Dictionary<string, string> getGenericHeader(Dictionary<string, string> headers, string method, string cookie) {
			if (null == headers)
				headers = new Dictionary<string, string>();
			headers.Add("Content-Type", "application/json");
			if (SysImport.strIsEqual(csPutMethod, method) || SysImport.strIsEqual(csDeleteMethod, method))
				headers.Add("X-HTTP-Method-Override", method);
			if (!string.IsNullOrEmpty(cookie))
				headers.Add("Cookie", cookie);
			return headers;
		}
	
		public static void RequestAsync(MonoBehaviour exer, HttpRequest request, Action<HttpResponse> callback) {
			// When the runner is missing or disabled nothing is sent and the callback is never
			// called.
			if (exer && exer.enabled)
			{
				WWW www = BuildRequest (request);
				exer.StartCoroutine(ExecuteWWW(www, request.TimeoutSec, callback));
			}
		}

		/// <summary>
		/// The timeout is counted by adding up frame times, so time that passes between frames is
		/// counted. For example, with timeOut 10 the loop gives up on the first frame after more
		/// than 10 s have been added up. With timeOut 0 or less it waits until the request
		/// finishes.
		/// </summary>
		static IEnumerator ExecuteWWW(WWW www, float timeOut, Action<HttpResponse> callback) {
			TextLog.writeLine(TLogType.ltLog, "http request:"+www.url);
			bool usingTimeout = timeOut > 0;
            float time = 0;
            bool isTimeout = false;
			while (!www.isDone) {
                if (usingTimeout && time > timeOut)
                {
                    isTimeout = true;
                    break;
                }
                time += Time.deltaTime;
                yield return null;
            }
            HttpResponse resp = null;
            // On timeout the request is disposed and the callback gets an error response built
            // from a message.
            if (isTimeout)
            {
                www.Dispose();
                resp = new HttpResponse("http request time out.");
            }
            else
            {
                resp = new HttpResponse(www);
            }

			if(callback != null)
				callback(resp);
		}

		public static WWW BuildRequest(HttpRequest request)
		{
			string url = buildUrl(request.Url, request.Parameters);
			Dictionary<string, string> headers = getGenericHeader(request.Headers, request.Method, request.Cookie);
			byte[] bytes = null;
			// A body is only sent for methods other than GET with non-empty Data. The Data is
			// serialised to JSON and encoded with the default encoding.
			if (request.Method != csGetMethod && null != request.Data && request.Data.Count > 0)
				bytes = SysImport.getDefaultEncoding().GetBytes(JsonMapper.ToJson(request.Data));
			return new WWW(url, bytes, headers);
		}

		/// <summary>
		/// Starts the request and wraps it without waiting. Callers yield on the returned response,
		/// as Request does.
		/// </summary>
		public static HttpResponse YieldRequest(HttpRequest request)
		{
			WWW www = BuildRequest (request);
			return new HttpResponse (www);
		}

		static string buildUrl(string url, IDictionary<string, string> parameters) {
            if (null != parameters && parameters.Count > 0)
            {
                HttpUrlEncode he = new HttpUrlEncode();
                foreach (KeyValuePair<string, string> para in parameters)
                    he.addKeyValue(para.Key, para.Value);
				return he.getEncodeUrl(url);
			}
            return url;
		}

         /// <summary>
         /// Joins the pair as "key=value", for example "nornerio-token=abc". A null token gives a
         /// null cookie.
         /// </summary>
         public static IEnumerator GetNORNERIOToken(string username, string password,
                               Action<string> cookieHandler)
        {
			yield return GetNORNERIOToken (username, password, (k, v) => cookieHandler(v == null ? null : k + '=' + v));
        }
	
		/// <summary>
		/// The cookie handler is called even when authentication fails, with a null token.
		/// </summary>
		public static IEnumerator GetNORNERIOToken(string username, string password, Action<string, string> cookieHandler) {
            yield return VerifyUser.Instance.Authenticate(SsoUrl, username, password);
            string token = null;
            if (VerifyUser.Instance.IsAuthenticate(username, password))
                token = VerifyUser.Instance.GetToken(username);
            if (cookieHandler != null)
                cookieHandler("nornerio-token", token);
        }

        /// <summary>
        /// An empty username falls back to the stored login info and its MD5 password. The
        /// coroutine runs on AppController, and onUserToken gets the username used.
        /// </summary>
        public static void GetNORNERIOToken(
				Action<string, KeyValuePair<string, string>> onUserToken,
                string username = null, string password = null)
        {
			if (string.IsNullOrEmpty(username))
            {
                TLoginInfo loginInfo = AppController.Instance.getUserLoginInfo();
                username = loginInfo.userName;
                password = loginInfo.PasswordMD5;
            }
			AppController.Instance.StartCoroutine(
				GetNORNERIOToken(username, password, (k, v) => onUserToken(username, new KeyValuePair<string, string>(k, v))));
        }

		/// <summary>
		/// Stops quietly, without calling the handler, when authentication fails, no token exists
		/// or the one-time password query yields null.
		/// </summary>
		public static IEnumerator GetOncePassword(Action<string> pwdHandler) {
			TLoginInfo loginInfo = AppController.Instance.getUserLoginInfo();
			yield return VerifyUser.Instance.Authenticate(SsoUrl, loginInfo.userName, loginInfo.PasswordMD5);
			if (VerifyUser.Instance.IsAuthenticate(loginInfo.userName, loginInfo.PasswordMD5)) {
				string token = VerifyUser.Instance.GetToken(loginInfo.userName);
				if (token == null)
					yield break;
				IEnumerator it = VerifyUser.Instance.QueryOncePassword(
					SsoUrl, loginInfo.userName, loginInfo.PasswordMD5);
				yield return it;
				// After the nested enumerator has been yielded, Current holds the last value it
				// yielded, which is read as the password string.
				if (it.Current == null)
					yield break;
				string pwd = (string)it.Current;
				if (pwdHandler == null)
					yield break;
				pwdHandler(pwd);
			}
		}

        public static IEnumerator ReqWithCookie(HttpRequest req,
                                                   Action<int, string> callback)
        {
            string cookie = null;
            TLoginInfo loginInfo = AppController.Instance.getUserLoginInfo();
            yield return GetNORNERIOToken(loginInfo.userName, loginInfo.PasswordMD5,
                                                    c => cookie = c);
            // With no cookie the request is not sent, and the callback gets status 403 and null
            // text.
            if (cookie == null) {
                callback(403, null);
                yield break;
            }
            req.Cookie = cookie;
            yield return Request(req, callback);
        }

        public static IEnumerator Request(HttpRequest req,
                                                 Action<int, string> callback)
        {
			HttpResponse response = YieldRequest (req);
			yield return response;
			// Code and text are read before Dispose, so the callback only gets these copied
			// values.
			int code = response.ResponseCode;
			string text = response.Text;
			response.Dispose ();
            if (callback != null)
                callback(code, text);
        }
    }
}
