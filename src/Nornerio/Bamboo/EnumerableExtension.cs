/*
 * Extension methods that run an action on each element of a sequence, in enumeration order, and
 * can also pass the element's position.
 */
using System;
using System.Collections.Generic;

namespace Nornerio.Bamboo
{
    public static class EnumerableExtension
    {
        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException(nameof(enumerable));
            }

            foreach (var item in enumerable)
            {
                action.Invoke(item);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T, int> action)
        {
            if (enumerable == null)
            {
                throw new ArgumentNullException(nameof(enumerable));
            }

            // The index starts at 0 and follows enumeration order, so ["a", "b"] gives ("a", 0)
            // and then ("b", 1).
            var i = 0;
            foreach (var item in enumerable)
            {
                action.Invoke(item, i);
                ++i;
            }
        }
    }
}
