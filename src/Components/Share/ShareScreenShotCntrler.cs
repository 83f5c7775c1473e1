/*
 * Drives the full-screen screenshot share flow. CreateShareScreenShot reports the start and asks
 * the logo view to appear. That view calls back OnShowLogo with its canvas, which renders the
 * screen, saves a PNG to the cache, shows the screenshot and platform selection views, and hides
 * the logo. Choosing a platform shares the cached file rather than the in-memory texture, and
 * cancelling closes both views. The last texture and sprite are kept so the next capture can
 * destroy them.
 */
using UnityEngine;
using System;
using Common;
using Components.UI;
using DG.Tweening;

namespace Components.Share {
	public class ShareScreenShotCntrler : SubCtrler {


		const string _screenShotPath = "screenShotTmp.png";

		const string SHARE_SCREEN_SHOT = "shareScreenShot";

		const string REPROT_CREATE = "create";

		const string REPROT_CANCEL = "cancel";

		Texture2D _shotTex;

		Sprite _shotSpr;

		public ShareScreenShotCntrler Init () {
			return this;
		}

		public void CreateShareScreenShot (float planeDistance, Camera camera, Action onScreenShotOver = null) {
			App.uniReport.Report (new string[]{ SHARE_SCREEN_SHOT, REPROT_CREATE }, 0f);

			PushToView (new ScreenShotLogoView.Model(){ isShow = true, onShowLogo = OnShowLogo, planeDistance = planeDistance, targetCamera = camera, onScreenShotOver = onScreenShotOver});
		}

		private void OnShowLogo(Canvas canvas) {
			// Covers the whole screen from the origin; the same rect sets the render size, the
			// pixel read area and the sprite bounds.
			Rect rect = new Rect (0,0,Screen.width, Screen.height);

			if (_shotSpr != null) {
				UnityEngine.Object.Destroy (_shotSpr);
			}
			if (_shotTex != null) {
				UnityEngine.Object.Destroy (_shotTex);
			}

			Texture2D shotTex = HandleTakeScreenShot (rect, canvas);
			_shotTex = shotTex;

			// The file must exist before a platform can be chosen, because OnSelectPlatform reads
			// this path.
			GameBase.CacheHelper.WriteCache (shotTex.EncodeToPNG(), _screenShotPath);

			// A zero pivot puts the sprite's pivot at its bottom-left corner.
			Sprite spr = Sprite.Create (shotTex, rect, Vector2.zero);
			_shotSpr = spr;


			ShowShare (spr);

		}



		private Texture2D HandleTakeScreenShot(Rect rect, Canvas canvas) {

			Camera camera = canvas.worldCamera;
			// The canvas camera's depth is raised only for this render and restored afterwards.
			float origDepth = camera.depth;
			camera.depth = 100;
			Texture2D shotTex = TakeScreenShot (rect, camera);
			camera.depth = origDepth;
			return shotTex;

		}

		private Texture2D TakeScreenShot(Rect rect, params Camera[] cameras) {

			RenderTexture rt = new RenderTexture ((int)rect.width, (int)rect.height, 100);

			// Every camera draws into the same render texture in turn, so later cameras paint over
			// earlier ones.
			cameras.ForEach (cam => {
				cam.targetTexture = rt;
				cam.Render ();
			});


			RenderTexture.active = rt;

			Texture2D shotTex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);

			// ReadPixels copies from RenderTexture.active, which is why it is set just before;
			// Apply uploads the copy to the GPU.
			shotTex.ReadPixels(rect, 0, 0);
			shotTex.Apply ();

			cameras.ForEach (cam => {
				cam.targetTexture = null;
			});
			RenderTexture.active = null;

			UnityEngine.Object.Destroy (rt);

			return shotTex;
		}


		private void ShowShare(Sprite spr) {


			PushToView(new ShareScreenShotView.Model() {
				isShow = true,
				screenShot = spr,
				onCancel = CancelShare,
				whiteBorderPixels = 6
			});

			// Global mode is handled only by a ShareSelectView whose supportMode is Global.
			PushToView (new ShareSelectViewModel () {
				close = false,
				mode = ShareSelectViewMode.Global,
				onCancel = CancelShare,
				onSelect = OnSelectPlatform
			});


			PushToView(new ScreenShotLogoView.Model() {
				isShow = false
			});

		}



		private void CancelShare() {
			App.uniReport.Report (new string[]{ SHARE_SCREEN_SHOT, REPROT_CANCEL }, 0f);

			PushToView (new ShareSelectViewModel () {
				mode = ShareSelectViewMode.Global,
				close = true
			});

			PushToView (new ShareScreenShotView.Model () {
				isShow = false
			});
		}


		private void OnSelectPlatform (cn.sharesdk.unity3d.PlatformType platformType) {



			cn.sharesdk.unity3d.ShareContent content = ShareSDKWrapper.buildShareImage (GameBase.CacheHelper.GetFullPath (_screenShotPath, "cache"));

			new ShareJob (platformType, content, isSucc => {
				MessageBox.ShowMessage(isSucc ? "分享成功" : "分享失败");
				App.uniReport.Report (new string[]{ SHARE_SCREEN_SHOT, platformType.ToString(), isSucc ? "success" : "fail" }, 0f);
			});

		}
	}
}
