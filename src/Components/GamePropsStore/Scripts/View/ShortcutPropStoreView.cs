/*
 * Shows the out-of-game shortcut store entry and forwards clicks to the handler from the latest
 * model. An idle pulse scales a transform for as long as the component is enabled.
 */
using System;
using Components.Attributes;
using DG.Tweening;
using UnityEngine;

namespace Components.GamePropsStore.Scripts.View
{
	/// <summary>
	/// 游戏外的快捷商城显示
	/// </summary>
	public class ShortcutPropStoreView:ModelingViewInTime<RechargeWuxingModel>
	{
		private Action _onClick;
		
		[SerializeField] private GameObject[] showViews;
		[SerializeField] private float scaleStartDuration = 1.0f;
		[SerializeField] private float scaleStartValue = 1.05f;
		[SerializeField] private float scaleEndDuration = 1.0f;
		[SerializeField] private float scaleEndValue = 1.0f;
		
		[AllowNone] [SerializeField] private Transform idleAnimation;

		public LoadingView loadingView;
		
		public void UpdateView(Action onClick, bool isShow)
		{
			// Only the latest handler is kept, and OnClick invokes it, doing nothing before the
			// first update.
			_onClick = onClick;
			showViews.ForEach((v) => v.SetActive(isShow));
			loadingView.gameObject.SetActive(isShow);
		}

		public void OnClick()
		{
			_onClick?.Invoke();
		}
		
		private void IdleAnimation()
		{
			// The sequence is tagged with this component as its id so OnDisable can kill it, and
			// it loops forever. With the defaults it scales to 1.05 over 1s and back to 1.0 over
			// 1s, a 2s cycle.
			DOTween.Sequence().SetId(this)
				.Append(idleAnimation.DOScale(Vector3.one * scaleStartValue, scaleStartDuration))
				.Append(idleAnimation.DOScale(Vector3.one * scaleEndValue, scaleEndDuration))
				.SetLoops(-1);
		}

		private void OnEnable()
		{
			IdleAnimation();
		}

		private void OnDisable()
		{
			DOTween.Kill(this);
		}
		protected override void UpdateModel(RechargeWuxingModel model, ref float timeTaken)
		{
			// Every model update shows the entry.
			UpdateView(model.onClick, true);
		}
	}
}
