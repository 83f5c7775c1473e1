/*
 * Static helpers for joining part of a string list, converting bools and sex codes, and mapping a
 * player count onto a display fraction along a curve.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GameBase
{
    public class GameBaseFuncs
    {
        /// <summary>
        /// Joins from startIdx to the end, with the separator between items but not after the last.
        /// Example: ["a","b","c"], 1, "," gives "b,c". A startIdx at or past the end gives "".
        /// </summary>
        public static string strListToString(List<string> strList, int startIdx, string separator)
        {
            int count = strList.Count;
            StringBuilder sb = new StringBuilder();
            bool SeparatorNotEmpty = (separator != null) && (separator != "");
            for (int i = startIdx; i<count; ++i)
            {
                sb.Append(strList[i]);
                if (i < count - 1 && SeparatorNotEmpty)
                    sb.Append(separator);
            }
            return sb.ToString();
        }

        public static string boolToIntStr(bool bVal)
        {
            if (bVal)
                return "1";
            return "0";
        }

        public static TSex intToSex(int sx)
        {
            // Only 0 and 1 are cast; any other value falls back to sxFemale.
            if (sx >= 0 && sx < 2)
                return (TSex)sx;
            return TSex.sxFemale;
        }
        public static string sexToString(TSex sx)
        {
            switch (sx)
            {
                case TSex.sxFemale: return "女";
                case TSex.sxMale: return "男";
            }
            return "未知";
        }

        //只有在比较平滑的变化时最大竖直方向的变化才是 2 * 方向的中点值 
        public static float GetMapUserCount(long maxUserCount, long userCount, int midUserCount, float midPercentage)
        {
            if (userCount == 0)
                return 0;

            // Below midUserCount the value rises linearly to midPercentage of the maximum. Above
            // it, a quarter-circle of radius max*(1-midPercentage) climbs toward the maximum and
            // is clamped there. Above 99% of max, it is the max. Example with max 1000, mid 400,
            // pct 0.5: 200 users give 250, so 0.45; 700 users give sqrt(500²-200²)=458 plus 500 =
            // 958, so 1.158.
            long curialUserCount = 1;
            if (userCount > (long)(maxUserCount * 0.99))
            {
                curialUserCount = maxUserCount;
            }
            else if (userCount > midUserCount)
            {
                long rhmi = (long)(maxUserCount * (1 - midPercentage));
                long dnUselsMidCount = rhmi - (userCount - midUserCount);
                long userLessMaxCount = (long)Math.Sqrt(rhmi * rhmi - dnUselsMidCount * dnUselsMidCount) + (long)(maxUserCount * midPercentage);
                curialUserCount = userLessMaxCount > maxUserCount ? maxUserCount : userLessMaxCount;
            }
            else
            {
                curialUserCount = (long)(maxUserCount * midPercentage * userCount / midUserCount);
            }

            // The 0.2 offset lifts every non-zero count, so the result ranges from 0.2 up to 1.2,
            // while zero users return 0 earlier.
            return (curialUserCount * 1.0f) / maxUserCount + 0.2f;
        }
    }
}
