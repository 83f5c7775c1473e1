using System.Collections.Generic;

/// <summary>
/// Index lookups on typed arrays that never throw: a null array or an index out of range gives the
/// default instead.
/// </summary>
public static class ExtArray
{
    public static T SafeGet<T>(this T[] array, int idx)
    {
        return SafeGetWithDefault(array, idx);
    }

    /// <summary>
    /// A stored null counts as missing too, so the default comes back for it as well.
    /// </summary>
    public static T SafeGetWithDefault<T>(this T[] array, int idx, T defaultValue = default(T))
    {
        if (array == null || idx < 0 || idx >= array.Length)
        {
            return defaultValue;
        }
        var rtn = array[idx];
        return rtn == null ? defaultValue : rtn;
    }
}
