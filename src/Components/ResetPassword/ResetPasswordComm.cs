/*
 * Wraps the account service's password-recovery calls as observables. There are two request
 * styles. EDN operation maps, whose :op/name picks the operation, are posted to the single account
 * endpoint. JSON bodies, built by reflection from Request subclasses, go to per-user paths. Both
 * styles funnel into ExcuteHttpRequest, which adds headers, enables cookies, UTF-8 encodes the
 * body and parses the JSON reply into the matching result class. Success is read from each result
 * class's isSucc or fields.
 */
using BestHTTP;
using Robertluo;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Network;
using UniRx;
using GameBase.Http;
using Components.Parsers.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using ThirdParty.Json.LitJson;
using System.Reflection;
using System.Linq;
using Nornerio.Bamboo.Parsers;

namespace Components.ResetPassword
{
    public class ResetPasswordComm
    {
        const string TAG = "#ResetPasswordComm#";

        /// <summary>
        /// Shared by every request in this class: two TimeSpans of 2 s and 5 s. Which limit each
        /// one sets is decided by HttpTimeoutOption.
        /// </summary>
        public static readonly HttpTimeoutOption shortTimeoutOption = new HttpTimeoutOption(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(5));

        /// <summary>
        /// The account and check-code servers: 127.0.0.1 unless the environment variable
        /// ACCOUNT_SERVER names another. The addresses below keep only the paths the code names.
        /// </summary>
        public static string AccountServer = Environment.GetEnvironmentVariable("ACCOUNT_SERVER") ?? "http://127.0.0.1";

        /// <summary>
        /// These URL properties are recomputed from AccountServer on each access, so changing
        /// AccountServer affects every later request.
        /// </summary>
        private static string AccountAPIUrl => AccountServer + "/acc";
        /// <summary>
        /// {0} is filled with VerifyCodeKey.key, the key returned by CreateVerifyCodeKey.
        /// </summary>
        private static string GetVerifyCodePictureUrlFmt => AccountServer + "/vcode/fetch-yzm?key={0}";

        /// <summary>
        /// {0} is the user name, inserted as given. GetBindPhone uses this path with POST and
        /// ResetPasswordByPhone with PUT.
        /// </summary>
        private static string PhoneResetPasswordAPIUrlFmt => AccountServer + "/user-inter/password/{0}";
        /// <summary>
        /// Same per-user pattern: GetPhoneVerifyCode uses POST and CheckPhoneVerifyCode uses PUT on
        /// this path.
        /// </summary>
        private static string PhoneVerifyCodeAPIUrlFmt => AccountServer + "/user-inter/vercode/{0}/mobile-reset-pwd";

        /// <summary>
        /// 通过通行证重置密码。
        /// </summary>
        /// <param name="newPassword"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static IObservable<string> ResetPasswordByToken(string newPassword, string token)
        {
            // Validation throws synchronously at call time, before any observable exists, so
            // callers see these as exceptions rather than OnError.
            if (string.IsNullOrEmpty(newPassword))
            {
                throw new ArgumentException("Not valid", "newPassword");
            }
            if (string.IsNullOrEmpty(token))
            {
                throw new ArgumentException("Not valid", "token");
            }
            // Builds {:op/name :set-password :args ["newPassword"]}, with the password wrapped as
            // a one-element EDN vector.
            var setPassWordEdn = Edn.MapOf(Tuple.Create(EdnHelper.ParseKw("op/name"), EdnHelper.ParseKw("set-password")), Tuple.Create(EdnHelper.ParseKw("args"), EdnHelper.WrapVec(Edn.NewEString(newPassword))));
            string setPasswordData = setPassWordEdn.ToString();

            // Unlike the other operations, this adds the auth header built from the token and
            // emits the reply unparsed, as a string.
            return ObservableHttp.Post(AccountAPIUrl, setPasswordData, true, shortTimeoutOption, ObservableHttp.ednContentHeader, ObservableHttp.jsonReturnHeader, ObservableHttp.GetAuthHeader(token));
        }

        public static IObservable<VerifyCodeKey> CreateVerifyCodeKey()
        {
            // The reply is parsed into VerifyCodeKey, whose key then selects the picture in
            // GetVerifyCodePicture.
            var exp = Edn.Parse("{:op/name :must-with-vercode}");
            return ExcuteEdnRequest<VerifyCodeKey>(AccountAPIUrl, exp, HTTPMethods.Post);
        }

        public static IObservable<Texture2D> GetVerifyCodePicture(VerifyCodeKey verifyCodeKey)
        {
            var respKey = string.Format(GetVerifyCodePictureUrlFmt, verifyCodeKey.key);
            var request = ObservableHttp.CreateHttp(respKey, HTTPMethods.Get, null, null, null, shortTimeoutOption);
            // Switching to the main thread before Select lets the Texture2D be created there. A
            // non-200 status throws inside Select, so it reaches subscribers as OnError carrying
            // the status and body.
            return request.ObserveOnMainThread().Select(resp =>
            {
                if (resp.StatusCode == 200)
                {
                    return resp.DataAsTexture2D;
                }
                else
                {
                    throw new ResponseValidationFailedException(new HttpResponse(resp.StatusCode, resp.Data));
                }
            });
        }

