/*
 * Null-tolerant extension helpers for System.Array. Length and index checks treat a null array as
 * empty, and element reads fall back to a default instead of throwing on a bad index. Copy and
 * append helpers return new typed arrays.
 */
using System;

namespace System
{
    public static class ArrayExt
    {
        public static int SafeLength(this Array array)
        {
            return array != null ? array.Length : 0;
        }

        public static bool IsValidIdx(this Array array, int idx)
        {
            return array != null && (idx >= 0 && idx < array.Length);
        }

        /// <summary>
        /// A null array or out-of-range index yields defaultValue; for reference types, a null
        /// element also yields defaultValue.
        /// </summary>
        public static T SafeGetWithDefault<T>(this Array array, int idx, T defaultValue)
        {
            var rtn = IsValidIdx(array, idx) ? (T)array.GetValue(idx) : defaultValue;

            if (typeof(T).IsClass && rtn == null)
            {
                rtn = defaultValue;
            }

            return rtn;
        }


        /// <summary>
        /// The fallback is the element at defaultIdx, e.g. index 5 on {"a","b"} returns "a"; if
        /// defaultIdx is also invalid, default(T) is used.
        /// </summary>
        public static T SafeGet<T>(this Array array, int idx, int defaultIdx = 0)
        {
            var defaultValue = IsValidIdx(array, defaultIdx) ? (T)array.GetValue(defaultIdx) : default(T);

            return SafeGetWithDefault(array, idx, defaultValue);
        }
        public static bool IsNullOrEmpty(this Array array)
        {
            return array.SafeLength() == 0;
        }
        /// <summary>
        /// Returns null, not an empty array, for a null or empty source.
        /// </summary>
        public static T[] Copy<T>(this Array array, int num)
        {
            if (array.IsNullOrEmpty()) return null;
            var rlt = new T[num];
            Array.Copy(array, rlt, num);
            return rlt;
        }
        /// <summary>
        /// Both Add overloads leave the source untouched and return a new array with the additions
        /// after the original elements.
        /// </summary>
        public static T[] Add<T>(this Array array, T[] add)
        {
            var rlt = new T[array.Length + add.Length];
            Array.Copy(array, rlt, array.Length);
            Array.Copy(add, 0, rlt, array.Length, add.Length);
            return rlt;
        }
        public static T[] Add<T>(this Array array, T newOne)
        {
            var rlt = new T[array.Length + 1];
            Array.Copy(array, rlt, array.Length);
            rlt[array.Length] = newOne;
            return rlt;
        }

    }
}
