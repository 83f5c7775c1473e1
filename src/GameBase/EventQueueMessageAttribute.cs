using System;

namespace GameBase
{
    /// <summary>
    /// Marks a type as a message of the event queues. Name and Group describe the message; Channel
    /// is the block channel the queue checks before it hands the message on (see
    /// IReadableEventQueue.RetainBlockCount). A message without a Channel uses its Group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = true)]
    public class EventQueueMessageAttribute : Attribute
    {
        public string Name { get; private set; }

        public string Group { get; private set; }

        private string m_channel;
        public string Channel
        {
            get { return m_channel ?? Group ?? string.Empty; }
            set { m_channel = value; }
        }

        public EventQueueMessageAttribute()
            : this(string.Empty, string.Empty)
        {
        }

        public EventQueueMessageAttribute(string name, string group)
        {
            Name = name;
            Group = group;
        }
    }
}
