using System;
using System.Collections.Generic;

/// <summary>
/// Sequence helpers the parts call on any IEnumerable: ForEach with the item, or with the item and
/// its index in the order the sequence gives them.
/// </summary>
public static class TypeUtility {
  public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
    foreach(var item in source) {
      action(item);
    }
  }

  public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action) {
    int index = 0;
    foreach(var item in source) {
      action(item, index++);
    }
  }
}
