/*
 * Static helpers that read screen size and DPI to sort the device into phone, tablet or PC by
 * orientation, and that suggest grid dimensions. The component itself only draws these values in a
 * label from OnGUI. The size class uses the diagonal in inches, sqrt(w² + h²) / DPI.
 */
using System.Globalization;
using UnityEngine;

namespace Components.Layout.Responsive
{
	public class ScreenParams : MonoBehaviour
	{
		private const float SmartphoneMaxInches = 7f;
		private const float TabletMaxInches = 10f;

		public static float Width => Screen.width;
		public static float Height => Screen.height;
		public static float DPI
		{
			get
			{
				// Readings below 25 or above 1000, including zero, are replaced with 150 so the
				// inch maths stays finite.
				if (Screen.dpi < 25 || Screen.dpi > 1000f)
				{
					return 150f;
				}
				
				return Screen.dpi;
			}
		}
		
		public static string AspectRatio
		{
			get
			{
				// The ratio is rounded to two decimals, e.g. 1920/1080 = 1.777 becomes "1.78",
				// which maps to 16:9. Any ratio not listed falls back to 16:10.
				var ratio = Width / Height;
				var sRatio = ratio.ToString("F2", CultureInfo.InvariantCulture).Substring(0, 4);

				return sRatio switch
				{
					"1.78" => "16:9",
					"1.33" => "4:3",
					"1.50" => "3:2",
					_ => "16:10"
				};
			}
		}
		
		public static DeviceScreen DeviceScreen
		{
			get
			{
				// Example: 1080x1920 at 400 DPI is 2202.9 / 400 ≈ 5.5 inches in portrait, so
				// SmartphonePortrait.
				var inches = CalculateScreenInches();

				if (Width > Height)
				{
					if (inches < SmartphoneMaxInches)
					{
						return DeviceScreen.SmartphoneLandscape;
					}

					return inches < TabletMaxInches ? DeviceScreen.TabletLandscape : DeviceScreen.PCLandscape;
				}
				else
				{
					if (inches < SmartphoneMaxInches)
					{
						return DeviceScreen.SmartphonePortrait;
					}

					return inches < TabletMaxInches ? DeviceScreen.TabletPortrait : DeviceScreen.PCPortrait;
				}
			}
		}
		
		private static float CalculateScreenInches()
		{
			return Mathf.Sqrt(Mathf.Pow(Width, 2) + Mathf.Pow(Height, 2)) / DPI;
		}

		public static GridDimensions SuggestedGridDimensions()
		{
			// Always 8x3, whatever the screen.
			return new GridDimensions(8, 3);
		}

		private string BuildString()
		{
			return $"W:{Width}, H:{Height}, DPI:{DPI}, IN:{CalculateScreenInches()}";
		}

		private void OnGUI()
		{
			GUI.Label(new Rect(0,0, Screen.width, 30), BuildString());
		}
	}
}
