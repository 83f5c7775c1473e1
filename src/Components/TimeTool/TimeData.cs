/*
 * Returns the current local time, falling back to UTC if reading local time throws, and converts
 * that value to epoch time through EpochTime.ToEpochTime.
 */
using Nornerio.Bamboo;

namespace Components.TimeTool
{
    public static class TimeData
    {
        /// <summary>
        /// 改成安全获取当前时间
        /// </summary>
        public static System.DateTime CurrentDateTime
        {
            get
            {
                try
                {
                    return System.DateTime.Now;
                }
                catch
                {
                    return System.DateTime.UtcNow;
                }
            }
        }

        public static long CurrentEpochTime => EpochTime.ToEpochTime(CurrentDateTime);
    }
}
