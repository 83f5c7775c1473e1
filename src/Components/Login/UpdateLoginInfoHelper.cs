/*
 * Extension methods that keep one user's saved-login record: lookup creates a missing record, and
 * the others set the remember flag, step the expiry through staged periods, store or clear the
 * password hash, and drop a hash that failed. The reset paths return a new record holding only
 * savePwd, so callers must keep the return value.
 */
using GameBase;
using System;
using System.Collections.Generic;

namespace Components.Login
{
	static class UpdateLoginInfoHelper
	{
		/// <summary>
		/// Looking up an unknown name adds an empty record to the dictionary; a null name throws
		/// ArgumentNullException from ContainsKey.
		/// </summary>
		public static UserLoginInfoSet.UserLoginInfo GetLoginInfo(this Dictionary<string, UserLoginInfoSet.UserLoginInfo> loginInfos, string userName)
		{
			if (!loginInfos.ContainsKey(userName))
			{
				loginInfos.Add(userName, new UserLoginInfoSet.UserLoginInfo());
			}
			return loginInfos[userName];
		}

		public static UserLoginInfoSet.UserLoginInfo UpdateRememberPassword(this UserLoginInfoSet.UserLoginInfo localLoginInfo, bool isSavePwd)
		{
			localLoginInfo.savePwd = isSavePwd;
			if (!localLoginInfo.savePwd)
			{
				localLoginInfo = localLoginInfo.ResetUserLoginInfo();
			}
			return localLoginInfo;
		}

		private static readonly TimeSpan[] expirySpans = { TimeSpan.FromDays(3), TimeSpan.FromDays(7) };
		/// <summary>
		/// An expired record below forever moves up one stage and gets a new expiry from
		/// expirySpans[stage - 1]: a stage that becomes 1 runs 3 days, 2 runs 7 days, and forever
		/// gets DateTime.MaxValue; an unexpired record is returned unchanged.
		/// </summary>
		public static UserLoginInfoSet.UserLoginInfo UpdateExpiryDate(this UserLoginInfoSet.UserLoginInfo localLoginInfo)
		{
			if (localLoginInfo.expiryDate <= DateTime.Now &&
				localLoginInfo.saveStage < UserLoginInfoSet.UserLoginInfo.SaveStage.forever)
			{
				localLoginInfo.saveStage++;
				localLoginInfo.expiryDate = localLoginInfo.saveStage == UserLoginInfoSet.UserLoginInfo.SaveStage.forever ?
					DateTime.MaxValue : DateTime.Now + expirySpans[(int)localLoginInfo.saveStage - 1];
			}
			return localLoginInfo;
		}

		public static UserLoginInfoSet.UserLoginInfo UpdatePassword(this UserLoginInfoSet.UserLoginInfo localLoginInfo, string password = "")
		{
			// Judges expiry from the date already on the record; an expired one loses its hash,
			// and an empty password keeps the stored one.
			if (localLoginInfo.expiryDate <= DateTime.Now)
			{
				localLoginInfo.pwdLen = 0;
				localLoginInfo.pwdMD5 = string.Empty;
			}
			else if (!string.IsNullOrEmpty(password))
			{
				localLoginInfo.pwdLen = password.Length;
				localLoginInfo.pwdMD5 = TLoginInfo.CalPasswordMD5(password);
			}
			return localLoginInfo;
		}

		private static UserLoginInfoSet.UserLoginInfo ResetUserLoginInfo(this UserLoginInfoSet.UserLoginInfo localLoginInfo)
		{
			return new UserLoginInfoSet.UserLoginInfo { savePwd = localLoginInfo.savePwd };
		}

		public static UserLoginInfoSet.UserLoginInfo CleanErrorPassword(this UserLoginInfoSet.UserLoginInfo localLoginInfo, string pwdMd5)
		{
			// Resets only when the failed hash is the stored one, keeping savePwd.
			if (localLoginInfo.pwdMD5 != pwdMd5) return localLoginInfo;
			return localLoginInfo.ResetUserLoginInfo();
		}

		public static UserLoginInfoSet.UserLoginInfo SetSaveStateForever(this UserLoginInfoSet.UserLoginInfo localLoginInfo)
		{
			if (localLoginInfo.savePwd)
			{
				localLoginInfo.saveStage = UserLoginInfoSet.UserLoginInfo.SaveStage.forever;
				localLoginInfo.expiryDate = DateTime.MaxValue;
			}
			return localLoginInfo;
		}
	}
}
