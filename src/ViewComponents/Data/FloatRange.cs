using System;

namespace ViewComponents.Data
{
	/// <summary>
	/// An inclusive real-number range set in the inspector.
	/// </summary>
	[Serializable]
	public struct FloatRange
	{
		public float Min;
		public float Max;

		public FloatRange(float min, float max)
		{
			Min = min;
			Max = max;
		}
	}
}
