/*
 * Runs a password-recovery flow with three routes: phone SMS, an email link and WeChat. Each step
 * is shown by pushing its view model with isShow true and hidden by pushing the same model type
 * with isShow false. The callbacks inside each model chain to the next step, to another route, or
 * back to login. Remote calls go through ResetPasswordComm observables wrapped by a Waiting
 * indicator that each result or error handler clears, and each outcome is reported to
 * GAImportResetPassword. A static per-user record of the last SMS send lets a re-shown
 * verification view resume its cooldown.
 */
using Common;
using GameBase;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Components.ThirdPlatform;
using System.Threading.Tasks;
using UDebug = UnityEngine.Debug;

namespace Components.ResetPassword
{
    /// <summary>
    /// Step views are driven only through the inherited PushToView, so reopening a step with new
    /// data is done by pushing a fresh model, as the retry paths below do.
    /// </summary>
    public class ResetPasswrodCtrler : SubCtrler
    {
        private const string TAG = "#ResetPasswrodCtrler#";
        /// <summary>
        /// Used to show the login view, to log in after a reset, and to reach its own
        /// UserReportCtrler in CancelResetPassword.
        /// </summary>
        public Components.Login.LoginCtrler loginCtrler;
        public Components.UserReport.UserReportCtrler UserReportCtrler;
        /// <summary>
        /// Static, so it is shared by every controller instance and outlives a single flow; keyed
        /// by user name, written when an SMS code is sent and removed only after a successful phone
        /// reset.
        /// </summary>
        private static Dictionary<string, UserGetPhoneVerifyCodeRecord> userGetPhoneVerifyCodeRecordDict
            = new Dictionary<string, UserGetPhoneVerifyCodeRecord>();

        //找回密码
        public void FindPassword(string userName)
        {
            // Recovery always opens on the phone route; the name, possibly null, only pre-fills
            // the user-name view.
            UserReportCtrler.SetGlobalReportBtnShow(true);
            GAImportResetPassword.StartResetPassword();
            this.ResetPasswordByPhone(userName);
        }

        private void ResetPasswordByEmail()
        {
            // Both phone-route views are closed because the mail route can be entered from either
            // of them.
            this.CloseInpuUserNameView();
            this.CloseInputPhoneVerifyCodeView();
            this.ShowInputMailView();
        }

        private void ResetPasswordByPhone(string userName = null)
        {
            GAImportResetPassword.SwitchToResetByPhone();
            // Closes the mail view because the mail view's OnResetByPhone also leads here.
            this.CloseInputMailView();
            this.ShowInputUserNameView(userName);
        }

        /// <summary>
        /// async void, so every failure of the WeChat route must be handled here. On success the
        /// returned login info goes to LoginEntrance. On failure the login view is shown first; a
        /// user cancel ends quietly, and any other error's message is shown in a message box.
        /// </summary>
        private async void ShowResetPasswordByWechat()
        {
            try
            {
                var token = await this.ResetPasswordByWechat();
                this.loginCtrler.LoginEntrance(token);
            }
            catch(Exception exp)
            {
                ShowLogin(null);
                var rpexp = exp as ResetPasswordException;
                if (rpexp != null &&
                    rpexp.ExceptionType == ResetPasswordException.Type.CancelSetNewPassword)
                {
                    return;
                }
                MessageBox.ShowMessage(exp.Message);
            }
        }

