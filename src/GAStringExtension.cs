using System.Text;

/// <summary>
/// String helpers for analytics event fields.
/// </summary>
public static class GAStringExtension
{
    /// <summary>
    /// GameAnalytics takes only letters, digits, spaces and - _ . ( ) ! ? in an event field, so
    /// every other character (a Chinese prop name, the ':' that separates fields) is written as
    /// 'u' and its four hex digits: "金币" gives "u91D1u5E01".
    /// </summary>
    public static string ToGAUnicodeString(this string str)
    {
        var sb = new StringBuilder(str.Length);
        foreach (var c in str)
        {
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.()!? ".IndexOf(c) >= 0)
            {
                sb.Append(c);
            }
            else
            {
                sb.Append('u').Append(((int)c).ToString("X4"));
            }
        }
        return sb.ToString();
    }
}
