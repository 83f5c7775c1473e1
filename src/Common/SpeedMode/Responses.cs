/*
 * Incoming speed mode responses, each bound by CommHeader to a header string and parsed from a
 * string list. Entry 0 is never read, so the payload starts at index 1. A list shorter than two
 * entries makes the support and enter parsers throw.
 */
using System;
using System.Collections.Generic;
using GameBase;

namespace Common.SpeedMode
{
	public class Responses
	{
		/// <summary>
		/// 响应快速桌是否支持
		/// </summary>
		[EventQueueMessage("", "game", Channel = "game.speedmode")]
		[CommHeader("<s_CtrlSpeedMode_Support>")]
		public struct SpeedModeSupport : IResponse
		{
			public bool isSupported;

			public void Parse(List<string> strList, Int64 ticks)
			{
				isSupported = SysImport.strToBool(strList[1]);
			}
		}

		/// <summary>
		/// 快速桌场次信息
		/// </summary>
		[EventQueueMessage("", "game", Channel = "game.speedmode")]
		[CommHeader("<s_CtrlSpeedMode_Fields>")]
		public struct SpeedModeFields : IResponse
		{
			public List<SpeedModeFieldInfo> fields;

			public void Parse(List<string> strList, Int64 ticks)
			{
				fields = new List<SpeedModeFieldInfo>();
				// Each entry is "level;multiple", so "2;100" gives level 2 and multiple 100.
				// Entries with fewer than two parts are logged and skipped, and extra parts are
				// ignored. Non-numeric parts make uint.Parse or ulong.Parse throw.
				for (int i = 1; i < strList.Count; i++)
				{
					var info = strList[i].Split(';');
					if(info.Length < 2)
					{
						DebugWrapper.LogError("Speed mode field data error: " + strList[i]);
						continue;
					}
					fields.Add(new SpeedModeFieldInfo()
					{
						level = uint.Parse(info[0]),
						multiple = ulong.Parse(info[1]),
					});
				}
			}
		}

        /// <summary>
        /// 响应进入快速桌成功
        /// </summary>
		[EventQueueMessage("", "game", Channel = "game.speedmode")]
		[CommHeader("<s_CtrlSpeedMode_EnterField>")]
        public struct SpeedModeEnter : IResponse
        {
			public uint level;

            public void Parse(List<string> strList, Int64 ticks)
            {
				level = uint.Parse(strList[1]);
            }
        }
	}
}
