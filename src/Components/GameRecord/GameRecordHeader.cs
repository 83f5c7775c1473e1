using System;
using Common;

namespace Components.GameRecord
{
    /// <summary>
    /// What a saved game record says about itself: who played which game where, when it was
    /// saved and the score, the server's id and likes once uploaded, and the file it lives in.
    /// default(GameRecordHeader) stands for no record.
    /// </summary>
    [Serializable]
    public struct GameRecordHeader
    {
        public string ID;
        public string UserName;
        public string GameSign;
        public string ServerName;
        public long Multiply;
        public RoomType RoomType;
        public DateTime SaveTime;
        public long Score;
        public bool IsBigWin;
        public int LikeCount;
        public bool ILoveIt;
        public string FilePath;
    }
}
