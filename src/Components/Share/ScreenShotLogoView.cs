/*
 * Shows a logo canvas for a screenshot: UpdateModel points the canvas at the model's camera, and a
 * shown model activates the logo one frame later, passes the canvas to onShowLogo and then calls
 * onScreenShotOver.
 */
namespace Components.Share
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Cheers;

	public class ScreenShotLogoView : ModelingViewInTime<ScreenShotLogoView.Model>
	{
		[Serializable]
		public class Model
		{
			public bool isShow;
			public Camera targetCamera;
			public float planeDistance;
			public Action<Canvas> onShowLogo;
			public Action onScreenShotOver;
		}

		[SerializeField] private Canvas _logoCanvas = null;
		[SerializeField] private GameObject _logoRoot = null;

		[Header("测试")] [SerializeField] private Model testModel;

		protected override void UpdateModel(Model model, ref float timeTaken)
		{
			_logoCanvas.worldCamera = model.targetCamera;
			_logoCanvas.planeDistance = model.planeDistance;

			if (!model.isShow)
			{
				_logoRoot.SetActive(false);
				return;
			}

			// A shown model needs a camera; onShowLogo is also called without a null check, so it
			// must be set.
			if(model.targetCamera == null)
			{
				throw new Exception("分享截图:请指定摄像机。");
			}

			StartCoroutine(DelayShowLogo(model));
		}

		IEnumerator DelayShowLogo(Model model)
		{
			yield return null; // 等待一帧显示企业Logo

			_logoRoot.SetActive(true);
			model.onShowLogo(_logoCanvas);
			model.onScreenShotOver?.Invoke();
		}

		[ClickMe("运行")]
		private void RunTestModel()
		{
			// A no-op onShowLogo lets the test model run without one set in the inspector.
			testModel.onShowLogo = _ => { };
			base.UpdateModel(testModel);
		}
	}
}
