/*
 * Formats durations as compact day-to-second strings and converts epoch values to local DateTime.
 */
using System;
using Nornerio.Bamboo;
using System.Linq;
using System.Text;

public static class TimeUtility
{
    public static DateTime TimeSpanToDateTime(long span)
    {
        return EpochTime.ToUtcDateTime(span).ToLocalTime();
    }

    /// <summary>
    /// Starts at the largest nonzero unit, covers at most digit units and skips zeros, e.g. 1 day 0
    /// h 5 min with digit 2 gives "1天". A zero span yields "", sub-second parts are dropped, and
    /// unitsStr needs four labels in day-to-second order.
    /// </summary>
    public static string FriendlyShortTimeSpan(TimeSpan timeSpan, int digit, string[] unitsStr = null)
    {
        var numbers = new[] { timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds };
        var units = unitsStr ?? new[] {"天", "时", "分", "秒"};

        var firstIdx = Array.FindIndex(numbers, d => d > 0);
        if (firstIdx == -1)
        {
            firstIdx = numbers.Length - 1;
        }
        var endIdx = Math.Min(numbers.Length, firstIdx + digit);

        var sBuilder = new StringBuilder();
        for (var i = firstIdx; i < endIdx; i++)
        {
            if (numbers[i] != 0)
            {
                sBuilder.Append(numbers[i]);
                sBuilder.Append(units[i]);
            }
        }

        return sBuilder.ToString();
    }

    public static string ToTimeString(this long milliseconds, int digit = 4, string[] unitsStr = null)
    {
        return FriendlyShortTimeSpan(TimeSpan.FromMilliseconds(milliseconds), digit, unitsStr);
    }
}
