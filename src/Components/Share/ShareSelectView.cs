/*
 * Shows the share platform panel for one mode. Each instance answers only models whose mode equals
 * its supportMode. A close model plays the out animation. Any other model opens the panel: it sets
 * the mask and optional QR code, plays the in animation, and binds the WeChat and WeChat Moments
 * buttons to plain selection or to selection with game record data. Cancel closes the panel if
 * allowed, then calls the stored onCancel.
 */
using Components.GameRecord;
using Components.QRCode;
using Components.UI;
using Components.UIAnimation;
using com.google.zxing.common;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Components;
using Components.Attributes;

namespace Components.Share {
	public enum ShareSelectViewMode {
		Global,
		Normal
	}

	[GameBase.EventQueueMessage("", "game.ncmj.view")]
	public class ShareSelectViewModel {
		public bool close;
		public bool isShowMask = true;
		public bool isCloseWhenCanceled = true;
		public ShareSelectViewMode mode;
		public Action<PlatformType> onSelect;
		public Action<PlatformType, GameRecordHeader> onDataSelect;
		public Action onCancel;
		/// <summary>
		/// When true, the buttons call onDataSelect with recordData instead of onSelect, and the
		/// game-friend button is offered.
		/// </summary>
		public bool isCacheData;
		public GameRecordHeader recordData;
		public Action<GameRecordHeader> onShareToGameinFriend;
		public bool isShowGameinFriendBtn;
		/// <summary>
		/// 待编码存储到二维码的内容
		/// </summary>
		public string toEncodingCode;
	}


	public class ShareSelectView : ModelingViewInTime<ShareSelectViewModel> {
		public ShareSelectViewMode supportMode;

		[ArrayLabel(new string[]{"Wechat", "WechatMoment"})]
		public ButtonView[] btnPlatforms;

		public UIAnimationInOutPlaylist anim;

		[AllowNone]
		public GameObject maskGO;

		Action onCancel;

		bool isCloseWhenCanceled;

		[AllowNone]
		public FlagView btnShareGameinFriend;

		[AllowNone]
		[SerializeField]
		private GameObject qrCodeGO;

		[AllowNone]
		[SerializeField]
		private RawImage qrCodeImg;

		[SerializeField]
		private QrCodeViewOptions qrCodeViewOption;

		private void Awake() {
			// Index 0 is WeChat and index 1 is WeChat Moments; both buttons show only where WeChat
			// is usable or on PC.
			btnPlatforms [0].show = FeatureConfig.IsWeixinCanUse()|| FeatureConfig.IsPC;
			btnPlatforms [1].show = FeatureConfig.IsWeixinCanUse()|| FeatureConfig.IsPC;
		}


		protected override void UpdateModel (ShareSelectViewModel model, ref float timeTaken)
		{
			if (supportMode != model.mode) {
				return;
			}

			if (model.close) {
				Close ();
				return;
			}

			if (maskGO != null) {
				maskGO.SetActive (model.isShowMask);
			}

			if (qrCodeGO != null) {
				// A null or empty code hides the QR area and skips encoding.
				qrCodeGO.SetActive (!string.IsNullOrEmpty (model.toEncodingCode));
				if (!string.IsNullOrEmpty (model.toEncodingCode)) {
					GenerateQRCode (model.toEncodingCode);
				}
			}


			// Stops tweens tagged with this view without completing them, so an opening animation
			// never overlaps a closing one.
			DOTween.Kill (this, false);
			anim.PlayIn ().BindId (this);



			if (!model.isCacheData) {
				btnPlatforms [0].SetSingleListener (() => {
					model.onSelect(PlatformType.WeChat);
				});

				btnPlatforms [1].SetSingleListener (() => {
					model.onSelect(PlatformType.WeChatMoments);
				});
			} else {
				//设置带录像数据的分享分支
				btnPlatforms [0].SetSingleListener (() => {
					model.onDataSelect(PlatformType.WeChat, model.recordData);
				});

				btnPlatforms [1].SetSingleListener (() => {
					model.onDataSelect(PlatformType.WeChatMoments, model.recordData);
				});

				//分享到牌友录像的按钮
				if (btnShareGameinFriend != null) {
					btnShareGameinFriend.Show(model.isShowGameinFriendBtn).SetSingleListener(()=>{
						model.onShareToGameinFriend(model.recordData);
					});
				}
			}

			// Kept for Cancel, which uses the values from the latest model that opened the panel.
			onCancel = model.onCancel;
			isCloseWhenCanceled = model.isCloseWhenCanceled;
		}

		/// <summary>
		/// 生成二维码
		/// </summary>
		/// <param name="textForEncoding"></param>
		private void GenerateQRCode(string textForEncoding) {

			if (qrCodeImg == null) {
				return;
			}

			try {
				qrCodeImg.texture = QRCodeGenerator.Encode(textForEncoding, qrCodeViewOption.isRemoveBorders,
					qrCodeViewOption.Width, qrCodeViewOption.Height);
			} catch (System.Exception e) {
				// A failed encoding leaves no texture and logs the exception instead of throwing
				// it.
				qrCodeImg.texture = null;
				DebugWrapper.LogError (e);
			}            
		}

		void Close () {
			DOTween.Kill (this, false);
			anim.PlayOut ().BindId (this);
		}

		public void Cancel() {
			// With isCloseWhenCanceled false, the panel stays open and only the callback runs.
			if (isCloseWhenCanceled) {
				Close ();
			}

			if (onCancel != null) {
				onCancel ();
			}
		}



	}

}
