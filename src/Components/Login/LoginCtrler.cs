/*
 * Drives the whole login flow. It chooses how to authenticate at startup: reuse an online session,
 * use a saved PC password, or use a WeChat-bound account that must set a new password. If none
 * applies, it shows the login form. Input from the form, registration and both WeChat paths all
 * end in LoginEntrance, which runs Auth and then asks AppController to sync data, passing along
 * whether the user changed. On PC, the static curLoginInfo holds what the form last entered, and
 * UpdateLoginInfo reads it after a successful Auth to write or delete the archived saved-password
 * entry for that user.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Components.Register;
using Components.ResetPassword;
using Components.Share;
using Components.UserReport;
using GameBase;
using GameBase.Http;
using Nornerio.Bamboo.Authorization;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.UniReport;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Components.Login
{
	public class LoginCtrler : SubCtrler
	{
		/// <summary>
		/// Every read goes through App.gameArchive, so edits made to this set persist only once
		/// SaveUserLoginInfoSet is called.
		/// </summary>
		private static UserLoginInfoSet localLoginInfoSet
		{
			get
			{
				return App.gameArchive.LoginInfoSet;
			}
		}

		/// <summary>
		/// On PC, the prefilled name is the archived last PC user if set, otherwise the argument,
		/// otherwise the last login's name; the saved entry then decides autofill. On other
		/// platforms the argument is passed unchanged, even when null, so the last-login fallback
		/// in username2 is not used there.
		/// </summary>
		public void ShowLogin(string username = null)
		{
			string username2 = ((username == null) ? App.gameArchive.LastLoginInfo.userName : username);
			if (FeatureConfig.IsPC)
			{
				if (!string.IsNullOrEmpty(App.gameArchive.LoginInfoSet.userName))
				{
					username2 = App.gameArchive.LoginInfoSet.userName;
				}
				this.RefreshLoginViewWithUserLoginInfo(username2);
			}
			else
			{
				this.ShowLoginView(username, "", false, false);
			}
			this.UserReportCtrler.SetGlobalReportBtnShow(true);
		}

		/// <summary>
		/// Routes are tried in order: a valid online user reuses LastLoginInfo; on PC, an unexpired
		/// saved password logs in automatically and the outcome goes to analytics; with no
		/// remembered name the form is shown; otherwise the WeChat binding is tried. Being async
		/// void, callers cannot await it.
		/// </summary>
		public async void HandleUserLogin()
		{
			if (App.gameArchive.hasValidOnlineUser())
			{
				this.LoginEntrance(App.gameArchive.LastLoginInfo);
			}
			else if (FeatureConfig.IsPC)
			{
				string pcLastUserName = App.gameArchive.LoginInfoSet.userName;
				TLoginInfo? savedLoginInfo = this.GetLoginInfo(pcLastUserName);
				if (savedLoginInfo != null)
				{
					this.LoginEntrance(savedLoginInfo.Value);
					GAImportLogin.PCAutoLogin(true);
				}
				else
				{
					this.ShowLogin(null);
					GAImportLogin.PCAutoLogin(false);
				}
			}
			else if (string.IsNullOrEmpty(App.gameArchive.LastLoginInfo.userName))
			{
				this.ShowLogin(null);
			}
			else
			{
				// This path requires an already bound WeChat account: it gets a token from the
				// WeChat credentials, then makes the user set a new password, which is used to log
				// in. Every failure, including an unbound account, returns to the form with the
				// last name; only a cancelled password dialog shows no message.
				try
				{
					ThirdPlatform.Wechat.AccountBindInfo bindInfo = await ThirdPlatform.Wechat.GetBindAccountAsync();
					ThirdLoginComm.AuthData wechat = bindInfo.WechatUser;
					TShareActivateResult oauth = bindInfo.OAuth;
					if (!oauth.bound)
					{
						throw new ThirdPlatform.Wechat.BindException(ThirdPlatform.Wechat.BindException.Type.NoBind, oauth.message);
					}
					// The spinner is cleared right after the token call and again in catch, so a
					// throwing token call never leaves it on screen.
					Waiting.CreateInstance("正在获取账号权限，请稍候...");
					string userToken = await RootTokenComm.TokenManager.RequireWithWechat(wechat.OpenId, wechat.UnionId, wechat.AccessToken);
					Waiting.ClearInstance();
					string password = await Observable.GetAwaiter<string>(this.resetPasswrodCtrler.SetNewPassword(bindInfo.OAuth.username, userToken, "请设置登录密码"));
					this.LoginEntrance(TLoginInfo.BuildWithPwd(bindInfo.OAuth.username, password));
				}
				catch (Exception exception)
				{
					Waiting.ClearInstance();
					this.ShowLogin(App.gameArchive.LastLoginInfo.userName);
					ResetPasswordException ex = exception as ResetPasswordException;
					if (ex == null || ex.ExceptionType != ResetPasswordException.Type.CancelSetNewPassword)
					{
						MessageBox.ShowMessage(exception.Message, null, null);
					}
				}
			}
		}

		/// <summary>
		/// The previous user is read before Auth, because a successful token sync replaces
		/// App.database.LoginUser. Example: old "a" and new "b" gives changeUser true, while an
		/// empty old user gives false. Data sync runs only when Auth returns true.
		/// </summary>
		public async void LoginEntrance(TLoginInfo loginInfo)
		{
			string oldUser = App.database.LoginUser.userName;
			bool userIsValid = !string.IsNullOrEmpty(oldUser);
			bool changeUser = userIsValid && oldUser != loginInfo.userName;
			if (await this.Auth(loginInfo))
			{
				await AppController.Instance.SyncDataAfterLogin(oldUser, changeUser);
			}
		}

		/// <summary>
		/// Returns true only if SyncUserToken finishes without throwing. A failure is unwrapped one
		/// InnerException level and classified: auth failures, network exceptions and socket errors
		/// count as network errors (timeouts separately), and anything else is an unknown error
		/// that is also written to the exception log. The finally block always clears the spinner
		/// and logs the outcome.
		/// </summary>
		private async Task<bool> Auth(TLoginInfo loginInfo)
		{
			TextLog.writeLine(TLogType.ltLogForce, "#LoginCtrler#LoginEntrance, user: " + loginInfo.userName);
			TLoginResult loginResult = TLoginResult.lrSuccess;
			string msg = string.Empty;
			try
			{
				Waiting.CreateInstance("正在登录……");
				await App.dataUpdater.SyncUserToken(loginInfo);
				this.OnAuthSuccess();
			}
			catch (Exception ex)
			{
				Exception cause = ex.InnerException ?? ex;
				msg = cause.Message;
				loginResult = TLoginResult.lrUnknownError;
				AuthFailedException authFailure = cause as AuthFailedException;
				if (authFailure != null)
				{
					loginResult = TLoginResult.lrNetError;
					// Only a wrong-credential rejection clears the saved entry for the MD5 just
					// tried, so a stale remembered password stops being autofilled.
					if (authFailure.Error == ErrorReason.InvalidCredential)
					{
						msg = "用户名或密码错误，请重试！";
						this.CleanErrorLocalPassword(loginInfo.userName, loginInfo.PasswordMD5);
					}
					else if (authFailure.Error == ErrorReason.NotProvidedCredential)
					{
						msg = "用户名或密码为空，请检查输入！";
					}
					else if (authFailure.Error == ErrorReason.LockedUser)
					{
						msg = "多次登录失败，账号已被临时禁止登录！";
					}
					else
					{
						// Other rejection reasons show the server response code so distinct
						// failures stay distinguishable.
						msg = string.Format("登录认证失败（{0}），请稍后再试！", authFailure.ResponseCode);
					}
				}
				else
				{
					NetworkException networkFailure = cause as NetworkException;
					if (networkFailure != null)
					{
						loginResult = TLoginResult.lrNetError;
						if (networkFailure.Error == NetworkError.Timeout)
						{
							loginResult = TLoginResult.lrTimeOut;
							msg = "连接服务器超时，请检查网络状况！";
						}
						else
						{
							msg = "网络异常，请检查网络状况！";
						}
					}
					else
					{
						System.Net.Sockets.SocketException socketFailure = cause as System.Net.Sockets.SocketException;
						if (socketFailure == null)
						{
							msg = "未知错误，请联系客服！";
							TextLog.writeLine(TLogType.ltException, "登录异常！Exception：" + cause.ToString());
						}
						else
						{
							loginResult = TLoginResult.lrNetError;
							msg = this.SocketErrorToDisplayString(socketFailure.SocketErrorCode) + "，请检查网络状况；如果确认本地网络正常，请联系客服！";
						}
					}
				}
				// Shown for every failure. Its callback calls ActiveLoginView, which reopens the
				// form only when it is not already open; that is the case after an automatic or
				// WeChat login, which never showed it.
				ConfirmationBox.ShowMessage(msg, delegate(bool isConfirm, object data)
				{
					this.ActiveLoginView();
				}, ConfirmationBoxButtons.Yes, null, ButtonLayoutType.OKButtonOnRight);
				// Reports the original exception ex rather than the unwrapped cause, so the full
				// chain reaches the report.
				App.uniReport.Log(string.Format("LoginError, User:{0}, Exception:{1}", loginInfo.userName, ex), Severity.Error);
			}
			finally
			{
				Waiting.ClearInstance();
				TextLog.writeLine(TLogType.ltLogForce, string.Format("{0}LoginEntrance, user:{1}, result:{2}, msg:{3}", new object[]
				{
					LoginCtrler.TAG,
					loginInfo.userName,
					loginResult,
					msg
				}));
			}
			return loginResult == TLoginResult.lrSuccess;
		}

		/// <summary>
		/// Only five socket errors get dedicated text; any other code falls back to a generic text
		/// containing the enum name, e.g. TimedOut appears in parentheses.
		/// </summary>
		private string SocketErrorToDisplayString(System.Net.Sockets.SocketError socketError)
		{
			if (socketError == System.Net.Sockets.SocketError.NetworkDown)
			{
				return "网络不可用";
			}
			if (socketError == System.Net.Sockets.SocketError.ConnectionRefused)
			{
				return "连接被拒绝";
			}
			if (socketError == System.Net.Sockets.SocketError.ConnectionAborted)
			{
				return "连接被终止";
			}
			if (socketError == System.Net.Sockets.SocketError.NetworkUnreachable)
			{
				return "无法连接到服务器";
			}
			if (socketError == System.Net.Sockets.SocketError.HostNotFound)
			{
				return "域名解析失败";
			}
			return "未知网络异常（" + socketError.ToString() + "）";
		}

		/// <summary>
		/// Closes the form before UpdateLoginInfo persists credentials, then hands the archive the
		/// login user the token sync has just set.
		/// </summary>
		private void OnAuthSuccess()
		{
			GAImportBase.FirstLoginEntrance();
			GAImportLogin.SetLoginTypeDimension(GAImportLogin.LoginType.NormalLogin);
			this.CloseLoginView();
			this.UpdateLoginInfo();
			App.gameArchive.onLogined(this.LoginInfo);
		}

		private TLoginInfo LoginInfo
		{
			get
			{
				return App.database.LoginUser;
			}
		}

		/// <summary>
		/// Fixed game sign passed to the registration scene.
		/// </summary>
		private string defaultGameSign
		{
			get
			{
				return "3DPDK";
			}
		}

		/// <summary>
		/// Opens the registration scene with its service endpoints and subscribes the three
		/// handlers; the scene is closed again only in the cancel or completion handler.
		/// </summary>
		public void requireRegister()
		{
			this.CloseLoginView();
			NewRegisterScenes result = NewRegisterScenes.createRegister(this.defaultGameSign, SysUtils.getUDID(), "http://api.game-portal.example/acc/json/invoke", "http://www.game-portal.example/guide/registration-agreement.txt", "http://api.game-portal.example/vcode/fetch-yzm");
			result.StartEvents.AddListener(new UnityAction<NewRegisterScenes>(this.didRegisterStart));
			result.CancelEvents.AddListener(new UnityAction<NewRegisterScenes>(this.didRegisterCancel));
			result.CompletionEvents.AddListener(new UnityAction<NewRegisterScenes, TRegAction, TRegisterResult>(this.didRegisterComplete));
		}

		public void didRegisterStart(NewRegisterScenes sender)
		{
		}

		public void didRegisterCancel(NewRegisterScenes sender)
		{
			NewRegisterScenes.closeRegister(sender);
			this.ShowLogin(null);
		}

		/// <summary>
		/// Only a successful registration whose action is auto-login logs in directly; any other
		/// outcome, including success without auto-login, returns to the form.
		/// </summary>
		public void didRegisterComplete(NewRegisterScenes sender, TRegAction action, TRegisterResult result)
		{
			NewRegisterScenes.closeRegister(sender);
			if (result.isSucc)
			{
				GAImportBase.RegisterSucc();
				if (action == TRegAction.raAutoLogin)
				{
					this.LoginEntrance(TLoginInfo.BuildWithPwd(result.userName, result.password));
					return;
				}
			}
			this.ShowLogin(null);
		}

		/// <summary>
		/// Each call pushes a complete new model, so the view's state is replaced, not merged. The
		/// remember-password callback captures isSavePwd: unticking reshows the form with an empty
		/// password, and ticking asks for confirmation, where declining also clears the password.
		/// </summary>
		private void ShowLoginView(string userName = "", string password = "", bool isSavePwd = false, bool playEffect = false)
		{
			this.isViewActiving = true;
			LoginCtrler.curLoginInfo.isSavePwd = isSavePwd;
			this.PushToView(new LoginView.Model
			{
				isShow = true,
				isPC = FeatureConfig.IsPC,
				userName = userName,
				password = password,
				isRemberPassword = isSavePwd,
				onRemberPassword = delegate(string confirmMsg, string name, string pwd)
				{
					// Analytics receives the state after the toggle, the inverse of the current
					// flag.
					GAImportLogin.PCRememberPasswordTick(!isSavePwd);
					if (isSavePwd)
					{
						this.ShowLoginView(name, "", false, false);
					}
					else
					{
						ConfirmationBox.ShowMessage(confirmMsg, delegate(bool isConfirm, object _)
						{
							if (!isConfirm)
							{
								pwd = string.Empty;
							}
							this.ShowLoginView(name, pwd, isConfirm, false);
						}, ConfirmationBoxButtons.YesClose, null, ButtonLayoutType.OKButtonOnRight);
					}
				},
				onLogin = new Action<string, string, string>(this.OnLogin),
				onResetPassword = new Action<string>(this.OnResetPassword),
				onRegister = new Action(this.OnRegister),
				onRegisterWithWechat = new Action(this.OnRegisterWithWechat),
				onClose = new Action(this.OnClose),
				onEditUserName = new Action<string>(this.RefreshLoginViewWithUserLoginInfo),
				onEditPassword = delegate()
				{
					// Once the password field is edited, the asterisks no longer stand for a saved
					// hash, so OnLogin must use the typed text.
					LoginCtrler.curLoginInfo.isAutoFillPassword = false;
				},
				playAutoFillEffect = playEffect
			});
		}

		/// <summary>
		/// Also hides the global report button, the counterpart of ShowLogin showing it.
		/// </summary>
		private void CloseLoginView()
		{
			this.isViewActiving = false;
			this.PushToView(new LoginView.Model
			{
				isShow = false
			});
			this.UserReportCtrler.SetGlobalReportBtnShow(false);
		}

		/// <summary>
		/// On PC, an autofilled field holds only asterisks, so the saved MD5 for that user is used
		/// and the plaintext emptied; otherwise only the typed plaintext counts and is kept in
		/// curLoginInfo for UpdateLoginInfo. Plaintext wins over MD5; with neither, the user is
		/// prompted for a password.
		/// </summary>
		private void OnLogin(string userName, string password = "", string passwordMd5 = "")
		{
			GAImportLogin.NormalLogin();
			LoginCtrler.curLoginInfo.userName = userName;
			if (FeatureConfig.IsPC)
			{
				if (LoginCtrler.curLoginInfo.isAutoFillPassword)
				{
					passwordMd5 = LoginCtrler.localLoginInfoSet.userLoginInfos[userName].pwdMD5;
					LoginCtrler.curLoginInfo.password = string.Empty;
					password = string.Empty;
				}
				else
				{
					passwordMd5 = string.Empty;
					LoginCtrler.curLoginInfo.password = password;
				}
			}
			if (!string.IsNullOrEmpty(password))
			{
				this.LoginEntrance(TLoginInfo.BuildWithPwd(userName, password));
			}
			else if (!string.IsNullOrEmpty(passwordMd5))
			{
				this.LoginEntrance(TLoginInfo.BuildWithPwdMD5(userName, passwordMd5));
			}
			else
			{
				MessageBox.ShowMessage("请输入登录密码", null, null);
			}
		}

		private void OnResetPassword(string userName)
		{
			this.CloseLoginView();
			this.resetPasswrodCtrler.FindPassword(userName);
		}

		private void OnRegister()
		{
			this.CloseLoginView();
			this.requireRegister();
			GAImportLogin.Register();
		}

		/// <summary>
		/// Unlike the WeChat path in HandleUserLogin, an unbound WeChat user first gets a new
		/// account created. The prompt depends on the original bind result, while the username
		/// comes from oauth, which after creation is the new account's result. Failures and
		/// cancellation are handled as in HandleUserLogin.
		/// </summary>
		private async void OnRegisterWithWechat()
		{
			try
			{
				ThirdPlatform.Wechat.AccountBindInfo bindInfo = await ThirdPlatform.Wechat.GetBindAccountAsync();
				ThirdLoginComm.AuthData wechat = bindInfo.WechatUser;
				TShareActivateResult oauth = bindInfo.OAuth;
				if (!oauth.bound)
				{
					TShareActivateResult result = await ThirdPlatform.Wechat.CreateAccountAsync(wechat.OpenId, wechat.UnionId, wechat.AccessToken);
					oauth = result;
				}
				Waiting.CreateInstance("正在获取账号权限，请稍候...");
				string userToken = await RootTokenComm.TokenManager.RequireWithWechat(wechat.OpenId, wechat.UnionId, wechat.AccessToken);
				Waiting.ClearInstance();
				bool wechatUserBinded = bindInfo.OAuth.bound;
				string password = await Observable.GetAwaiter<string>(this.resetPasswrodCtrler.SetNewPassword(oauth.username, userToken, (!wechatUserBinded) ? "注册成功，请设置密码" : "您已注册，请重置密码"));
				this.LoginEntrance(TLoginInfo.BuildWithPwd(oauth.username, password));
			}
			catch (Exception exception)
			{
				Waiting.ClearInstance();
				this.ShowLogin(null);
				ResetPasswordException ex = exception as ResetPasswordException;
				if (ex == null || ex.ExceptionType != ResetPasswordException.Type.CancelSetNewPassword)
				{
					MessageBox.ShowMessage(exception.Message, null, null);
				}
			}
		}

		/// <summary>
		/// Closing the form cancels the whole login through AppController instead of only hiding
		/// the view.
		/// </summary>
		private void OnClose()
		{
			this.CloseLoginView();
			AppController.Instance.RequestCancelLogin();
			GAImportLogin.CloseLogin();
		}

		/// <summary>
		/// PC only. With a typed plaintext password, it records this user as the last PC user,
		/// reports the save stage, and then either refreshes the saved entry or deletes it when
		/// remember is off; both branches persist. Without plaintext, only the last user name is
		/// updated, and only when one was already set or the field was autofilled.
		/// </summary>
		private void UpdateLoginInfo()
		{
			if (FeatureConfig.IsPC)
			{
				if (!string.IsNullOrEmpty(LoginCtrler.curLoginInfo.password))
				{
					Dictionary<string, UserLoginInfoSet.UserLoginInfo> userLoginInfos = LoginCtrler.localLoginInfoSet.userLoginInfos;
					LoginCtrler.localLoginInfoSet.userName = LoginCtrler.curLoginInfo.userName;
					if (userLoginInfos.ContainsKey(LoginCtrler.curLoginInfo.userName))
					{
						GAImportLogin.PCLoginInfo(userLoginInfos[LoginCtrler.curLoginInfo.userName].saveStage, LoginCtrler.curLoginInfo.isSavePwd);
					}
					else
					{
						GAImportLogin.PCLoginInfo(UserLoginInfoSet.UserLoginInfo.SaveStage.init, LoginCtrler.curLoginInfo.isSavePwd);
					}
					if (LoginCtrler.curLoginInfo.isSavePwd)
					{
						// Helpers apply inside-out: fetch the entry, update its expiry, set the
						// password, then mark it as remembering the password.
						userLoginInfos[LoginCtrler.curLoginInfo.userName] = UpdateLoginInfoHelper.UpdateRememberPassword(UpdateLoginInfoHelper.UpdatePassword(UpdateLoginInfoHelper.UpdateExpiryDate(UpdateLoginInfoHelper.GetLoginInfo(userLoginInfos, LoginCtrler.curLoginInfo.userName)), LoginCtrler.curLoginInfo.password), true);
						App.gameArchive.SaveUserLoginInfoSet();
					}
					else
					{
						if (userLoginInfos.ContainsKey(LoginCtrler.curLoginInfo.userName))
						{
							userLoginInfos.Remove(LoginCtrler.curLoginInfo.userName);
						}
						App.gameArchive.SaveUserLoginInfoSet();
					}
				}
				else if (!string.IsNullOrEmpty(LoginCtrler.localLoginInfoSet.userName) || LoginCtrler.curLoginInfo.isAutoFillPassword)
				{
					LoginCtrler.localLoginInfoSet.userName = LoginCtrler.curLoginInfo.userName;
					App.gameArchive.SaveUserLoginInfoSet();
				}
			}
		}

		/// <summary>
		/// Also wired to edits of the name field, so every name change re-evaluates autofill. An
		/// unexpired entry fills the field with pwdLen asterisks, e.g. pwdLen 8 gives eight
		/// asterisks, and sets the autofill flag after pushing the view. An expired entry keeps its
		/// remember flag but shows an empty password.
		/// </summary>
		private void RefreshLoginViewWithUserLoginInfo(string userName)
		{
			if (userName == null)
			{
				this.ShowLoginView(userName, "", false, false);
			}
			else
			{
				LoginCtrler.curLoginInfo.userName = userName;
				LoginCtrler.curLoginInfo.isAutoFillPassword = false;
				Dictionary<string, UserLoginInfoSet.UserLoginInfo> userLoginInfos = LoginCtrler.localLoginInfoSet.userLoginInfos;
				if (userLoginInfos.ContainsKey(userName))
				{
					UserLoginInfoSet.UserLoginInfo userLoginInfo = userLoginInfos[userName];
					if (userLoginInfo.expiryDate > DateTime.Now)
					{
						this.ShowLoginView(userName, new string('*', userLoginInfo.pwdLen), userLoginInfo.savePwd, true);
						LoginCtrler.curLoginInfo.isAutoFillPassword = true;
					}
					else
					{
						this.ShowLoginView(userName, string.Empty, userLoginInfo.savePwd, false);
					}
				}
				else
				{
					this.ShowLoginView(userName, "", false, false);
				}
			}
		}

		/// <summary>
		/// True only for a non-empty name whose saved entry expires after the local current time.
		/// </summary>
		private bool ExistUserValidPassword(string userName)
		{
			if (!string.IsNullOrEmpty(userName))
			{
				Dictionary<string, UserLoginInfoSet.UserLoginInfo> userLoginInfos = LoginCtrler.localLoginInfoSet.userLoginInfos;
				if (userLoginInfos.ContainsKey(userName) && userLoginInfos[userName].expiryDate > DateTime.Now)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds MD5-based login info from the saved hash, or returns null when no unexpired entry
		/// exists; HandleUserLogin uses it for PC auto-login.
		/// </summary>
		public TLoginInfo? GetLoginInfo(string userName)
		{
			if (this.ExistUserValidPassword(userName))
			{
				return new TLoginInfo?(TLoginInfo.BuildWithPwdMD5(userName, LoginCtrler.localLoginInfoSet.userLoginInfos[userName].pwdMD5));
			}
			return null;
		}

		/// <summary>
		/// Does nothing for users without a saved entry; otherwise the helper receives the MD5 that
		/// was rejected, and the set is saved.
		/// </summary>
		public void CleanErrorLocalPassword(string userName, string pwdMd5)
		{
			Dictionary<string, UserLoginInfoSet.UserLoginInfo> userLoginInfos = LoginCtrler.localLoginInfoSet.userLoginInfos;
			if (userLoginInfos.ContainsKey(userName))
			{
				userLoginInfos[userName] = UpdateLoginInfoHelper.CleanErrorPassword(userLoginInfos[userName], pwdMd5);
				App.gameArchive.SaveUserLoginInfoSet();
			}
		}

		/// <summary>
		/// Updates an existing entry's password and forever save state before logging in. The
		/// autofill flag is cleared so OnLogin takes the given plaintext rather than the stored
		/// MD5.
		/// </summary>
		public void LoginAndRememberForever(string userName, string password)
		{
			Dictionary<string, UserLoginInfoSet.UserLoginInfo> userLoginInfos = LoginCtrler.localLoginInfoSet.userLoginInfos;
			if (userLoginInfos.ContainsKey(userName))
			{
				userLoginInfos[userName] = UpdateLoginInfoHelper.SetSaveStateForever(UpdateLoginInfoHelper.UpdatePassword(userLoginInfos[userName], password));
				App.gameArchive.SaveUserLoginInfoSet();
			}
			LoginCtrler.curLoginInfo.isAutoFillPassword = false;
			this.OnLogin(userName, password, string.Empty);
		}

		/// <summary>
		/// Avoids pushing a second show model while the form is already open.
		/// </summary>
		public void ActiveLoginView()
		{
			if (!this.isViewActiving)
			{
				this.ShowLogin(null);
			}
		}

		private const string TAG = "#LoginCtrler#";

		public ResetPasswrodCtrler resetPasswrodCtrler;

		private const char fillPasswordChar = '*';

		/// <summary>
		/// True from ShowLoginView until CloseLoginView.
		/// </summary>
		private bool isViewActiving;

		/// <summary>
		/// Static, so shared by every instance. It is seeded from the archive's last PC user when
		/// the type is initialized, so the archive must already be loaded then.
		/// </summary>
		private static LoginCtrler.SimpleLoginInfo curLoginInfo = new LoginCtrler.SimpleLoginInfo
		{
			isSavePwd = false,
			userName = LoginCtrler.localLoginInfoSet.userName
		};

		public UserReportCtrler UserReportCtrler;

		/// <summary>
		/// Form state between view callbacks: the remember choice, the entered name, the typed
		/// plaintext, and whether the password field currently shows an autofilled saved hash.
		/// </summary>
		private struct SimpleLoginInfo
		{
			public bool isSavePwd;

			public string userName;

			public string password;

			public bool isAutoFillPassword;
		}
	}
}
