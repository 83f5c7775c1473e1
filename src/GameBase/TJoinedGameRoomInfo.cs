/*
 * Room the player has joined, with its name, seat index and started flag; reset sets seatIdx to
 * -1.
 */
namespace GameBase
{
    //房间信息.
    public struct TJoinedGameRoomInfo
    {
        public string roomName;			//房间名字
        public int    seatIdx;			//座位索引号
        public bool   gameStarted;		//游戏已经是否开始

        public void reset()
        {
            roomName    = "";
            seatIdx     = -1;
            gameStarted = false;
        }
    }
}
