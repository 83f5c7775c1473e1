using System.Collections.Generic;

namespace GameBase
{
    /// <summary>
    /// Timed callbacks of a comm, keyed by a message id: each fires after its interval and again
    /// every interval until it sets mustRemove or is unregistered. update advances them by the
    /// elapsed milliseconds.
    /// </summary>
    public class CommTimer
    {
        public delegate void TimerProc(string msgId, out bool mustRemove);

        private class Entry
        {
            public TimerProc proc;
            public long intervalMs;
            public long elapsedMs;
        }

        private readonly Dictionary<string, Entry> m_entries = new Dictionary<string, Entry>();

        public void registerMsg(string msgId, TimerProc proc, long intervalMs)
        {
            m_entries[msgId] = new Entry() { proc = proc, intervalMs = intervalMs };
        }

        public void unregisterMsg(string msgId)
        {
            m_entries.Remove(msgId);
        }

        public void update(long msElapsed)
        {
            foreach (var kv in new List<KeyValuePair<string, Entry>>(m_entries))
            {
                var entry = kv.Value;
                entry.elapsedMs += msElapsed;
                if (entry.elapsedMs < entry.intervalMs)
                {
                    continue;
                }
                entry.elapsedMs = 0;
                bool mustRemove;
                entry.proc(kv.Key, out mustRemove);
                if (mustRemove && m_entries.TryGetValue(kv.Key, out var current) && current == entry)
                {
                    m_entries.Remove(kv.Key);
                }
            }
        }
    }
}
