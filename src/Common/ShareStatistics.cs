/*
 * Counts shares per calendar day: SharedOnce restarts the count when the stored date is not today,
 * and GetTimes reports 0 for a stale date.
 */
using System;
using Cheers;

namespace Common
{
	[Serializable]
	public class ShareStatistics
	{
		public DateTime date;
		public int times;

		public ShareStatistics()
		{
			date = DateTime.Today;
			times = 0;
		}

		public void SharedOnce()
		{
			var now = DateTime.Today;
			if (now.Date != date.Date)
			{
				//reset
				date = now;
				times = 0;
			}

			times += 1;
		}

		public int GetTimes()
		{
			if (DateTime.Today.Date != date.Date)
				return 0;
			return times;
		}
	}
}
