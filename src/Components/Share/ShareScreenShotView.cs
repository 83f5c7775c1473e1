/*
 * Shows a screenshot with a cancel button and a white frame that matches the screenshot's aspect
 * ratio. Run feeds it a model filled in the inspector, for testing.
 */
using UnityEngine;
using Components.UI;
using System;
using UnityEngine.UI;
using Cheers;

namespace Components.Share {
	public class ShareScreenShotView : ModelingViewInTime<ShareScreenShotView.Model> {
		[Serializable]
		public class Model {
			public bool isShow;
			public Sprite screenShot;
			public float whiteBorderPixels;
			public Action onCancel;
		}


		[SerializeField] private FlagView _btnCancel;

		[SerializeField]
		private Image _screenShot;

		[SerializeField]
		private RectTransform _whiteBorder;


		[Header("测试")]
		[SerializeField]
		private Model _testModel;


		protected override void UpdateModel (Model model, ref float timeTaken)
		{
			gameObject.SetActive (model.isShow);

			// A hidden view keeps its previous sprite and listener.
			if (!model.isShow) {
				return;
			}

			_btnCancel.SetSingleListener (() => {
				model.onCancel();
			});



			_screenShot.sprite = model.screenShot;

			Texture2D tex = model.screenShot.texture;
			// The frame's width is the image height times the texture's aspect ratio, so the frame
			// follows the picture rather than the Image rect. Example: a 1920×1080 texture, an
			// image 400 high and a 6-pixel border give a 717 × 406 frame.
			float aspectRatio = (float)tex.width / tex.height;

			Rect screenShotRect = _screenShot.rectTransform.rect;


			//调整白框大小
			_whiteBorder.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, screenShotRect.height * aspectRatio + model.whiteBorderPixels);
			_whiteBorder.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, screenShotRect.height + model.whiteBorderPixels);

		}

		[ClickMe("运行")]
		void Run() {
			
			_testModel.onCancel = () => {
				Debug.Log ("关闭");
			};

			UpdateModel (_testModel);
		}
	}
}
