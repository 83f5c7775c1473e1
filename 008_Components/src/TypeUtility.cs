using System;
using System.Collections.Generic;

/// <summary>
/// Runs an action on each element of a sequence, in order; also called as an extension
/// (cards.ForEach(...)).
/// </summary>
public static class TypeUtility
{
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (var item in items)
        {
            action(item);
        }
    }

    /// <summary>
    /// The action is given each element with its index in the sequence.
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> items, Action<T, int> action)
    {
        int index = 0;
        foreach (var item in items)
        {
            action(item, index++);
        }
    }
}
