/*
 * Sends speed mode design events through GAImportBase with value 0. Each event name is
 * "SpeedMode:" plus an action, the current server multiple and the level. For example, RequestJump
 * at multiple 10 and level 2 sends "SpeedMode:RequestJumpToField:10:2".
 */
using GameBase;
using Common.SpeedMode;

namespace Common.SpeedMode
{
	public class GAImportSpeedMode
	{
		const string PREFIX = "SpeedMode:";
		static string wrapEvent (string name)
		{
			return PREFIX + name;
		}

		static ulong CurrentServerMultiple {

			get{
				var info = AppController.Instance.JoinServerInfo;

				// With no joined server the multiple reads 0, so events still go out with 0 in
				// that slot.
				if (info == null) {
					return 0;
				}

				return info.m_Multiple;
			}
		}

		#region 快速桌相关
		/// <summary>
		///	请求进入高倍
		/// </summary>
		/// <param name="gameSign">Game sign.</param>
		/// <param name="level">Level.</param>
		public static void RequestJump (string gameSign, uint level)
		{

			GAImportBase.NewDesignEvent (gameSign, wrapEvent ("RequestJumpToField:" + CurrentServerMultiple + ":" + level), 0f);
		}

		/// <summary>
		///	取消进入高倍
		/// </summary>
		/// <param name="gameSign">Game sign.</param>
		/// <param name="level">Level.</param>
		public static void CancelJump (string gameSign, uint level)
		{
			GAImportBase.NewDesignEvent (gameSign, wrapEvent ("CancelJumpToField:" + CurrentServerMultiple + ":" + level), 0f);

		}

		/// <summary>
		///	进入高倍
		/// </summary>
		/// <param name="gameSign">Game sign.</param>
		/// <param name="level">Level.</param>
		public static void JumpRoom (string gameSign, uint level)
		{
			GAImportBase.NewDesignEvent (gameSign, wrapEvent ("JumpToField:" + CurrentServerMultiple + ":" + level), 0f);

		}
		#endregion
	}
}
