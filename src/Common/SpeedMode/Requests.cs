/*
 * Outgoing speed mode messages, each packed as a string list that begins with its message header.
 * The support check adds a fixed version string. The queue request adds the queue flag converted
 * by SysImport.boolToStr and then the level as decimal text.
 */
using System.Collections.Generic;
using GameBase;

namespace Common.SpeedMode
{
    public class Requests
    {
        /// <summary>
        /// 检测是否支持快速桌
        /// </summary>
        [EventQueueMessage("", "game", Channel = "game.speedmode")]
        public struct CheckSpeedModeSupport
        {
            private const string VERSION = "1.0.0";

            public List<string> Pack()
            {
                return new List<string>{
                    "<c_CtrlSpeedMode_Support>",
                    VERSION
                };
            }
        }


		/// <summary>
		/// 快速桌排队
		/// </summary>
		[EventQueueMessage("", "game", Channel = "game.speedmode")]
		public struct SpeedModeQueue
		{
			public bool isQueue;
			public uint level;
			public List<string> Pack()
			{
				return new List<string>{
					"<ch_CtrlSpeedMode_Queue>",
					SysImport.boolToStr(isQueue),
					level.ToString(),
				};
			}
		}
	}
}
