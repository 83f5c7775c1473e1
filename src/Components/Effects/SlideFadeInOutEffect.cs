/*
 * Adds a slide to FadeInOutEffect: the target enters from an offset of its recorded anchored
 * position and leaves toward another offset, both measured from that recorded position.
 */
using DG.Tweening;
using UnityEngine;

namespace Components.Effects
{
	public class SlideFadeInOutEffect : FadeInOutEffect
	{
		[Header("滑入的方向和距离，如x=10时表示target从左向右滑动10像素到达场景中保存的位置")]
		public Vector2 slideInVector;
		[Header("滑出的方向和距离，值含义同上")]
		public Vector2 slideOutVector;

		public float slideDuration = 0.5f;
		public Ease slideEase;
		private Vector2 _endPos;
		public override float InDuration => Mathf.Max(slideDuration, base.InDuration);

		public override float OutDuration => Mathf.Max(slideDuration, base.OutDuration);

		protected override void InitializeInternal()
		{
			base.InitializeInternal();
			// The anchored position at initialization is where every slide-in ends.
			_endPos = target.anchoredPosition;
		}

		Vector2 CalcInPos()
		{
			var startPos = _endPos;
			// Start is the end minus slideInVector, e.g. end (100, 0) and slideInVector (10, 0)
			// give start (90, 0).
			startPos.x -= slideInVector.x;
			startPos.y -= slideInVector.y;
			if (showDebugInfo)
			{
				PrintDebugInfo("enter in start pos:" + startPos + ", end pos:" + _endPos);
			}
			return startPos;
		}

		Vector2 CalcOutPos()
		{
			var outPos = _endPos;
			// Adds to the recorded position, not the current one, so a moved target still leaves
			// toward the same point.
			outPos.x += slideOutVector.x;
			outPos.y += slideOutVector.y;
			if (showDebugInfo)
			{
				PrintDebugInfo("enter out start pos:" + _endPos + ", end pos:" + outPos);
			}
			return outPos;
		}

		protected override void OnFadeInStart()
		{
			target.anchoredPosition = CalcInPos();
		}

		protected override Tween In()
		{
			return target.DOAnchorPos(_endPos, slideDuration)
				.SetEase(slideEase);
		}

		protected override Tween Out()
		{
			return target.DOAnchorPos(CalcOutPos(), slideDuration).SetEase(slideEase);
		}
	}
}
