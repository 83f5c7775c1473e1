using System.Collections.Generic;

namespace GameBase
{
    /// <summary>
    /// The named event queues of the app. A queue is made on its first RegisterQueue and lives
    /// until the app ends; Update pumps every queue, in the order they were made (AppController
    /// calls it each frame).
    /// </summary>
    public class EventDispatcher
    {
        private static EventDispatcher s_instance;
        public static EventDispatcher Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new EventDispatcher();
                }
                return s_instance;
            }
        }

        private readonly Dictionary<string, EventQueue> m_queues = new Dictionary<string, EventQueue>();
        private readonly List<EventQueue> m_queueList = new List<EventQueue>();

        /// <summary>
        /// Returns the queue of that name, made now if there is none yet.
        /// </summary>
        public EventQueue RegisterQueue(string name)
        {
            EventQueue queue;
            if (!m_queues.TryGetValue(name, out queue))
            {
                queue = new EventQueue() { Name = name };
                m_queues[name] = queue;
                m_queueList.Add(queue);
            }
            return queue;
        }

        public void RegisterReceiver(string queueName, object receiver)
        {
            RegisterQueue(queueName).Register(receiver);
        }

        public void UnregisterReceiver(string queueName, object receiver)
        {
            EventQueue queue;
            if (m_queues.TryGetValue(queueName, out queue))
            {
                queue.Unregister(receiver);
            }
        }

        public bool PushMsg<T>(string queueName, T msg)
        {
            return RegisterQueue(queueName).PushMsg(msg);
        }

        public void Update()
        {
            foreach (var queue in m_queueList.ToArray())
            {
                queue.Update();
            }
        }
    }
}
