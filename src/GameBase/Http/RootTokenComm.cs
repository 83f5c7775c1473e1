/*
 * Obtains an auth token for the logged-in user and feeds it into HTTP calls as UniRx observables.
 * GetTokenAsync returns the cached token for the user name when CacheTokens has one; otherwise
 * RefreshTokenAsync requests a new one from TokenManager with the name and password hash, then
 * caches it. GetToken turns that task into an observable delivered on the main thread.
 * InvokeWithToken chains a request onto it, as PostEdnRequest does for an EDN body sent with an
 * auth header.
 */
using Nornerio.Bamboo.Authorization;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Utils;
using System;
using System.Text;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace GameBase.Http
{
    public static class RootTokenComm
    {
        public static TokenManager TokenManager = TokenManager.Create("https://auth.example/token");
        private static TLoginInfo LoginedUser => Components.App.database.LoginUser;
        public static IObservable<string> PostEdnRequest(string url, string body,bool not200Err = true, HttpTimeoutOption timeoutOption = null)
        {
            return InvokeWithToken(token => {
                var header = ObservableHttp.GetAuthHeader(token);
                return ObservableHttp.Post(url, Encoding.UTF8.GetBytes(body), not200Err,timeoutOption, ObservableHttp.ednContentHeader, ObservableHttp.jsonReturnHeader, header);
            });
        }
        public static IObservable<U> InvokeWithToken<U>(Func<string,IObservable<U>> task)  {
            return GetToken().ContinueWith(task);
        }
        public static IObservable<U> InvokeWithToken<T,U>(Func<string,T, IObservable<U>> task,T arg)
        {
            // Captures arg in the continuation so the task receives both the token and that
            // argument.
            return GetToken().ContinueWith(t=>task(t,arg));
        }
        public static Task<string> GetTokenAsync() {
            return GetTokenAsync(LoginedUser);
        }
        public static IObservable<string> GetToken()
        {
            return GetTokenAsync().ToObservable().ObserveOnMainThread();
        }



        /// <summary>
        /// Tokens are keyed by user name in a pool constructed with a 30-minute span.
        /// </summary>
        private static CachePool<string> CacheTokens = new CachePool<string>(TimeSpan.FromMinutes(30));
        public static async Task<string> RefreshTokenAsync(TLoginInfo loginInfo) {
            var token= await TokenManager.Require(loginInfo.userName,loginInfo.PasswordMD5);
            CacheTokens.Add(loginInfo.userName,token);
            return token;
        }
        public async static Task<string> GetTokenAsync(TLoginInfo loginInfo) {
            // An empty user name throws before any cache lookup or token request.
            if (string.IsNullOrEmpty(loginInfo.userName))
            {
                throw new ArgumentException("userName is null or empty");
            }
            if (CacheTokens.TryGet(loginInfo.userName,out string token))
            {
                return token;
            }
            return await RefreshTokenAsync(loginInfo);
        }
    }
}
