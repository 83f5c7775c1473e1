using UnityEngine;

namespace ViewComponents.Data
{
	/// <summary>
	/// Colours written as hex strings, as the servers send them ("RRGGBB" or "RRGGBBAA", with or
	/// without a leading '#').
	/// </summary>
	public static class ColorString
	{
		/// <summary>
		/// False, with color left black, for an empty or unparsable string.
		/// </summary>
		public static bool Hex2Color(string hex, out Color color)
		{
			if (string.IsNullOrEmpty(hex))
			{
				color = Color.black;
				return false;
			}
			return ColorUtility.TryParseHtmlString(hex[0] == '#' ? hex : "#" + hex, out color);
		}
	}
}
