/*
 * Drives the login panel from a Model: each shown update refills both inputs, rebinds the buttons
 * to that model's callbacks, and on PC shows an embedded browser and a remember-password checkbox,
 * elsewhere a recent-account list from App.gameArchive. A typed login goes through OnLoginClicked,
 * which checks the inputs and reports the first failure in TextResult; selecting an input clears
 * that message.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using GameBase;
using ZenFulcrum.EmbeddedBrowser;

using Components.Browser;
using Components.UI;
using Components.UIAnimation;
using Components.UIAnimation.UIAnimationNode;

namespace Components.Login
{
	public class LoginView : ModelingViewInTime<LoginView.Model>
	{
		[Serializable]
		public class Model
		{
			public bool isShow;
			public bool isPC;
			public string userName;
			public string password;
			public bool isRemberPassword;
			public Action<string, string, string> onRemberPassword;
			/// <summary>
			/// Called with (user name, password, hash): a typed login passes the password and an
			/// empty hash, a recent-account row passes null and its stored hash.
			/// </summary>
			public Action<string, string, string> onLogin;
			public Action<string> onResetPassword;
			public Action onRegister;
			public Action onRegisterWithWechat;
			public Action onClose;
			public Action<string> onEditUserName;
			public Action onEditPassword;
			public bool playAutoFillEffect;
		}

		[SerializeField] private TInputItem InputUserName = null;
		[SerializeField] private TInputItem InputPassword = null;
		[SerializeField] private Text TextResult = null;
		[SerializeField] private FlagView loginButton = null;
		[SerializeField] private FlagView resetPasswordButton = null;
		[SerializeField] private FlagView registerButton = null;
		[SerializeField] private FlagView registerWithWechatButton = null;
		[SerializeField] private FlagView cancelButton = null;

		[SerializeField] private Transform _recentRoot;
		[SerializeField] private LoginRecentAccount _recentItemPrefab;
		[SerializeField] private GameObject _recentPlaceholder;

		private void Awake()
		{
			this.InputUserName.Init(OnInputFieldSelectedEvent);
			this.InputPassword.Init(OnInputFieldSelectedEvent);
		}

		[SerializeField] private ZenFulcrum.EmbeddedBrowser.Browser browser;
		[SerializeField] private FlagView rememberPasswordCheckbox;
		[SerializeField] private FlagView rememberPasswordUI;

		[SerializeField] private UIAnimationPlaylist autoFillEffect;

		private const string confirmMsg = "<size=50>请确定您处于安全的网络环境中，进行记住密码操作！</size>\n<color=#f5f373><size=32>（非安全环境：网吧或别人家的电脑）</size></color>";

		/// <summary>
		/// Set only by a shown update; OnLoginClicked reads onLogin from it, so a click before any
		/// shown update finds it null.
		/// </summary>
		Model currentModel;

		protected override void UpdateModel(Model model, ref float timeTaken)
		{
			gameObject.SetActive(model.isShow);
			if (!model.isShow)
			{
				return;
			}

			currentModel = model;
			// Listeners come off before the model's text is written and go back at the end, so
			// filling the fields does not call onEditUserName or onEditPassword.
			this.InputUserName.InputFieldItem.onValueChanged.RemoveAllListeners();
			this.InputPassword.InputFieldItem.onValueChanged.RemoveAllListeners();

			this.InputUserName.Text = model.userName;
			this.InputPassword.Text = model.password;

			// The lambdas capture this model, so each update points the buttons at its callbacks;
			// reset password gets the user name typed at click time.
			resetPasswordButton.SetSingleListener(() => model.onResetPassword(InputUserName.Text));
			registerButton.SetSingleListener(() => model.onRegister());
			registerWithWechatButton.Show(true).SetSingleListener(() => model.onRegisterWithWechat());
			cancelButton.SetSingleListener(() => model.onClose());
			loginButton.SetSingleListener(OnLoginClicked);

			browser.transform.parent.gameObject.SetActive(model.isPC);
			rememberPasswordUI.Show(model.isPC);

			if (model.isPC)
			{
				browser.SetNewWindowHandler(ZenFulcrum.EmbeddedBrowser.Browser.NewWindowAction.Redirect, new InnerBrowserOpener());
				browser.Url = "https://www.game-portal.example/ad/appentry.html";

				// A click passes confirmMsg and the current inputs to onRemberPassword; the flag
				// shown comes from isRemberPassword.
				rememberPasswordCheckbox.SetSingleListener(() => model.onRemberPassword(confirmMsg, InputUserName.Text, InputPassword.Text));
				rememberPasswordCheckbox.Show(model.isRemberPassword);
			}
			else
			{
				UpdateRecentlyAccounts(model);
			}

			InputUserName.InputFieldItem.onValueChanged.AddListener(userName => model.onEditUserName(userName));
			InputPassword.InputFieldItem.onValueChanged.AddListener(_ => model.onEditPassword());

			if (model.playAutoFillEffect)
			{
				autoFillEffect.Play();
			}
		}

		public void OnLoginClicked()
		{
			if (VerifyInputData())
			{
				currentModel.onLogin(InputUserName.Text, InputPassword.Text, string.Empty);
			}
		}

		private void SetResultInfo(string text)
		{
			this.TextResult.text = text;
		}

		private bool VerifyInputData()
		{
			// The user name is checked first, so with both invalid only the empty-user message
			// shows.
			if (!this.InputUserName.IsValid)
			{
				SetResultInfo(GameMsgBase.csRegEmptyUser);
				return false;
			}

			if (!this.InputPassword.IsValid)
			{
				SetResultInfo(GameMsgBase.csRegEmptyPassword);
				return false;
			}

			return true;
		}

		void OnInputFieldSelectedEvent(BaseEventData eventData)
		{
			SetResultInfo("");
		}

		private void UpdateRecentlyAccounts(Model model)
		{
			var recentAccounts = App.gameArchive.RecentAccounts;
			// Old rows go before new ones are built; the placeholder shows only when the archive
			// has no accounts.
			_recentRoot.DestroyChildren();

			_recentPlaceholder.SetActive(recentAccounts.Count() <= 0);

			foreach (var account in recentAccounts)
			{
				var item = Instantiate(_recentItemPrefab, _recentRoot, false);
				item.Init(account, (userName, pwdMd5) =>
				{
					model.onLogin(userName, null, pwdMd5);
				}, deleteTarget =>
				{
					// Deleting rebuilds the whole list from the archive, so the placeholder
					// returns after the last row goes.
					App.gameArchive.deleteRecentAccount(deleteTarget);
					UpdateRecentlyAccounts(model);
				});
				item.gameObject.SetActive(true);
			}
		}
	}
}
