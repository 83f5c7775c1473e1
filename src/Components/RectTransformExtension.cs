using UnityEngine;

namespace Components
{
	/// <summary>
	/// Anchored position through a plain Transform that is a RectTransform on UI objects.
	/// </summary>
	public static class RectTransformExtension
	{
		public static Vector2 GetAnchoredPosition(this Transform transform) => ((RectTransform)transform).anchoredPosition;

		public static void SetAnchoredPosition(this Transform transform, Vector2 position) => ((RectTransform)transform).anchoredPosition = position;
	}
}
