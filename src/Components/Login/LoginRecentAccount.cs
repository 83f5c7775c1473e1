/*
 * One row of the recent-account list: Init keeps an account and two callbacks and shows its name,
 * and each button handler calls GAImportLogin before passing the account on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GameBase;

namespace Components.Login
{
	public class LoginRecentAccount : MonoBehaviour
	{
		[SerializeField] private Text txtUsername = null;

		private RecentLoginEvent _onLogin;
		private UnityAction<TLoginInfo> _onDelete;
		private TLoginInfo _loginInfo;

		public delegate void RecentLoginEvent(string username, string pwd);

		public void Init(TLoginInfo loginInfo, RecentLoginEvent onLogin, UnityAction<TLoginInfo> onDelete)
		{
			this._loginInfo = loginInfo;
			this._onLogin = onLogin;
			this._onDelete = onDelete;

			this.txtUsername.text = this._loginInfo.userName;
		}

		public void OnLogin()
		{
			GAImportLogin.RecentAccountLogin();
			// Passes the stored PasswordMD5 as the pwd argument, not a typed password.
			_onLogin?.Invoke(_loginInfo.userName, _loginInfo.PasswordMD5);
		}

		public void OnDelete()
		{
			GAImportLogin.RecentAccountDelete();
			_onDelete?.Invoke(_loginInfo);
		}
	}
}
