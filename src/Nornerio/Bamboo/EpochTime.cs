/*
 * Converts a DateTime to Unix-epoch milliseconds and converts a millisecond count back to a UTC
 * DateTime.
 */
using System;

namespace Nornerio.Bamboo
{
    public static class EpochTime
    {
        static readonly DateTime origin = new DateTime(1970, 01, 01, 0, 0, 0, DateTimeKind.Utc);
        public static long ToEpochTime(this DateTime date)
        {
            // Local and unspecified kinds are converted from local time to UTC before the
            // subtraction, and the cast to long drops any fraction of a millisecond.
            return (long)(date.ToUniversalTime() - origin).TotalMilliseconds;
        }
        public static DateTime ToUtcDateTime(long timestamp)
        {
            return origin.AddMilliseconds(timestamp);
        }
    }
}
