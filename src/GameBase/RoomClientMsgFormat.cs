using System.Collections.Generic;

namespace GameBase
{
    /// <summary>
    /// 客户端发送的协议数据格式
    /// </summary>
    public class RoomClientMsgFormat
    {
        /// <summary>
        /// 托管请求
        /// </summary>
        public const string cgRequireDelegate = "<cg_Svr_Replace>";
        /// <summary>
        /// 退出房间请求协议
        /// </summary>
        public const string cgRequireExitRoom = "<cg_Qiju_PlayerOut>";
        /// <summary>
        /// 更换座位请求协议
        /// </summary>
        public const string cgRequireChangeSeat = "<cg_Choose_Seat>";
        /// <summary>
        /// 客户端请求聊天转发给服务器
        /// </summary>
        public const string cgRequireChat = "<cg_Chat>";
        /// <summary>
        /// 请求确认开始游戏(表示自己已经准备好)
        /// </summary>
        public const string cgRequestToStart = "<cg_Qiju_Start>";
        /// <summary>
        ///客户端请求强退
        /// </summary>
        public const string cgForceExitRoom = "<cg_Force_Close>";

        /// <summary>
        /// 格式化托管数据
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="seatIdx"></param>
        /// <param name="isDelegate"></param>
        /// <returns></returns>
        public static List<string> formatRequireDelegate(string roomName, int seatIdx, bool isDelegate)
        {
            List<string> data = new List<string>
            {
                cgRequireDelegate,
                roomName,
                seatIdx.ToString(),
                SysImport.boolToStr(isDelegate)
            };
            return data;
        }
        /// <summary>
        /// 格式化退出房间协议
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="playerName"></param>
        /// <returns></returns>
        public static List<string> formatRequireExitRoom(string roomName, string playerName)
        {
            return new List<string>
            {
                cgRequireExitRoom,
                roomName,	//房间名称
				playerName	//玩家名称
			};
        }
        /// <summary>
        /// 格式化退出房间协议
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="playerName"></param>
        /// <param name="seatIdx"></param>
        /// <returns></returns>
        public static List<string> formatRequireExitRoom(string roomName, string playerName, int seatIdx)
        {
            List<string> data = formatRequireExitRoom(roomName, playerName);
            data.Add(seatIdx.ToString());
            return data;
        }
        /// <summary>
        /// 格式化换座请求
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="curSeatIdx"></param>
        /// <param name="newSeatIdx"></param>
        /// <returns></returns>
        public static List<string> formatRequireChangeSeat(string roomName, int curSeatIdx, int newSeatIdx)
        {
            return new List<string>
            {
                cgRequireChangeSeat,
                roomName,
                curSeatIdx.ToString(),
                newSeatIdx.ToString()
            };
        }
        /// <summary>
        /// 格式化聊天请求
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="destName"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public static List<string> formatRequireChat(string roomName, string destName, string content)
        {
            return new List<string>
            {
                cgRequireChat,
                roomName,
                destName,
                content
            };
        }
        /// <summary>
        /// 格式化请求游戏开始
        /// </summary>
        /// <param name="roomName"></param>
        /// <param name="seatIdx"></param>
        /// <returns></returns>
        public static List<string> formatRequestToStart(string roomName, int seatIdx)
        {
            return new List<string>
            {
                cgRequestToStart,
                roomName,
                seatIdx.ToString()
            };
        }
        /// <summary>
        /// 格式化请求强退
        /// </summary>
        /// <returns></returns>
        public static List<string> formatRequestForceExitRoom()
        {
            List<string> data = new List<string>
            {
                cgForceExitRoom,
            };
            return data;
        }
    }
}
