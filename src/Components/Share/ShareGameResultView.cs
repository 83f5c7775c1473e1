/*
 * Takes a screenshot when a model arrives. It shows and hides the configured objects, writes the
 * image to the model's path and passes the result to onFinish.
 */
using System;
using Common;
using Components.Attributes;
using Components.IO;
using UnityEngine;

namespace Components.Share {
	/// <summary>
	/// 分享游戏结果的视图
	/// </summary>
	public class ShareGameResultAdapter : ModelingViewInTime<ShareGameResultModel>{

		public GameObject[] gosShow;
		public GameObject[] gosHide;

		protected override void UpdateModel (ShareGameResultModel model, ref float timeTaken)
		{
			// The coroutine runs on the AppController, so disabling this view's GameObject does
			// not stop it.
			AppController.Instance.StartCoroutine (Screenshoter.DoScreenshot (new ScreenshotCmd () {
				showGos = gosShow,
				hideGos = gosHide,
				screenshotFilePath = model.shareFilePath,
				onFinish = model.onFinish,
			}));
		}
	}

	[GameBase.EventQueueMessage("", "game.ncmj.view")]
	public class ShareGameResultModel {
		/// <summary>
		/// 生成截图文件的路径
		/// </summary>
		public string shareFilePath;

		/// <summary>
		/// 当完成截取动作的时候的回调
		/// </summary>
		public Action<string> onFinish;
	}
}
