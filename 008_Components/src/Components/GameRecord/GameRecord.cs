using System;

namespace Components.GameRecord
{
    /// <summary>
    /// A saved game, as the serializer reads and writes it and the player view plays it.
    /// </summary>
    [Serializable]
    public class GameRecord
    {
        public GameRecordHeader Header;
    }
}
