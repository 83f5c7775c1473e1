/*
 * Scales the target uniformly with the mouse wheel or, on mobile, a two-finger pinch, always
 * clamped to scaleRange. The scale property reads only localScale.x and writes the clamped value
 * to all three axes.
 */
using Components.Attributes;
using ViewComponents.Data;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Components
{
	/// <summary>
	///     用于移动端调整物体缩放的组件
	/// </summary>
	public class ScaleAdjuster : MonoBehaviour, IScrollHandler
	{
		[AllowNone]
		public Transform target;

		public FloatRange scaleRange = new FloatRange {Min = 0.3f, Max = 1.6f};

		[SerializeField]
		private float scrollSpeed = 1f;

		[SerializeField]
		private float gestureSpeed = 1f;

		private float scale
		{
			set
			{
				target.localScale = Mathf.Clamp (value, scaleRange.Min, scaleRange.Max) * Vector3.one;
			}

			get
			{
				return target.localScale.x;
			}
		}


		private float oldTwoFingerDistance;

		private void Update ()
		{
			if (!FeatureConfig.IsMobile)
			{
				return;
			}

			// A pinch needs two touches; with fewer, the stored distance is not updated.
			if (Input.touchCount < 2)
			{
				return;
			}

			var touch1 = Input.GetTouch (0);
			var touch2 = Input.GetTouch (1);
			float newTwoFingerDistance = (touch1.position - touch2.position).magnitude;
			// Frames where a finger has just begun are skipped because the stored distance is
			// stale. It is still refreshed below, so the next frame measures a real change.
			if ((touch1.phase == TouchPhase.Moved || touch2.phase == TouchPhase.Moved)
				&& touch1.phase != TouchPhase.Began && touch2.phase != TouchPhase.Began)
			{
				// Example: gestureSpeed 1 and a spread from 200 to 210 pixels add 10, which clamps
				// to Max 1.6.
				scale += gestureSpeed * (newTwoFingerDistance - oldTwoFingerDistance);
			}

			oldTwoFingerDistance = newTwoFingerDistance;
		}

		public void OnScroll (PointerEventData eventData)
		{
			float delta = eventData.scrollDelta.y;
			if (delta == 0)
			{
				return;
			}

			// Each wheel notch of 1 adds scrollSpeed to the scale, and negative deltas shrink it.
			scale += scrollSpeed * delta;
		}
	}
}
