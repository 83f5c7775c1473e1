/*
 * Static helpers that convert strings to bools leniently, bools to "1" or "0", and ints to and
 * from hexadecimal text.
 */
using System;


namespace Nornerio.Bamboo
{
    public static class Converter
    {
        /// <summary>
        /// 与 C 版本不兼容的 macOs / ios / unity 等
        /// jalranix.desk.win => Convert.ToBoolean failed anywhere :)
        /// </summary>
        public static bool ToBool(string str)
        {
            // The match ignores case, so "TRUE" and "True" both give true. Null, "0", "yes" and
            // any other text give false instead of throwing.
            return "1".Equals(str, StringComparison.OrdinalIgnoreCase) ||
                   "true".Equals(str, StringComparison.OrdinalIgnoreCase);
        }

        public static string ToIntStr(this bool value)
        {
            return value ? "1" : "0";
        }

        public static string ToHexStr(this int value)
        {
            return value.ToString("X");
        }

        public static string ToHexStr(this int value, int hexStrMinLength)
        {
            return value.ToString($"X{hexStrMinLength}");
        }

        public static int HexStrToInt(string hexStr)
        {
            return Int32.Parse(hexStr, System.Globalization.NumberStyles.AllowHexSpecifier);
        }
    }
}
