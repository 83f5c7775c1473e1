using UnityEngine;

namespace Components.Avatar
{
	public static class AngleExtensions
	{
		/// <summary>
		/// Brings the angle back by one turn when it has gone past a full turn either way, then
		/// clamps it to [min, max]; for example 370 gives 10, and -365 gives -5.
		/// </summary>
		public static float ClampAngle(this float angle, float min, float max)
		{
			if (angle < -360f)
				angle += 360f;
			if (angle > 360f)
				angle -= 360f;
			return Mathf.Clamp(angle, min, max);
		}
	}
}
