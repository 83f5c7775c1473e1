/*
 * Renders values, sequences and dictionaries as readable text. Strings get quotes, null becomes
 * "null", sequences are wrapped in brackets and dictionaries in braces, and both collection forms
 * go through FormatEnumerable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Nornerio.Bamboo
{
    public static class Formatter
    {
        public static string Format(this object o)
        {
            // The runtime type check means a string passed as object still gets quotes:
            // (object)"a" gives "\"a\"", while 5 gives "5".
            return o is string ? $"\"{o}\"" : (o?.ToString() ?? "null");
        }

        public static string Format(this string str)
        {
            return "\"" + str + "\"";
        }

        public static string Format<T>(this IEnumerable<T> enumerable, string separator = ", ")
        {
            // Each element goes through the object overload, so [1, "x", null] renders as [1, "x",
            // null] with the x quoted.
            return FormatEnumerable(enumerable, d => d.Format(), separator, "[", "]");
        }

        public static string Format<TKey, TValue>(
            this IDictionary<TKey, TValue> dict, 
            string kvSeparator = ": ", 
            string separator = ", ")
        {
            return FormatEnumerable(dict, (kv) => kv.Key.Format() + kvSeparator + kv.Value.Format(), separator, "{", "}");
        }

        public static string FormatEnumerable<T>(
            IEnumerable<T> data,
            Func<T, string> itemFormatter,
            string separator,
            string beginString, string endString)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
        
            return beginString + string.Join(separator, data.Select(itemFormatter)) + endString;
        }
    }
}
