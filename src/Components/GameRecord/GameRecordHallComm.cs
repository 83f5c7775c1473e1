using Common;
using GameBase;

namespace Components.GameRecord
{
    /// <summary>
    /// The hall of a replay: no connection, a dispatcher of its own that the record player feeds,
    /// and hall data as the recorded player had it on joining the recorded room and seat, so the
    /// room starts as it did live.
    /// </summary>
    public class GameRecordHallComm : CustomHallComm
    {
        public GameRecordHallComm(TGameServerBase server, GameRecord record)
        {
            initComm(null, null, false);
            initCustomInfosWithEntranceDataBase(TLoginInfo.BuildWithPwdMD5(record.Header.UserName, null), server);
            m_CommDataBase.m_JoinedRoom.roomName = record.RoomName;
            m_CommDataBase.m_JoinedRoom.seatIdx = record.SeatIndex;
            m_CommDataBase.m_JoinedRoom.gameStarted = false;
        }
    }
}
