/*
 * Keeps one IPubQueue per publisher and key in a process-wide static dictionary. Attaching twice
 * with the same pair returns the first queue. Detaching disposes and forgets one queue, and Clear
 * disposes every queue before emptying the table.
 */
using System.Collections.Generic;

namespace Nornerio.Bamboo.PubSub
{
    public static class PubQueueManager
    {
        private static Dictionary<string, IPubQueue> _pubQueues = new Dictionary<string, IPubQueue>();
        public static IPubQueue AttachPubQueue(this IPub pub, string key)
        {
            // The composite key joins the hash code and the key, so hash code 42 with key "chat"
            // gives "42.chat".
            string pubQueueKey = pub.GetHashCode().ToString() + "." + key;
            IPubQueue pubQueue;
            if(!_pubQueues.TryGetValue(pubQueueKey,out pubQueue))
            {
                pubQueue =  PubSubExtension.AddPubQueue(pub);
                _pubQueues.Add(pubQueueKey, pubQueue);
            }

            return pubQueue;
        }

        public static void DetachPubQueue(this IPub pub, string key)
        {
            string pubQueueKey = pub.GetHashCode().ToString() + "." + key;
            IPubQueue pubQueue;
            if(_pubQueues.TryGetValue(pubQueueKey, out pubQueue))
            {
                // Dispose runs before the entry is removed, and a key that is not present is
                // ignored.
                pubQueue.Dispose();
                _pubQueues.Remove(pubQueueKey);
            }
        }

        public static void Clear()
        {
            EnumerableExtension.ForEach<IPubQueue>(_pubQueues.Values, p => p.Dispose());
            _pubQueues.Clear();
        }
    }
}
