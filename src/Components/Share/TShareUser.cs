/*
 * Reads a shared user's profile from a Hashtable and the token from a Hashtable that getAuthFunc
 * returns on each Token read. Every lookup returns an empty string or 0 when the table is null or
 * lacks the key.
 */
using System;
using System.Collections;

using GameBase;
using Generic;

namespace Components.Share
{
	public class TShareUser
	{
		const string csUserName = "nickname";
		const string csToken = "token";
		const string csUnionid = "unionid";
		const string csOpenid = "openid";
		const string csPlatform = "platform";
		const string csCity = "city";
		const string csSex = "sex";
		const string csProvince = "province";
		const string csHeadImageUrl = "headimgurl";

		private Hashtable table;
		private Func<Hashtable> _getAuthFunc;
		public TShareUser(Hashtable data, Func<Hashtable> getAuthFunc)
		{
			this.table = data;
			_getAuthFunc = getAuthFunc;
		}

		private string _username;
		public string UserName
		{
			get
			{
				// Cached once non-empty; an empty result is read again on the next call.
				if (string.IsNullOrEmpty(_username))
				{
					_username = this.getStringValue(table, csUserName).GetSafeString();
				}
				return _username;
			}
		}

		public string Token
		{
			get
			{
				if(_getAuthFunc == null)
				{
					return string.Empty;
				}
				return this.getStringValue(_getAuthFunc(), csToken);
			}
		}

		public string Openid { get { return this.getStringValue(table, csOpenid); } }

		public string Unionid { get { return this.getStringValue(table, csUnionid); } }

		public TSex Sex
		{
			get
			{
				int value = this.getIntValue(table, csSex);
				// Maps 1 to male, 2 to female, anything else including a missing key to unknown.
				if (value == 2)
				{
					return TSex.sxFemale;
				}
				else if (value == 1)
				{
					return TSex.sxMale;
				}

				return TSex.sxUnknown;
			}
		}

		public string City { get { return this.getStringValue(table, csCity); } }

		public string Province { get { return this.getStringValue(table, csProvince); } }

		public string HeadImageUrl { get { return this.getStringValue(table, csHeadImageUrl); } }

		private string getStringValue(Hashtable data, string key)
		{
			if (data != null && data.ContainsKey(key))
			{
				// Convert.ToString turns a null value into an empty string.
				return Convert.ToString(data[key]);
			}
			return "";
		}

		private int getIntValue(Hashtable data, string key)
		{
			if (data != null && data.ContainsKey(key))
			{
				// Convert.ToInt32 throws FormatException on a non-numeric string.
				return Convert.ToInt32(data[key]);
			}
			return 0;
		}
	}
}
