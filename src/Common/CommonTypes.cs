/*
 * Shared enums and small messages: game and room types, a countdown manager contract, a table
 * score background flag and a sound key.
 */
using System;

namespace Common
{
    /// <summary>
    /// Values are explicit and not in declared order (SDH is 5, HZZZMJ 15), so rely on names or
    /// numbers, never on position.
    /// </summary>
    public enum GameType
    {
        Unknown = 0,
        PHZ = 1,
        HGW = 2,
        BYZP = 3,
        CSMJ = 4,
        NCMJ = 6,
        MITEDEX = 7,
        HZZZMJ = 15,
        PDK = 8,
        PDK15 = 9,
        EQW = 10,
        SREQW = 11,
        SDH = 5,
        NCGZ = 12,
        SITUAN = 13,
        DDZ = 14,
        EDH = 16,
        XIAOXIAOLE = 101,
        JIBUQI = 102,
        ALL = 999,
    }

    public interface ICountdownManager
    {
        void Countdown(GameBase.TSeatType st, float remainSec);
        void Clear();
        void Stop();
        /// <summary>
        /// Both setters return the manager, so calls can be chained.
        /// </summary>
        ICountdownManager SetPeace(bool isPeace);
        ICountdownManager SetSeatModel(Components.PlayerInfo.PlayerSeatModel seatModel);
    }

    public enum RoomType
    {
        NORMAL = 0,
        [Obsolete("已废弃。没删除仅为了避免旧资源反序列化时异常，不应再使用。")]
        BATTLE = 1,
        SPEED_MODE = 2,
        MJSCHOOL = 3,
        RECORD = 4,
        // A club room (PropEventModelController shows prop pop-ups there); no value of the server's.
        ClubRoom = 5,
    }
}

namespace Common.GameModel.Flag
{
    [Serializable]
    [GameBase.EventQueueMessage("", "game", Channel = "game")]
    public struct TableScoreBgFlag
    {
        /// <summary>
        /// Carries one show flag; its struct is tagged EventQueueMessage with Channel "game".
        /// </summary>
        public bool show;
    }
}

namespace Common.GameModel.View
{
    public struct SoundType
    {
        public string regionId;
        public GameBase.TSex sex;
    }
}
