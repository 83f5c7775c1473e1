using System;
using Components.ResetPassword;
using Components.Parsers.Json;
using GameBase;
using GameBase.Http;
using Nornerio.Bamboo.Parsers;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Components.Register
{
    /// <summary>
    /// Sends the register popup's requests. The host of every URL it is given is replaced by
    /// ResetPasswordComm.AccountServer (127.0.0.1 unless ACCOUNT_SERVER names another); only the
    /// path is kept.
    /// </summary>
    public class RegisterComm : MonoBehaviour
    {
        public string GameSign;
        public string UDID;
        public string RegisterUrl;
        public string FetchCodeUrl;
        public string AgreementUrl;

        bool m_IsFetchingCode;

        static string ToAccountServer(string url)
        {
            return ResetPasswordComm.AccountServer + new Uri(url).PathAndQuery;
        }

        /// <summary>
        /// Returns false, starting nothing, while a fetch is still running.
        /// </summary>
        public bool RefreshVerifyCode(UnityAction<TCodeData> callback)
        {
            if (m_IsFetchingCode)
            {
                return false;
            }
            m_IsFetchingCode = true;
            var data = new TCodeData();
            ResetPasswordComm.CreateVerifyCodeKey()
                .SelectMany(key => { data.token = key.key; return ResetPasswordComm.GetVerifyCodePicture(key); })
                .Subscribe(texture =>
                {
                    m_IsFetchingCode = false;
                    data.isSucc = true;
                    data.texture = texture;
                    callback(data);
                }, ex =>
                {
                    m_IsFetchingCode = false;
                    data.isSucc = false;
                    callback(data);
                });
            return true;
        }

        /// <summary>
        /// Asks for the agreement text and answers only when it differs from the archived one,
        /// which it then replaces.
        /// </summary>
        public void UpdateUserAgreementVersion(UnityAction<TAgreementData> callback)
        {
            if (string.IsNullOrEmpty(AgreementUrl))
            {
                return;
            }
            ObservableHttp.Get(ToAccountServer(AgreementUrl), true).ObserveOnMainThread().Subscribe(text =>
            {
                var archive = UserAgreementArchive.Instance;
                var changed = text != archive.Agreement;
                archive.Agreement = text;
                callback(new TAgreementData { changed = changed, text = text });
            }, ex => Debug.LogWarning("Agreement: " + ex.Message));
        }

        /// <summary>
        /// A reply that carries "msg" is a refusal with that message; a failed request is one too.
        /// </summary>
        public void Register(TRegisterData data, UnityAction<TRegisterResult> callback)
        {
            data.GameSign = GameSign;
            data.UDID = UDID;
            ObservableHttp.PostJson(ToAccountServer(RegisterUrl), data.ToRequestJson(), false, ResetPasswordComm.shortTimeoutOption)
                .Select(JsonSmartParser.Parse<RegisterReply>)
                .ObserveOnMainThread()
                .Subscribe(reply => callback(new TRegisterResult
                {
                    isSucc = reply.isSucc,
                    message = reply.isSucc ? string.Format(GameMsgBase.csRegSuccHint, data.UserName) : reply.errMsg,
                    userName = data.UserName,
                    password = data.Password,
                }), ex => callback(new TRegisterResult { isSucc = false, message = ex.Message, userName = data.UserName }));
        }

        [Serializable]
        public class RegisterReply : Result
        {
        }
    }
}
