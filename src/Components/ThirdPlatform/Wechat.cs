/*
 * Obtains WeChat login credentials and uses them to look up or create a bound account. On PC, the
 * server supplies an authorization URL. That URL is shown in the in-app browser until it redirects
 * back with a code, which is then exchanged for auth data. On mobile, the ShareSDK user-info
 * callback supplies open id, union id and token directly. The async helpers wrap these calls with
 * a waiting overlay, clearing it on failure before rethrowing.
 */
using System;
using System.Collections;
using System.Web;
using Cheers;
using Cheers.Network;
using cn.sharesdk.unity3d;
using Common;
using Components.Browser;
using Components.Login;
using Components.Share;
using GameBase;
using UniRx;
using UnityEngine;
using Logger = DebugWrapper.Logger;

namespace Components.ThirdPlatform
{
    public class Wechat
    {
        public static IObservable<ThirdLoginComm.AuthData> Auth()
        {
            // PC is checked first, so a build flagged as both PC and mobile takes the QR path.
            if (FeatureConfig.IsPC)
            {
                // 走PC域名登陆, 走web域名登陆，由服务器返回带code的授权链接
                return ThirdLoginComm.GetWechatAuthUrl()
                    .ContinueWith(GetAuthCodeWithQrUrl)
                    .ContinueWith(ThirdLoginComm.GetWechatAuthInfo);
            }
            
            // 移动设备, 走移动设备
            return Observable.Create<ThirdLoginComm.AuthData>((obs) =>
            {
                if (FeatureConfig.IsMobile)
                {
                    // 初始化shareSdk
                    var shareSdk = ShareSDK.Instance;
                    // Events for platforms other than WeChat are ignored; success builds the auth
                    // data from the returned table and completes, while fail and cancel end with a
                    // typed AuthException.
                    ShareSDK.EventHandler authCallback = (int reqId, ResponseState state, PlatformType platform, Hashtable data) =>
                    {
                        if (platform != PlatformType.WeChat)
                        {
                            return;
                        }
                        switch (state)
                        {
                            case ResponseState.Success:
                                var user = new TShareUser(data, () => shareSdk.GetAuthInfo(PlatformType.WeChat));
                                obs.OnNext(new ThirdLoginComm.AuthData()
                                {
                                    OpenId = user.Openid,
                                    UnionId = user.Unionid,
                                    AccessToken = user.Token
                                });
                                obs.OnCompleted();
                                break;
                            case ResponseState.Fail:
                                obs.OnError(new AuthException(AuthException.Type.Fail, "获取微信授权失败"));
                                break;
                            case ResponseState.Cancel:
                                obs.OnError(new AuthException(AuthException.Type.UserCancel, "取消了微信授权操作"));
                                break;
                        }
                    };
                    // Handles only fail and cancel from the separate auth event, which is attached
                    // on Android only.
                    ShareSDK.EventHandler authFailCallback = (int reqId, ResponseState state, PlatformType platform, Hashtable data) =>
                    {
                        if (platform != PlatformType.WeChat)
                        {
                            return;
                        }
                        switch (state)
                        {
                            case ResponseState.Fail:
                                obs.OnError(new AuthException(AuthException.Type.Fail, "获取微信授权失败"));
                                break;
                            case ResponseState.Cancel:
                                obs.OnError(new AuthException(AuthException.Type.UserCancel, "取消了微信授权操作"));
                                break;
                        }
                    };
                    
                    // Handlers are attached before GetUserInfo so a callback raised during the
                    // request is not missed.
                    shareSdk.showUserHandler += authCallback;
                    if (FeatureConfig.IsAndroid)
                    {
                        shareSdk.authHandler += authFailCallback;
                    }
                    shareSdk.GetUserInfo(PlatformType.WeChat);

                    // Disposing the subscription detaches both handlers, so later ShareSDK events
                    // no longer reach this observer.
                    return Disposable.Create(() =>
                    {
                        if (shareSdk != null)
                        {
                            shareSdk.showUserHandler -= authCallback;
                            if (FeatureConfig.IsAndroid)
                            {
                                shareSdk.authHandler -= authFailCallback;
                            }
                        }
                    });
                }

                // Any device that is neither PC nor mobile gets this error as soon as it
                // subscribes.
                obs.OnError(new NotSupportedException("只支持移动设备和PC"));
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Emits the code query parameter once the browser reaches a page whose path matches the
        /// redirect_uri in the QR URL's query; the close button ends with a user-cancel error.
        /// </summary>
        private static IObservable<string> GetAuthCodeWithQrUrl(string qrUrl)
        {
            return Observable.Create<string>((obs) =>
            {
                InnerBrowser.Instance.OpenURL(qrUrl,"请使用微信扫码", "X", () =>
                {
                    obs.OnError(new AuthException(AuthException.Type.UserCancel, "取消了微信授权操作"));
                }, (currentUrl) =>
                {
                    if (string.IsNullOrEmpty(currentUrl))
                    {
                        return;
                    }
                    // Only paths are compared: a redirect path /cb matches a current page
                    // /cb?code=abc, giving abc.
                    var currentUri = new Uri(currentUrl);
                    var redirectUrl = HttpUtility
                        .ParseQueryString(new Uri(qrUrl).Query)
                        .Get("redirect_uri");
                    if (currentUri.LocalPath == new Uri(redirectUrl).LocalPath)
                    {
                        // 走到跳转回来的地址了
                        InnerBrowser.Instance.Close();
                        obs.OnNext(HttpUtility.ParseQueryString(currentUri.Query).Get("code"));
                        obs.OnCompleted();
                    }
                });
                // Nothing to release on dispose; the browser is closed only when the redirect is
                // reached.
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// The Type value lets callers tell a user cancel apart from a real failure.
        /// </summary>
        public class AuthException : Exception
        {
            public enum Type
            {
                UserCancel, Fail
            }

            public Type ExceptionType { get; }

            public AuthException(Type type, string message) : base(message)
            {
                ExceptionType = type;
            }
        }

        /// <summary>
        /// The Type value separates an account with no binding from a failed automatic
        /// registration.
        /// </summary>
        public class BindException : Exception
        {
            public enum Type
            {
                NoBind, AutoRegFail
            }

            public BindException.Type ExceptionType { get; }

            public BindException(BindException.Type type, string message) : base(message)
            {
                ExceptionType = type;
            }
        }

        /// <summary>
        /// Pairs the WeChat credentials with the account lookup result from GetBindAccountAsync.
        /// </summary>
        public struct AccountBindInfo
        {
            public ThirdLoginComm.AuthData WechatUser;
            public TShareActivateResult OAuth;
        }

        /// <summary>
        /// 根据微信授权信息拉取账户信息
        /// </summary>
        public static async System.Threading.Tasks.Task<Wechat.AccountBindInfo> GetBindAccountAsync()
        {
            try
            {
                // Each overlay is cleared before the next one is created, and the catch clears it
                // again before rethrowing.
                Waiting.CreateInstance("正在请求第三方授权，请稍候...");
                // Awaiting the observable gives its last value; Auth emits one value and then
                // completes.
                var wx = await Wechat.Auth();
                Waiting.ClearInstance();
                
                Waiting.CreateInstance("正在查询绑定账号信息，请稍候...");
                var oauth = await ThirdLoginComm.GetOauthInfo(wx.OpenId, wx.UnionId, wx.AccessToken);
                Waiting.ClearInstance();

                return new Wechat.AccountBindInfo()
                {
                    WechatUser = wx,
                    OAuth = oauth
                };
            }
            catch (Exception)
            {
                Waiting.ClearInstance();
                throw;
            }
        }

        public static async System.Threading.Tasks.Task<TShareActivateResult> CreateAccountAsync(string openId, string unionId, string accessToken)
        {
            try
            {
                Waiting.CreateInstance("正在创建账号，请稍候...");
                var bindResult = await ThirdLoginComm.AutoReg(openId, unionId, accessToken);
                Waiting.ClearInstance();
                
                // 注册失败不能处理!
                if (!bindResult.bound)
                {
                    // A request that completes but reports bound as false becomes an AutoRegFail
                    // error carrying the server message, rethrown by the catch after the overlay
                    // is cleared.
                    throw new BindException(BindException.Type.AutoRegFail, bindResult.message);
                }

                return bindResult; // 自动绑定成功
            }
            catch (Exception)
            {
                Waiting.ClearInstance();
                throw;
            }
        }
    }
}