        /// <summary>
        /// Three awaited steps: fetch the WeChat binding and create an account if none is bound,
        /// obtain a token for the WeChat identity, then ask for a new password and build login info
        /// from the account name and that password. The await on SetNewPassword yields the password
        /// sent through OnNext and rethrows whatever reaches OnError, including the cancel
        /// exception.
        /// </summary>
        public async Task<TLoginInfo> ResetPasswordByWechat()
        {
            GAImportResetPassword.WechatStart();
            //Step1. Wechat Auth
            try
            {
                var accountBindInfo = await Wechat.GetBindAccountAsync();
                var wechatUser = accountBindInfo.WechatUser;
                var wechatOAuth = accountBindInfo.OAuth;
                // When not bound, wechatOAuth is replaced by the newly created account, so its
                // username is used for the rest of the flow.
                if (wechatOAuth.bound == false)
                {
                    //wechat account not bound
                    wechatOAuth = await Wechat.CreateAccountAsync(wechatUser.OpenId, wechatUser.UnionId, wechatUser.AccessToken);
                }
                //Step2. Get authorization
                Waiting.CreateInstance("正在获取账号权限，请稍候...");
                string token = await GameBase.Http.RootTokenComm.TokenManager.RequireWithWechat(
                    openId: wechatUser.OpenId, unionId: wechatUser.UnionId, accessToken: wechatUser.AccessToken);
                Waiting.ClearInstance();
                //Setp3. Change password
                string newPassword = await this.SetNewPassword(wechatOAuth.username, token, accountBindInfo.OAuth.bound ? "重置登录密码" : "已为您注册新账号，请设置密码");
                return TLoginInfo.BuildWithPwd(wechatOAuth.username, newPassword);
            }
            catch (Exception)
            {
                // Clears the indicator for failures during the token request as well, then
                // rethrows so the caller decides how to report the error.
                Waiting.ClearInstance();
                throw;
            }
        }

        private void CloseNewPasswordView()
        {
            this.PushToView(new ResetPasswordNewPassword.Model()
            {
                isShow = false,
            });
        }

