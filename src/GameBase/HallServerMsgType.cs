/*
 * Holds tag strings for server-to-hall messages. HallCommBase.registerMsgProcs uses many of them
 * as dispatcher keys to pick a handler for each incoming message. The first entry of an incoming
 * string list is compared with these values, so a changed string stops its handler from being
 * reached.
 */
namespace GameBase
{
	public class HallServerMsgType
	{
		//<s_*>=server to client
		//<c_*>=client to server

		//<s_*> 故意跟master保持一样
		public const string shRefreshServerInfo = "<sh_ServerInfo_Refresh>";
		public const string shRefreshUser = "<sh_UI>";
		public const string shRefreshUserNames = "<sh_UI_Names>";
		public const string shClearUsers = "<sh_UI_Clear>";
		public const string shInitCompletion = "<sh_Init_Finish>";
		public const string shUserLeave = "<sh_User_Leave>";
		public const string shPlayerChat = "<sh_Chat>";
		public const string shSelfJoinRoom = "<sh_Qiju_Join_Self>";
		public const string shNotEnoughMoney = "<sh_NotEnough_Money>";
		public const string shQueuePlayerCount = "<sh_Queue>";

		public const string shSelfQueueInfo = "<sh_Queue_Self>";
		public const string shQueueCompletion = "<sh_Queue_Ok>";
		public const string shGameTax = "<sh_PaiJu_SvMoney>";
        public const string shApplyDelay = "<s_Delay>";//返回延时
		public const string shTotalOperationTime = "<sg_TimeBank_Total>";//返回保押总时间
		public const string shRemainOperationTime = "<sg_TimeBank_Cur>";//返回操作时间
		public const string shSceneAnimation = "<sh_Scene_Play>";
	}
}
