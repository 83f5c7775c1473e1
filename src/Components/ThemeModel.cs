/*
 * Value type wrapping a single ThemeType selection.
 */
namespace Components
{
	public struct ThemeModel
	{
		public ThemeType themeType;

		public ThemeModel(ThemeType themeType)
		{
			this.themeType = themeType;
		}
	}
}
