/*
 * Shows or hides the share button from the model and, while shown, binds its click to that model's
 * onClick, so each update rebinds to the newest model.
 */
namespace Components.Share
{
	using System;
	using UnityEngine;
	using Components.UI;

	public class ShareScreenShotBtnView : ModelingViewInTime<ShareScreenShotBtnView.Model>
	{
		public class Model
		{
			public bool isShow;
			public Action onClick;
		}

		[SerializeField] private FlagView _btnShare = null;

		protected override void UpdateModel(Model model, ref float timeTaken)
		{
			gameObject.SetActive(model.isShow);
			if (!model.isShow)
			{
				return;
			}

			_btnShare.SetSingleListener(() => model.onClick());
		}
	}
}
