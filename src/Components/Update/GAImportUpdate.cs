/*
 * Reports each step of the app-update flow (config query, URL opening, download, patching,
 * installation) as a design event through GAImportBase.GADesignEvent. Every public method hands
 * Send a step name, its flags turned into short labels, and the target and current versions. Send
 * joins them with colons behind a "Version:" prefix. The class keeps no state, so the methods can
 * be called in any order.
 */
using System;
using Components.SystemWrapper;

namespace Components.Update
{
	public class GAImportUpdate: GAImportBase
	{
		#region Analysis
		private static void Send(params object[] os)
		{
			// ToString would throw on a null element, so a null becomes the literal "Null" and
			// keeps its slot in the joined string, e.g. Send("ConfigError", null) gives
			// "Version:ConfigError:Null".
			var strParams = Array.ConvertAll(os, o => o == null ? "Null" : o.ToString());
			// Every event is sent with the numeric value 0; all of its information is in the event
			// string.
			GAImportBase.GADesignEvent("Version:" + string.Join(":", strParams), 0);
		}

		private static string InfoMobile(bool fromMobileNet)
		{
			return fromMobileNet ? "Mobile" : "Wifi";
		}
		private static string InfoPatch(bool isPatch)
		{
			return isPatch ? "Pat" : "Pkg";
		}

		private static string InfoForce(bool isForce)
		{
			return isForce ? "Force" : "NotForce";
		}

		private static string InfoHot(bool isHotUpdate)
		{
			return isHotUpdate ? "Hot" : "NotHot";
		}

		public static void QueryUpdateConfigs(string info)
		{
			// The running app version is appended after the caller's info.
			Send("QueryUpdateConfigs", info, Configs.AppVersion);
		}

		public static void ConfigError(string errInfo)
		{
			Send("ConfigError", errInfo);
		}

		public static void OpenUrlConfirm(bool confirm, string toVersion, string fromVersion, bool inMobile, bool isForce)
		{
			Send("OpenUrl", confirm, InfoMobile(inMobile), InfoForce(isForce), toVersion, fromVersion);
		}

		/// <summary>
		/// Boolean arguments format as "True" or "False", so DownloadConfirm(true, "2.0", "1.0",
		/// true, false, false) sends "Version:Download:True:Pat:Wifi:NotForce:2.0:1.0".
		/// </summary>
		public static void DownloadConfirm(bool confirm, string toVersion, string fromVersion, bool isPatch, bool InMobile, bool isForce)
		{
			Send("Download", confirm, InfoPatch(isPatch), InfoMobile(InMobile), InfoForce(isForce), toVersion, fromVersion);
		}

		/// <summary>
		/// Unlike InstallResult, the success value here is a string and is sent as given.
		/// </summary>
		public static void DownloadResult(string success, string toVersion, string fromVersion, bool isPatch, bool InMobile, bool isForce)
		{
			Send("DownloadResult", success, InfoPatch(isPatch), InfoMobile(InMobile), InfoForce(isForce), toVersion, fromVersion);
		}

		public static void PatchResult(string result, string toVersion, string fromVersion, bool isForce, bool isHot)
		{
			Send("PatchResult", result, InfoForce(isForce), InfoHot(isHot), toVersion, fromVersion);
		}

		public static void InstallConfirm(bool confirm, string toVersion, string fromVersion, bool isPatch, bool isForce, bool isHot)
		{
			Send("Install", confirm, InfoPatch(isPatch), InfoForce(isForce), InfoHot(isHot), toVersion, fromVersion);
		}

		public static void InstallResult(bool success, string toVersion, string fromVersion, bool isPatch, bool isForce, bool isHot)
		{
			Send("InstallResult", success, InfoPatch(isPatch), InfoForce(isForce), InfoHot(isHot), toVersion, fromVersion);
		}
		#endregion
	}
}
