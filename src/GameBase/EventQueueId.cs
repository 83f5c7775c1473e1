namespace GameBase
{
    /// <summary>
    /// Names of the event queues that messages name in their EventQueueMessage attribute.
    /// </summary>
    public static class EventQueueId
    {
        /// <summary>
        /// The queue of the models the views show.
        /// </summary>
        public const string View = "view";
    }
}
