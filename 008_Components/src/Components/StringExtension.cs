namespace Components
{
	public static class StringExtension
	{
		/// <summary>
		/// string.Format with the string as its format.
		/// </summary>
		public static string FormatWith(this string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}
}
