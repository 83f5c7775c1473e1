/*
 * Queue state with counts and players; Status Hide is 0, so a default Model has Hide.
 */
namespace Components.Queue
{
    public struct Model
    {
        public string id;
        public Status status;
        public string dest;
        public int queueNum;
        public int onlineNum;
        public string[] players;
    }

    public enum Status
    {
        Hide = 0,
        NotInQueue = 1,
        Queuing = 2,
        QueueSuccess = 3,
    }
}
