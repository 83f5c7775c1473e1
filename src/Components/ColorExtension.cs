/*
 * Returns a copy of a colour with only its alpha replaced.
 */
using UnityEngine;

namespace Components
{
	public static class ColorExtension
	{
		public static Color WithNewAlpha(this Color c, float alpha) { c.a = alpha; return c; }
	}
}
