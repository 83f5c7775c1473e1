using System;
using System.Collections.Generic;

namespace Components.GameRecord
{
    /// <summary>
    /// A saved game, as the serializer reads and writes it and the player view plays it: the
    /// header, the room and seat the player sat in, and every message the game server sent, in
    /// the order received.
    /// </summary>
    [Serializable]
    public class GameRecord
    {
        public GameRecordHeader Header;
        public string RoomName = "";
        public int SeatIndex = -1;
        public List<Message> Messages = new List<Message>();
    }
}
