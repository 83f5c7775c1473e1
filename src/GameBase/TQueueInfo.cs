/*
 * Matchmaking queue state; reset clears both flags but leaves roomLevel unchanged.
 */
namespace GameBase
{
    //排队信息结构体.
    public struct TQueueInfo
    {
        public bool selfIsQueue;		//自己是否排队.
        public bool isMatchCompletion;	//排队是否完成.
        public uint    roomLevel;		//房间等级

        public void reset()
        {
            selfIsQueue      = false;
            isMatchCompletion = false;
        }
    }
}
