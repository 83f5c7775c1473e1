using System;
using System.Collections;
using System.Text;

namespace GameBase
{
    /// <summary>
    /// System helpers of the game layer: the wire form of booleans ("1"/"0"), string compares,
    /// the text encodings of files and of the game servers, and time conversion.
    /// </summary>
    public static class SysImport
    {
        private static Encoding s_serverEncoding;

        public static bool strToBool(string str)
        {
            return str != null && (str.Trim() == "1" || string.Equals(str.Trim(), "true", StringComparison.OrdinalIgnoreCase));
        }

        public static string boolToStr(bool value)
        {
            return value ? "1" : "0";
        }

        public static int boolToInt(bool value)
        {
            return value ? 1 : 0;
        }

        public static bool strIsEqual(string a, string b)
        {
            return string.Equals(a, b, StringComparison.Ordinal);
        }

        public static bool strIsEqualIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The items joined by the separator (a comma when none is given); null gives an empty string.
        /// </summary>
        public static string printArray(this IEnumerable items, string separator = ",")
        {
            if (items == null)
            {
                return string.Empty;
            }
            var sb = new StringBuilder();
            bool first = true;
            foreach (var item in items)
            {
                if (!first)
                {
                    sb.Append(separator);
                }
                sb.Append(item);
                first = false;
            }
            return sb.ToString();
        }

        /// <summary>
        /// A shallow copy of the array; null stays null.
        /// </summary>
        public static T[] ArrayCopy<T>(T[] source)
        {
            if (source == null)
            {
                return null;
            }
            var copy = new T[source.Length];
            Array.Copy(source, copy, source.Length);
            return copy;
        }

        public static long ticksRoundToMilliseconds(long ticks)
        {
            return (long)Math.Round((double)ticks / TimeSpan.TicksPerMillisecond);
        }

        /// <summary>
        /// The encoding of the game's own files and HTTP bodies.
        /// </summary>
        public static Encoding getDefaultEncoding()
        {
            return Encoding.UTF8;
        }

        /// <summary>
        /// The encoding of the game servers' text protocol: GBK (code page 936).
        /// </summary>
        public static Encoding getCommunicationEncoding()
        {
            if (s_serverEncoding == null)
            {
                Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                s_serverEncoding = Encoding.GetEncoding(936);
            }
            return s_serverEncoding;
        }

        /// <summary>
        /// The encoding the server of the given game sign speaks; every game server uses the
        /// common protocol encoding.
        /// </summary>
        public static Encoding getGameServerEncoding(string gameSign)
        {
            return getCommunicationEncoding();
        }
    }
}