        /// <summary>
        /// Turns the new-password view into an observable that emits the chosen password once and
        /// completes, or ends with an error. The view is pushed on each subscription, not at call
        /// time.
        /// </summary>
        public IObservable<string> SetNewPassword(string accountName, string token, string title)
        {
            return Observable.Create<string>((obs) =>
            {
                this.PushToView(new ResetPasswordNewPassword.Model()
                {
                    isShow = true,
                    UserName = accountName,
                    Title = title,
                    OnClose = () =>
                    {
                        this.CloseNewPasswordView();
                        // This exception type is what ShowResetPasswordByWechat checks to end the
                        // flow without a message box.
                        obs.OnError(new ResetPasswordException(ResetPasswordException.Type.CancelSetNewPassword, "您取消了设置密码"));
                    },
                    OnNext = async (newPassword) =>
                    {
                        try
                        {
                            // The request uses only the token obtained earlier; the account name
                            // is shown in the view but not sent.
                            Waiting.CreateInstance("正在重置账号密码，请稍候...");
                            await ResetPasswordComm.ResetPasswordByToken(newPassword, token);
                            Waiting.ClearInstance();
                            this.CloseNewPasswordView();
                            obs.OnNext(newPassword);
                            obs.OnCompleted();
                        }
                        catch(Exception exp)
                        {
                            // The wait indicator is cleared here on failure. On success, it is
                            // cleared right after the request returns.
                            Waiting.ClearInstance();
                            // The view is closed on failure too, so a rejected password ends the
                            // WeChat route instead of letting the user retry in place.
                            this.CloseNewPasswordView();
                            obs.OnError(exp);
                        }
                    },
                });
                // Disposing the subscription neither hides the view nor detaches its callbacks.
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Re-shown with isRefresh true and an error tip after a failed lookup; the picture
        /// verification code is refreshed through RefreshVerifyCode.
        /// </summary>
        private void ShowInputUserNameView(string userName = null, bool isRefresh = false, string errorTip = null)
        {
            this.PushToView(new ResetPasswordInputUserName.Model()
            {
                isShow = true,
                isRefresh = isRefresh,
                ErrorTipStr = errorTip,
                OnNext = this.GetBindPhone,
                OnRefreshVerifyCode = this.RefreshVerifyCode,
                OnClose = () =>
                {
                    GAImportResetPassword.CloseResetByPhone(GAImportResetPassword.PhoneStep.InputUserName);
                    this.CloseInpuUserNameView();
                    this.CancelResetPassword();
                },
                OnGoBack = () =>
                {
                    GAImportResetPassword.GoBackFromResetByPhone(GAImportResetPassword.PhoneStep.InputUserName);
                    this.CloseInpuUserNameView();
                    this.ShowLogin();
                },
                OnResetByMail = () =>
                {
                    GAImportResetPassword.SwitchToResetByEmail(GAImportResetPassword.PhoneStep.InputUserName);
                    this.CloseInpuUserNameView();
                    this.ResetPasswordByEmail();
                },
                OnResetByWechat = () =>
                {
                    this.CloseInpuUserNameView();
                    this.ShowResetPasswordByWechat();
                },
                UserName = userName,
            });
        }

        private void CloseInpuUserNameView()
        {
            this.PushToView(new ResetPasswordInputUserName.Model()
            {
                isShow = false,
            });
        }

        /// <summary>
        /// Looks up the phone bound to the user name. If the lookup succeeds, the SMS step opens
        /// with that number. If the server rejects it, the user-name view is shown again with the
        /// server message. A network error leaves the current view as it is and shows the network
        /// tip.
        /// </summary>
        private void GetBindPhone(string userName, string pictureVerifyCode)
        {
            Waiting.CreateInstance("正在获取绑定手机");
            ResetPasswordComm.GetBindPhone(userName, pictureVerifyCode).Subscribe(
                getBindPhoneResult =>
                {
                    Waiting.ClearInstance();
                    if (getBindPhoneResult.isSucc)
                    {
                        GAImportResetPassword.ResetByPhoneNextStepResult(GAImportResetPassword.PhoneStep.InputUserName, true);
                        this.CloseInpuUserNameView();
                        this.ShowInputPhoneVerifyCodeView(userName, pictureVerifyCode, getBindPhoneResult.phoneNumber);
                    }
                    else
                    {
                        GAImportResetPassword.ResetByPhoneNextStepResult(GAImportResetPassword.PhoneStep.InputUserName, false);
                        this.ShowInputUserNameView(userName, true, getBindPhoneResult.errMsg);
                    }
                },
                exp =>
                {
                    GAImportResetPassword.ResetByPhoneNextStepResult(GAImportResetPassword.PhoneStep.InputUserName, false);
                    Waiting.ClearInstance();
                    MessageBox.BadNetworkTips();
                });
        }

        /// <summary>
        /// The cooldown is what remains of the server's code timeout since the last send for this
        /// user, in seconds. Without a record it is 0. A null user name would throw here, because
        /// dictionary keys cannot be null.
        /// </summary>
        private void ShowInputPhoneVerifyCodeView(string userName, string pictureVerifyCode, string bindPhoneNumber, string errorTip = null)
        {
            long cooldown = 0;
            if (userGetPhoneVerifyCodeRecordDict.ContainsKey(userName))
            {
                UserGetPhoneVerifyCodeRecord record = userGetPhoneVerifyCodeRecordDict[userName];
                // Time.time counts seconds since the game started, so records only make sense
                // within one run. Example: timeout 60000 ms, received at 100 s, now 130 s gives 60
                // − 30 = 30. At 200 s it gives −40, because the value is not clamped. The cast
                // truncates, so 29.6 becomes 29.
                cooldown = (long)(TimeSpan.FromMilliseconds(record.cooldownInMS).TotalSeconds - (Time.time - record.receiveInSecond));
            }

            this.PushToView(new ResetPasswordInputSMSVerifyCode.Model()
            {
                isShow = true,
                ErrorTipStr = errorTip,
                OnNext = (phoneVerifyCode) =>
                {
                    // The continuation is only called after the server accepts the code; it swaps
                    // this view for the new-password step and carries every value collected so
                    // far.
                    this.CheckPhoneVerifyCode(userName, pictureVerifyCode, bindPhoneNumber, phoneVerifyCode, () =>
                    {
                        this.CloseInputPhoneVerifyCodeView();
                        this.ShowInputNewPasswordView(userName, pictureVerifyCode, bindPhoneNumber, phoneVerifyCode);
                    });
                },
                OnRefreshPhoneVerifyCode = () =>
                {
                    this.RefreshPhoneVerifyCode(userName, pictureVerifyCode, bindPhoneNumber);
                },
                OnCheckPhoneVerifyCode = (phoneVerifyCode) =>
                {
                },
                OnClose = () =>
                {
                    GAImportResetPassword.CloseResetByPhone(GAImportResetPassword.PhoneStep.InputPhoneVerificationCode);
                    this.CloseInputPhoneVerifyCodeView();
                    this.CancelResetPassword();
                },
                OnGoBack = () =>
                {
                    GAImportResetPassword.GoBackFromResetByPhone(GAImportResetPassword.PhoneStep.InputPhoneVerificationCode);
                    this.CloseInputPhoneVerifyCodeView();
                    this.ShowInputUserNameView(userName);
                },
                OnResetByMail = () =>
                {
                    GAImportResetPassword.SwitchToResetByEmail(GAImportResetPassword.PhoneStep.InputPhoneVerificationCode);
                    this.CloseInputPhoneVerifyCodeView();
                    this.ResetPasswordByEmail();
                },
                OnResetByWechat = () =>
                {
                    this.CloseInputPhoneVerifyCodeView();
                    this.ShowResetPasswordByWechat();
                },
                PhoneNum = bindPhoneNumber,
                CooldownInSecond = cooldown,
            });
        }

        private void CloseInputPhoneVerifyCodeView()
        {
            this.PushToView(new ResetPasswordInputSMSVerifyCode.Model()
            {
                isShow = false,
            });
        }

        /// <summary>
        /// Sends a new SMS code. On success the send time and the server's timeout are stored,
        /// replacing any earlier record, and the view is re-shown so the cooldown restarts from the
        /// full timeout. On failure the record is left unchanged and the view is re-shown with the
        /// server message.
        /// </summary>
        private void RefreshPhoneVerifyCode(string userName, string pictureVerifyCode, string bindPhoneNumber)
        {
            Waiting.CreateInstance("正在获取手机验证码");
            ResetPasswordComm.GetPhoneVerifyCode(userName, bindPhoneNumber).Subscribe(
                getPhoneVerifyCodeResult =>
                {
                    Waiting.ClearInstance();
                    if (getPhoneVerifyCodeResult.isSucc)
                    {
                        GAImportResetPassword.RefreshPhoneVerifyCode(true);
                        var record = new UserGetPhoneVerifyCodeRecord()
                        {
                            cooldownInMS = getPhoneVerifyCodeResult.activeTimeOutMS,
                            receiveInSecond = Time.time,
                        };
                        userGetPhoneVerifyCodeRecordDict[userName] = record;
                        this.ShowInputPhoneVerifyCodeView(userName, pictureVerifyCode, bindPhoneNumber);
                    }
                    else
                    {
                        GAImportResetPassword.RefreshPhoneVerifyCode(false);
                        this.ShowInputPhoneVerifyCodeView(userName, pictureVerifyCode, bindPhoneNumber, getPhoneVerifyCodeResult.errMsg);
                    }
                },
                exp =>
                {
                    GAImportResetPassword.RefreshPhoneVerifyCode(false);
                    Waiting.ClearInstance();
                    MessageBox.BadNetworkTips();
                });
        }

        /// <summary>
        /// On success the view is first re-pushed without an error tip, then onCheckSucc runs. With
        /// the continuation passed in from ShowInputPhoneVerifyCodeView, that hides the view again.
        /// With no continuation the view simply stays open. A rejected code re-shows the view with
        /// the server message.
        /// </summary>
        private void CheckPhoneVerifyCode(string userName, string pictureVerifyCode, string bindPhoneNumber, string phoneVerifyCode, Action onCheckSucc = null)
        {
            Waiting.CreateInstance("正在检查手机验证码");
            ResetPasswordComm.CheckPhoneVerifyCode(userName, bindPhoneNumber, phoneVerifyCode).Subscribe(
                checkPhoneVerifyCodeResult =>
                {
                    Waiting.ClearInstance();
                    if (checkPhoneVerifyCodeResult.isSucc)
                    {
                        GAImportResetPassword.ResetByPhoneNextStepResult(GAImportResetPassword.PhoneStep.InputPhoneVerificationCode, true);
                        this.ShowInputPhoneVerifyCodeView(userName, pictureVerifyCode, bindPhoneNumber);
                        onCheckSucc?.Invoke();
                    }
                    else
                    {
                        GAImportResetPassword.ResetByPhoneNextStepResult(GAImportResetPassword.PhoneStep.InputPhoneVerificationCode, false);
                        this.ShowInputPhoneVerifyCodeView(userName, pictureVerifyCode, bindPhoneNumber, checkPhoneVerifyCodeResult.errMsg);
                    }
                },
                exp =>
                {
                    GAImportResetPassword.ResetByPhoneNextStepResult(GAImportResetPassword.PhoneStep.InputPhoneVerificationCode, false);
                    Waiting.ClearInstance();
                    MessageBox.BadNetworkTips();
                });
        }

        /// <summary>
        /// Uses the same view model type as the WeChat route but sets ErrorTip and no Title. Every
        /// value from the earlier steps is captured so that the final request can be built, and so
        /// the view can be re-shown on failure.
        /// </summary>
        private void ShowInputNewPasswordView(string userName, string pictureVerifyCode, string bindPhoneNumber, string phoneVerifyCode, string errorTip = null)
        {
            this.PushToView(new ResetPasswordNewPassword.Model()
            {
                isShow = true,
                ErrorTip = errorTip,
                OnClose = () =>
                {
                    GAImportResetPassword.CloseResetByPhone(GAImportResetPassword.PhoneStep.InputNewPassword);
                    this.CloseInputNewPasswordView();
                    this.CancelResetPassword();
                },
                OnNext = (newPassword) =>
                {
                    // Calls the five-argument overload that submits the reset, not the
                    // optional-argument one that restarts the phone route.
                    this.ResetPasswordByPhone(userName, pictureVerifyCode, bindPhoneNumber, phoneVerifyCode, newPassword);
                },
                UserName = userName,
            });
        }

        private void CloseInputNewPasswordView()
        {
            this.PushToView(new ResetPasswordNewPassword.Model()
            {
                isShow = false,
            });
        }

        /// <summary>
        /// bindPhoneNumber is not sent; it is kept only for re-showing the view after a rejection.
        /// The picture code, SMS code and new password are all submitted together.
        /// </summary>
        private void ResetPasswordByPhone(string userName, string pictureVerifyCode, string bindPhoneNumber, string phoneVerifyCode, string newPassword)
        {
            Waiting.CreateInstance("正在设置新密码");
            ResetPasswordComm.ResetPasswordByPhone(userName, pictureVerifyCode, phoneVerifyCode, newPassword).Subscribe(
                resetPasswordByPhoneResult =>
                {
                    Waiting.ClearInstance();
                    if (resetPasswordByPhoneResult.isSucc)
                    {
                        GAImportResetPassword.ResetByPhoneNextStepResult(GAImportResetPassword.PhoneStep.InputNewPassword, true);
                        this.CloseInputNewPasswordView();
                        this.ShowResetPasswordSuccTipView(userName, newPassword);
                        // Dropping the record means a later recovery for the same user starts with
                        // no cooldown.
                        userGetPhoneVerifyCodeRecordDict.Remove(userName);
                    }
                    else
                    {
                        GAImportResetPassword.ResetByPhoneNextStepResult(GAImportResetPassword.PhoneStep.InputNewPassword, false);
                        this.ShowInputNewPasswordView(userName, pictureVerifyCode, bindPhoneNumber, phoneVerifyCode, resetPasswordByPhoneResult.errMsg);
                    }
                },
                exp =>
                {
                    GAImportResetPassword.ResetByPhoneNextStepResult(GAImportResetPassword.PhoneStep.InputNewPassword, false);
                    Waiting.ClearInstance();
                    MessageBox.BadNetworkTips();
                });
        }

        /// <summary>
        /// Closing the view cancels the flow. Choosing to log in uses the new password through
        /// LoginAndRememberForever and does not call CancelResetPassword.
        /// </summary>
        private void ShowResetPasswordSuccTipView(string userName, string newPassword)
        {
            this.PushToView(new ResetPasswordSuccByPhoneWindow.Model()
            {
                isShow = true,
                UserName = userName,
                OnClose = () =>
                {
                    this.CloseResetPasswordSuccTipView();
                    this.CancelResetPassword();
                },
                OnLogin = () =>
                {
                    this.Login(userName, newPassword);
                    this.CloseResetPasswordSuccTipView();
                },
            });
        }

        private void CloseResetPasswordSuccTipView()
        {
            this.PushToView(new ResetPasswordSuccByPhoneWindow.Model()
            {
                isShow = false,
            });
        }

        ///////////////////////////////////////////////////邮箱找回密码
        private void ShowInputMailView(bool isRefresh = false, string errorTip = null)
        {
            // The picture-code refresh and check use the same handlers as the phone route;
            // OnCheckVerifyCode receives the observable that CheckPictureVerifyCode returns.
            this.PushToView(new ResetPasswordInputMail.Model()
            {
                isShow = true,
                isRefresh = isRefresh,
                ErrorTipStr = errorTip,
                OnNext = this.CheckVerifyCodeAndSendMail,
                OnRefreshVerifyCode = this.RefreshVerifyCode,
                OnCheckVerifyCode = this.CheckPictureVerifyCode,
                OnClose = () =>
                {
                    GAImportResetPassword.CloseResetByEmail();
                    this.CloseInputMailView();
                    this.CancelResetPassword();
                },
                OnGoBack = () =>
                {
                    GAImportResetPassword.GoBackFromResetByEmail();
                    this.CloseInputMailView();
                    this.ShowLogin();
                },
                OnResetByPhone = () =>
                {
                    this.CloseInputMailView();
                    this.ResetPasswordByPhone();
                },
                OnResetByWechat = () =>
                {
                    this.CloseInputMailView();
                    this.ShowResetPasswordByWechat();
                },
            });
        }

        private void CloseInputMailView()
        {
            this.PushToView(new ResetPasswordInputMail.Model()
            {
                isShow = false,
            });
        }

        /// <summary>
        /// The email is sent only after the picture code is accepted. A wrong code re-shows the
        /// mail view with refresh set and a fixed error text.
        /// </summary>
        private void CheckVerifyCodeAndSendMail(string emailAddr, string pictureVerifyCode)
        {
            this.CheckPictureVerifyCode(pictureVerifyCode).Subscribe(
                isValid =>
                {
                    if (isValid)
                        this.SendEmail(emailAddr);
                    else
                        this.ShowInputMailView(true, "验证码错误");
                },
                exp =>
                {
                    MessageBox.BadNetworkTips();
                });
        }

        /// <summary>
        /// On success the mail view gives way to a tip showing the address and the server's
        /// activeTimeout text. A server rejection re-shows the mail view with the server's message.
        /// </summary>
        private void SendEmail(string emailAddr)
        {
            Waiting.CreateInstance("正在发送重设密码邮件");
            ResetPasswordComm.SendFindPasswordEmail(emailAddr).Subscribe(
                findPasswordSendEmailResult =>
                {
                    Waiting.ClearInstance();
                    if (findPasswordSendEmailResult.isSucc)
                    {
                        GAImportResetPassword.ResetByEmailNextStepResult(true);
                        this.CloseInputMailView();
                        this.ShowSendEmailSuccView(emailAddr, findPasswordSendEmailResult.activeTimeout);
                    }
                    else
                    {
                        GAImportResetPassword.ResetByEmailNextStepResult(false);
                        this.ShowInputMailView(true, findPasswordSendEmailResult.message);
                    }
                },
                exp =>
                {
                    GAImportResetPassword.ResetByEmailNextStepResult(false);
                    Waiting.ClearInstance();
                    MessageBox.BadNetworkTips();
                });
        }

        private void ShowSendEmailSuccView(string emailAddr, string effectTime)
        {
            this.PushToView(new ResetPasswordOpenMailTip.Model()
            {
                isShow = true,
                MailAddr = emailAddr,
                EffectTime = effectTime,
                OnClose = () =>
                {
                    this.CloseSendEmailSuccView();
                    this.CancelResetPassword();
                },
                OnGotoMail = () =>
                {
                    this.CloseSendEmailSuccView();
                    this.CancelResetPassword();
                    var url = this.GetEmailLoginUrl(emailAddr);
                    if (url != null)
                        Application.OpenURL(url);
                }
            });
        }

        private void CloseSendEmailSuccView()
        {
            this.PushToView(new ResetPasswordOpenMailTip.Model()
            {
                isShow = false,
            });
        }

        /// <summary>
        /// Two requests run in sequence: a new verification key is created, then the picture for it
        /// is fetched and placed on the supplied RawImage. A failure is always reported on the mail
        /// view, even when the refresh came from the user-name view.
        /// </summary>
        private void RefreshVerifyCode(RawImage verifyCodeImg)
        {
            Waiting.CreateInstance("正在刷新图形验证码");
            ResetPasswordComm.CreateVerifyCodeKey()
                .Then(ResetPasswordComm.GetVerifyCodePicture)
                .Subscribe(
                verifyCodeTexture2D =>
                {
                    GAImportResetPassword.RefreshImageVerifyCode(true);
                    Waiting.ClearInstance();
                    verifyCodeImg.texture = verifyCodeTexture2D;
                },
                exp =>
                {
                    GAImportResetPassword.RefreshImageVerifyCode(false);
                    Waiting.ClearInstance();
                    this.ShowInputMailView(true, "验证码刷新异常，请检查网络！");
                });
        }

        /// <summary>
        /// The Waiting indicator appears as soon as this is called, not on subscription, and is
        /// cleared in both the result branch and the error branch.
        /// </summary>
        private IObservable<bool> CheckPictureVerifyCode(string pictureVerifyCode)
        {
            Waiting.CreateInstance("正在校验图形验证码");
            return ResetPasswordComm.CheckVerifyCode(pictureVerifyCode)
                .DoOnError((exp) =>
                {
                    Waiting.ClearInstance();
                    MessageBox.BadNetworkTips();
                })
                .Select((checkVerifyCodeResult) =>
                {
                    Waiting.ClearInstance();
                    return (checkVerifyCodeResult.valid);
                });
        }

        /// <summary>
        /// On the first login entrance the login view is shown again. Otherwise only the global
        /// report button is hidden, and that button was turned on in FindPassword.
        /// </summary>
        private void CancelResetPassword()
        {
            if (AppController.Instance.FirstLoginEntrance)
            {
                this.ShowLogin();
                return;
            }
            this.loginCtrler.UserReportCtrler.SetGlobalReportBtnShow(false);
        }

        private void ShowLogin(string username = null)
        {
            this.loginCtrler.ShowLogin(username);
        }

        private void Login(string userName, string password)
        {
            this.loginCtrler.LoginAndRememberForever(userName, password);
        }

        private string GetEmailLoginUrl(string emailAddr)
        {
            if (!emailAddr.Contains("@"))
                return null;
            var domain = emailAddr.Split('@')[1];
            var emailHosts = new string[]{"163.com", "qq.com", "126.com", "hotmail.com", "sina.com",
                "yahoo.cn", "189.cn", "yeah.net" };
            var emailHostsLoginUrl = new Dictionary<string, string>()
            {
                {"139.com", "https://mail.10086.cn" },
                {"gmail.com", "https://www.gmail.com" },
            };
            if (emailHosts.Contains(domain))
                return "https://mail." + domain;
            if (emailHostsLoginUrl.ContainsKey(domain))
                return emailHostsLoginUrl[domain];
            return null;
        }
    }

    /// <summary>
    /// receiveInSecond holds Time.time when a code was sent, and cooldownInMS holds the server
    /// timeout; ShowInputPhoneVerifyCodeView derives the remaining seconds from these two fields.
    /// </summary>
    public class UserGetPhoneVerifyCodeRecord
    {
        public float receiveInSecond = 0;
        public long cooldownInMS = 0;
    }

    /// <summary>
    /// Carries a kind alongside the message so callers can tell a user cancel apart from real
    /// failures. Inside this class the nested enum named Type hides System.Type.
    /// </summary>
    public class ResetPasswordException : Exception
    {
        public Type ExceptionType { get; }

        public ResetPasswordException(Type type, string message = null) : base(message)
        {
            this.ExceptionType = type;
        }

        public enum Type
        {
            CancelSetNewPassword,
        }
    }
}
