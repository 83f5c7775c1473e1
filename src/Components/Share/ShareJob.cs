/*
 * Runs one ShareSDK share and reports the outcome through onResult: the constructor subscribes
 * Handler and sends the content, and Handler waits for the reply whose request id matches,
 * unsubscribes and reports.
 */
using System.Collections;
using System;
using UnityEngine;
using cn.sharesdk.unity3d;
using GameBase;

namespace Components.Share
{
	public class ShareJob
	{
		private Action<bool> onResult;
		private int requireID;

		public ShareJob(PlatformType platform, cn.sharesdk.unity3d.ShareContent content, Action<bool> onResult)
		{
			var ss = ShareSDK.Instance;
			// With no instance or no valid client the result is false at once and nothing is
			// subscribed.
			if (ss == null || !ss.IsClientValid(platform))
			{
				onResult(false);
				return;
			}

			ss.shareHandler += Handler;
			this.onResult = onResult;
			this.requireID = ss.ShareContent(platform, content);
		}

		void Handler(int reqID, ResponseState state, PlatformType type, Hashtable data)
		{
			if (reqID != requireID) return;
			ShareSDK.Instance.shareHandler -= Handler;
			onResult?.Invoke(state == ResponseState.Success);
		}

		public static cn.sharesdk.unity3d.ShareContent BuildImage(string imgFilePath)
		{
			cn.sharesdk.unity3d.ShareContent content = new cn.sharesdk.unity3d.ShareContent();
			content.SetImagePath(imgFilePath);
			content.SetShareType((int)ContentType.Image);

			return content;
		}
	}
}
