/*
 * Null-tolerant helpers for lists and arrays: a count that treats null as zero, a bounds-checked
 * lookup with a fallback value, and an emptiness test.
 */
using System.Collections.Generic;

namespace Nornerio.Bamboo.Utils
{
    public static class ArrayExtension
    {
        public static int SafeLength<T>(this IList<T> array)
        {
            return array?.Count ?? 0;
        }

        public static T SafeGetWithDefault<T>(this IList<T> list, int index, T defaultValue)
        {
            if (list == null)
            {
                return defaultValue;
            }

            if (index < 0 || index >= list.Count)
            {
                return defaultValue;
            }

            // A null element also gives the fallback: for [null, "b"], index 0 returns
            // defaultValue.
            return list[index] ?? defaultValue;
        }

        public static bool IsNullOrEmpty<T>(this IList<T> array)
        {
            return array.SafeLength() == 0;
        }
    }
}