        public static IObservable<CheckVerifyCodeResult> CheckVerifyCode(string inputVerifyCode)
        {
            // Sends {:op/name :check-vercode :args ["input"]}. The reply's valid? and key fill
            // CheckVerifyCodeResult.
            Edn exp = Edn.MapOf(Tuple.Create(EdnHelper.ParseKw("op/name"), EdnHelper.ParseKw("check-vercode"))
                                , Tuple.Create(EdnHelper.ParseKw("args"), EdnHelper.WrapVec(Edn.NewEString(inputVerifyCode))));

            return ExcuteEdnRequest<CheckVerifyCodeResult>(AccountAPIUrl, exp, HTTPMethods.Post);
        }

        public static IObservable<FindPasswordSendEmailResult> SendFindPasswordEmail(string emailAddr)
        {
            // :op/pull names the reply fields wanted. They match FindPasswordSendEmailResult's
            // bind names: message, code and active-time-out.
            Edn exp = Edn.MapOf(Tuple.Create(EdnHelper.ParseKw("op/name"), EdnHelper.ParseKw("find-password"))
                                , Tuple.Create(EdnHelper.ParseKw("op/pull"), Edn.Parse("[:message :code :active-time-out]"))
                                , Tuple.Create(EdnHelper.ParseKw("args"), EdnHelper.WrapVec(Edn.NewEString(emailAddr))));

            return ExcuteEdnRequest<FindPasswordSendEmailResult>(AccountAPIUrl, exp, HTTPMethods.Post);
        }

        public static IObservable<GetBindPhoneResult> GetBindPhone(string userName, string pictureVerifyCode)
        {
            var apiUrl = string.Format(PhoneResetPasswordAPIUrlFmt, userName);
            var request = new GetBindPhoneRequest { pictureVerifyCode = pictureVerifyCode };

            return ExcuteRequest<GetBindPhoneResult>(apiUrl, request, HTTPMethods.Post);
        }

        public static IObservable<GetPhoneVerifyCodeResult> GetPhoneVerifyCode(string userName, string bindPhoneNumber)
        {
            var apiUrl = string.Format(PhoneVerifyCodeAPIUrlFmt, userName);
            var request = new GetPhoneVerifyCodeRequest { phoneNumber = bindPhoneNumber };

            return ExcuteRequest<GetPhoneVerifyCodeResult>(apiUrl, request, HTTPMethods.Post);
        }

        public static IObservable<CheckPhoneVerifyCodeResult> CheckPhoneVerifyCode(string userName, string bindPhoneNumber, string phoneVerifyCode)
        {
            var apiUrl = string.Format(PhoneVerifyCodeAPIUrlFmt, userName);
            var request = new CheckPhoneVerifyCodeRequest { phoneNumber = bindPhoneNumber, phoneVerifyCode = phoneVerifyCode };

            return ExcuteRequest<CheckPhoneVerifyCodeResult>(apiUrl, request, HTTPMethods.Put);
        }

        public static IObservable<ResetPasswordByPhoneResult> ResetPasswordByPhone(string userName, string pictureVerifyCode, string phoneVerifyCode, string newPassword)
        {
            var apiUrl = string.Format(PhoneResetPasswordAPIUrlFmt, userName);
            var request = new ResetPasswordByPhoneRequest { pictureVerifyCode = pictureVerifyCode, phoneVerifyCode = phoneVerifyCode, newPassword = newPassword };

            return ExcuteRequest<ResetPasswordByPhoneResult>(apiUrl, request, HTTPMethods.Put);
        }

        #region inner methods

        /// <summary>
        /// EDN bodies are sent with the EDN content header, while the reply is still requested and
        /// parsed as JSON.
        /// </summary>
        private static IObservable<T> ExcuteEdnRequest<T>(string apiUrl, Edn requestEdn, HTTPMethods httpMethod)
        {
            var headers = new KeyValuePair<string, string>[] { ObservableHttp.ednContentHeader, ObservableHttp.jsonReturnHeader };
            return ExcuteHttpRequest<T>(apiUrl, httpMethod, headers, requestEdn.ToString());
        }

        /// <summary>
        /// The JSON body comes from the request object's CommField-tagged fields through
        /// ToRequestJson.
        /// </summary>
        private static IObservable<T> ExcuteRequest<T>(string apiUrl, Request request, HTTPMethods httpMethod)
        {
            var headers = new KeyValuePair<string, string>[] { ObservableHttp.jsonContentHeader, ObservableHttp.jsonReturnHeader };
            return ExcuteHttpRequest<T>(apiUrl, httpMethod, headers, request.ToRequestJson());
        }

