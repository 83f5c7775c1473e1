/*
 * Builds the outgoing hall requests as string lists: the first entry is a tag constant declared
 * here and the rest are positional arguments. HallCommBase passes each list to sendData, and the
 * logon tag also keys the logon timeout on its timer.
 */
using System.Collections.Generic;


namespace GameBase
{
	public class HallClientMsgFormat
	{
		//<c_*> 故意跟held保持一样
		public const string ch_TestConnectionAlive="<ch_Living>";
		public const string ch_RequireChat="<ch_Chat>";
		public const string ch_RequireAutoJoinRoom = "<ch_Auto_Join> ";
		public const string ch_RequireQueueJoinRoom = "<ch_Queue>";//匹配开始
		public const string ch_TestDelay = "<c_Delay>";//测试延时
		public const string ch_CompleteScenesAnimation = "<ch_Scene_Finish>";//场景动画播放完了
		public const string ch_User_Logon = "<ch_Logon>";

		public static List<string> formatTestConnectionAlive()
		{
			var ret = new List<string>()
			{
				ch_TestConnectionAlive
			};
			return ret;
		}

		public static List<string> formatLoginInfos(string gameSign,string token)
		{
			// The order is fixed: logon tag, two constant placeholder strings, app version, game
			// sign, device info, a zero, then the token. The receiver reads these fields by
			// position.
			var ret = new List<string>()
			{
				ch_User_Logon,
				"NullUserName",
				"NullPassword",
				Configs.AppVersion,
				gameSign,
				SystemAPI.getDeviceInfos(),
				0.ToString(),
				token
			};
			return ret;
		}

		public static List<string> formatRequireChat(string destUser,string chatContent)
		{
			var ret = new List<string>()
			{
				ch_RequireChat,
				destUser,
				chatContent
			};
			return ret;
		}

		public static List<string> formatRequireAutoJoinRoom()
		{
			var ret = new List<string>()
			{
				ch_RequireAutoJoinRoom
			};
			return ret;
		}



		public static List<string> formatRequireQueueJoinRoom(bool isQuque)
		{
			// The flag is sent as text of the integer that SysImport.boolToInt returns, not as
			// "True"/"False".
			var ret = new List<string>()
			{
				ch_RequireQueueJoinRoom,
				SysImport.boolToInt(isQuque).ToString()
			};
			return ret;
		}

		public static List<string> formatTestDelay()
		{
			var ret = new List<string>()
			{
				ch_TestDelay
			};
			return ret;
		}
		public static List<string> formatCompleteScenesAnimation()
		{
			var ret = new List<string>()
			{
				ch_CompleteScenesAnimation
			};
			return ret;
		}
	}
}
