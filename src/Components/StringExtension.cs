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

		public static bool IsNullOrEmpty(this string str)
		{
			return string.IsNullOrEmpty(str);
		}

		/// <summary>
		/// SysImport.strIsEqualIgnoreCase as an extension.
		/// </summary>
		public static bool strIsEqualIgnoreCase(this string a, string b)
		{
			return GameBase.SysImport.strIsEqualIgnoreCase(a, b);
		}

		/// <summary>
		/// The string, or "" for null.
		/// </summary>
		public static string GetSafeString(this string str)
		{
			return str ?? string.Empty;
		}
	}
}