        /// <summary>
        /// Common pipeline for both body styles. A null headers array adds no headers, and a null
        /// requestContent leaves RawData unset, so no body is written.
        /// </summary>
        private static IObservable<T> ExcuteHttpRequest<T>(string apiUrl, HTTPMethods httpMethod, KeyValuePair<string, string>[] headers, string requestContent)
        {
            var commRequest = ObservableHttp.CreateHttp(requestHttp =>
            {
                if (headers != null)
                {
                    headers.ForEach(kv => requestHttp.AddHeader(kv.Key, kv.Value));
                }
                requestHttp.IsCookiesEnabled = true;

                if (requestContent != null)
                {
                    requestHttp.RawData = System.Text.Encoding.UTF8.GetBytes(requestContent);
                }
            }
                                                       , apiUrl, httpMethod, shortTimeoutOption);

            // Parsing runs on whatever thread delivers the response. Only the subscriber's
            // callbacks are moved to the main thread. An exception thrown by JsonSmartParser
            // inside Select reaches the subscriber as OnError.
            return commRequest.Select(httpResp => httpResp.DataAsText).Select<string, T>(JsonSmartParser.Parse<T>)
                              .ObserveOnMainThread();
        }
        #endregion
    }

    #region Request
    public class Request
    {
        /// <summary>
        /// Serializes the public fields that carry CommFieldAttribute, keyed by each attribute's
        /// bind name and holding each field's current value. For example,
        /// CheckPhoneVerifyCodeRequest { phoneNumber = "139", phoneVerifyCode = "4321" } becomes
        /// {"mobile":"139","vercode":"4321"}. Two fields with the same bind name leave only the
        /// last one written.
        /// </summary>
        public virtual string ToRequestJson()
        {
            var dict = new Dictionary<string, object>();

            var fields = GetType().GetFields().Where(x => x.GetCustomAttribute<CommFieldAttribute>() != null);
            fields.ForEach(x =>
            {
                var name = x.GetCustomAttribute<CommFieldAttribute>().GetBindName();

                var value = x.GetValue(this);

                dict[name] = value;
            });

            return JsonMapper.ToJson(dict);
        }
    }

    public class GetBindPhoneRequest : Request
    {
        /// <summary>
        /// Each CommField argument is the JSON key on the wire, not the C# field name.
        /// </summary>
        [CommField("pic-vcode")]
        public string pictureVerifyCode;
    }

    public class GetPhoneVerifyCodeRequest : Request
    {
        [CommField("mobile")]
        public string phoneNumber;
    }

    public class CheckPhoneVerifyCodeRequest : Request
    {
        [CommField("mobile")]
        public string phoneNumber;
        [CommField("vercode")]
        public string phoneVerifyCode;
    }

    public class ResetPasswordByPhoneRequest : Request
    {
        [CommField("pic-vcode")]
        public string pictureVerifyCode;

        [CommField("vercode")]
        public string phoneVerifyCode;

        [CommField("password")]
        public string newPassword;
    }
    #endregion

    /// <summary>
    /// Carries the key from CreateVerifyCodeKey into GetVerifyCodePicture's URL.
    /// </summary>
    [Serializable]
    public class VerifyCodeKey
    {
        [CommField("key")]
        public string key;

    }

    [Serializable]
    public class CheckVerifyCodeResult
    {
        /// <summary>
        /// The server key includes the question mark, as in EDN-style predicate names.
        /// </summary>
        [CommField("valid?", false)]
        public bool valid;

        [CommField("key")]
        public string key;
    }

    [Serializable]
    public class FindPasswordSendEmailResult
    {
        [CommField("message")]
        public string message;

        [CommField("code")]
        public long code;

        /// <summary>
        /// This arrives as a string here, whereas GetPhoneVerifyCodeResult reads active-time-out as
        /// a long.
        /// </summary>
        [CommField("active-time-out")]
        public string activeTimeout;

        /// <summary>
        /// Success only when message is exactly "success". The numeric code is not consulted.
        /// </summary>
        public bool isSucc { get { return message == "success"; } }
    }

    #region Result
    [Serializable]
    public class Result
    {
        [CommField("msg")]
        public string errMsg;

        /// <summary>
        /// Success means the reply had no msg value, so errMsg stayed null. Any msg, even an empty
        /// string, counts as failure. Every phone-flow result inherits this test.
        /// </summary>
        public bool isSucc { get { return errMsg == null; } }
    }

    [Serializable]
    public class GetBindPhoneResult : Result
    {
        [CommField("mobile")]
        public string phoneNumber;
    }

    [Serializable]
    public class GetPhoneVerifyCodeResult : Result
    {
        /// <summary>
        /// Read as a long from active-time-out. The MS suffix comes from the field name alone.
        /// </summary>
        [CommField("active-time-out")]
        public long activeTimeOutMS;
    }

    /// <summary>
    /// Carries no data beyond Result's msg, so callers only check isSucc.
    /// </summary>
    [Serializable]
    public class CheckPhoneVerifyCodeResult : Result
    {

    }

    /// <summary>
    /// Same as the check result: the outcome of the phone reset is read solely from isSucc.
    /// </summary>
    [Serializable]
    public class ResetPasswordByPhoneResult : Result
    {

    }
    #endregion
}
