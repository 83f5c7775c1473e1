using System;

namespace ViewComponents.Data
{
	/// <summary>
	/// An inclusive whole-number range set in the inspector.
	/// </summary>
	[Serializable]
	public struct IntRange
	{
		public int Min;
		public int Max;

		public IntRange(int min, int max)
		{
			Min = min;
			Max = max;
		}
	}
}
