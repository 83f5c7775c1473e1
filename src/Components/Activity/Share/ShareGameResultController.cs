/*
 * Drives the share-game-result flow by pushing view models through the single handler set in Init:
 * an entry button, a platform picker, and optional models replayed before each share. Picking a
 * platform takes the current game recording and saves it if needed. It then uploads the
 * recording's header once and caches the result, builds a web-page share link, and hands it to a
 * ShareJob (in the editor it opens the link instead). IsSharing tracks whether a share is in
 * progress, and WrapWaitShareDone lets callers hold back an action until that flag clears.
 */
using Activity;
using cn.sharesdk.unity3d;
using Common;
using Components.Share;
using GameBase.EngineImport;
using Home;
using UniRx;
using UnityEngine;
using Components.GameRecord;
using System;

namespace Components.Activity.Share
{
	public class ShareGameResultController
	{
		/// <summary>
		/// Receives every view model this controller emits; it is null until Init, and PushToView
		/// drops models while it is null.
		/// </summary>
		private System.Action<object> actPushToView;
		/// <summary>
		/// Models replayed to the view each time a platform is picked, before the upload starts;
		/// Init keeps the previous array when given null.
		/// </summary>
		private object[] modelsBeforeShare;

		public void Init(System.Action<object> viewModelHandler, object[] modelsBeforeShare = null)
		{
			actPushToView = viewModelHandler;
			if (modelsBeforeShare != null)
			{
				this.modelsBeforeShare = modelsBeforeShare;
			}
			RefreshShareEntry();
			ResetShareStatus();
		}

		private void PushToView(object obj)
		{
			if (actPushToView != null)
			{
				actPushToView(obj);
			}
		}

		private bool canShare;
		public bool CanShare
		{
			set
			{
				// Dropping the cached upload result makes the next share upload the current record
				// again.
				retHeader = null;
				if (FeatureConfig.IsWeixinCanUse())
				{
					canShare = value;
					RefreshShareEntry();
				}
				else
				{
					// Without WeChat support the flag is forced off and no entry refresh is
					// pushed, so the view keeps the entry it showed before.
					canShare = false;
				}
			}
		}

		private void RefreshShareEntry()
		{
			PushToView(new ShareEntryViewModel(OnClickShare, canShare));
		}

		/// <summary>
		/// True from opening the platform picker until cancel, a successful share or
		/// ResetShareStatus; WrapWaitShareDone waits on it.
		/// </summary>
		private bool IsSharing;

		public void ResetShareStatus()
		{
			IsSharing = false;
		}

		private void OnClickShare()
		{
			IsSharing = true;
			// onSelect binds to the PlatformType overload below, so choosing a platform starts the
			// upload and share.
			PushToView(new ShareSelectViewModel()
			{
				onSelect = OnClickShare,
				onCancel = () => { IsSharing = false; }
			});
			GAImportActivity.Share.ClickEntry();
		}

		private void OnClickShare(PlatformType platform)
		{
			if (modelsBeforeShare != null)
			{
				modelsBeforeShare.ForEach(PushToView);
			}
			UploadGameRecordAndShare(platform, (bool isSuccess) =>
			{
				if (isSuccess)
				{
					GAImportActivity.Share.ShareSucc(platform);
				}
				else
				{
					GAImportActivity.Share.ShareFail(platform);
					MessageBox.ShowMessage("分享失败");
				}
			});
			GAImportActivity.Share.ShareTo(platform);
		}

		private GameRecordHeader? retHeader;
		private void UploadGameRecordAndShare(PlatformType platform, Action<bool> callback)
		{
			// A header already uploaded since the last CanShare change is reused, so sharing to a
			// second platform does not upload again.
			if (retHeader.HasValue)
			{
				ShareGameRecordToWechat(platform, retHeader.Value, callback);
				return;
			}

			if (GameRecorder.Current == null)
			{
				callback(false);
				return;
			}

			// Saves only when the recording changed; otherwise it reuses the path of the last
			// save, and an empty path counts as a failed share.
			string save = GameRecorder.Current.IsDirty ? GameRecorder.Current.Save() : GameRecorder.Current.LastSaveRec;
			if (String.IsNullOrEmpty(save))
			{
				callback(false);
				return;
			}

			var header = GameRecordHelper.LoadRecordHeaderFromFile(save);

			// The loaded header must point back to the file just saved; a mismatch is reported as
			// a failed share.
			if (save != header.FilePath)
			{
				callback(false);
				return;
			}

			// The catch only covers exceptions thrown while starting the upload; upload errors
			// arrive through the Subscribe error handler instead.
			try
			{
				var userInfo = AppController.Instance.getUserLoginInfo();

				GameRecordComm
					.UploadRecord(header)
					.Subscribe((ret) =>
					{
						// The server-returned header is stored and cached before sharing, so a
						// retry after a failed share skips the upload.
						GameRecordHelper.StoreRecord(ref ret);
						retHeader = ret;

						ShareGameRecordToWechat(platform, ret, callback);
					}, err =>
					{
						callback(false);
					});
			}
			catch (Exception e)
			{
				PrettyLog.Error(e.ToString());
				callback(false);
				return;
			}
		}


		private void ShareGameRecordToWechat(PlatformType platform, GameRecordHeader record, Action<bool> callback)
		{
			// A header without an ID cannot build a share link, so the share fails at once.
			if (String.IsNullOrEmpty(record.ID))
			{
				callback(false);
				return;
			}

			var url = ShareSDKWrapper.buildShareRecordUrl(record.ID, record.UserName, record.GameSign);

			// In the editor the link is opened directly and reported as success without calling
			// the share SDK.
			if (FeatureConfig.IsInEditor)
			{
				Application.OpenURL(url);
				callback(true);
				return;
			}

			var content = ShareSDKWrapper.buildShareRecord(record.UserName, record.GameSign, record.Score);
			content.SetUrl(url);
			content.SetShareType((int)ContentType.Webpage);
			OnGetRecordShareResult(platform, content, callback);
		}


		private void CloseShareSelectView()
		{
			IsSharing = false;
			PushToView(new ShareSelectViewModel()
			{
				close = true
			});
			RefreshShareEntry();
		}

		private void OnGetRecordShareResult(PlatformType platform, ShareContent content, Action<bool> callback)
		{
			// Only a successful share closes the picker and clears IsSharing; on failure the
			// picker stays open and IsSharing stays true.
			new ShareJob(platform, content, (bool isOK) =>
			{
				if (isOK)
				{
					CloseShareSelectView();
					callback(true);
					GAImportActivity.Share.ShareSucc(platform);
				}
				else
				{
					callback(false);
				}
			});
		}

		public Action WrapWaitShareDone(Action onShareDone)
		{
			// With sharing off the callback is returned unchanged, so callers never wait.
			if (!canShare)
			{
				return onShareDone;
			}

			return () =>
			{
				// Stopping the earlier wait means a later call replaces it, and only the latest
				// onShareDone runs.
				if (shareCo != null)
				{
					AppController.Instance.StopCoroutine(shareCo);
					shareCo = null;
				}

				// Waits while IsSharing is true, bounded by the timeOut argument, then resets the
				// flag and runs onShareDone.
				shareCo = AppController.Instance.StartCoroutine(
					PureCoroutine.WaitWhile(() =>
					{
						return IsSharing;
					}, 2, () =>
					{
						ResetShareStatus();
						onShareDone();
					}, timeOut: 30, delayWaitDone: 3));
			};
		}

		private Coroutine shareCo;
	}
}
