using System;
using GameBase;

namespace Common.GameModel
{
    /// <summary>
    /// The room line of the table: server name, bet and room number.
    /// </summary>
    [Serializable, EventQueueMessage("", "game", Channel = "game")]
    public class RoomInfoModel
    {
        public string serverName;
        public ulong bet;
        public string roomId;

        public RoomInfoModel(TGameServerBase serverInfo, string roomId)
        {
            this.serverName = serverInfo.m_ServerName;
            this.bet = serverInfo.m_Multiple;
            this.roomId = roomId;
        }
    }
}
