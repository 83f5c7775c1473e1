/*
 * Holds the s_Great_Win message type, taken from Protocol.s_GreatWin, under which PHZRoomComm
 * registers its handler.
 */
using UnityEngine;
using GameBase;

namespace PHZ
{
    /// <summary>
    /// 服务器消息类型
    /// </summary>
    public class RoomSrvMsgType
    {
        public const string s_Great_Win = Protocol.s_GreatWin;

    }
}
