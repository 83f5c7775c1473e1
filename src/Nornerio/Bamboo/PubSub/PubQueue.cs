/*
 * Keeps topics, each paired with the TaskCompletionSource whose Task the Add call returned, in a
 * linked list locked on itself. Every add and every SetEnable call runs Consume. Consume runs one
 * loop at a time: it takes the head, awaits IPub.Publish, then completes that topic's task with
 * the result or the exception. The list is read again on each pass, so a topic added at the head
 * while another is being published goes next.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Nornerio.Bamboo.PubSub
{
    /// <summary>
    /// 发布队列：topic 按队列顺序一个一个发布，前一个处理完才发布下一个。
    /// Each Add task ends when its topic has been published. While disabled, topics wait in the
    /// queue; disposing drops the waiting ones (their tasks are cancelled).
    /// </summary>
    public class PubQueue : IPubQueue
    {
        private readonly IPub _pub;
        /// <summary>
        /// All reads and writes of this list and of the three flags below happen under lock
        /// (_topics).
        /// </summary>
        private readonly LinkedList<(object topic, TaskCompletionSource<bool> done)> _topics =
            new LinkedList<(object topic, TaskCompletionSource<bool> done)>();
        private bool _enable = true;
        /// <summary>
        /// True while a Consume loop is draining the list; a second Consume returns at once, so
        /// publishes never overlap.
        /// </summary>
        private bool _running;
        private bool _disposed;

        public PubQueue(IPub pub)
        {
            _pub = pub ?? throw new ArgumentNullException(nameof(pub));
        }

        public Task AddToTail(object topic)
        {
            var done = new TaskCompletionSource<bool>();
            lock (_topics)
            {
                _topics.AddLast((topic, done));
            }
            Consume();
            return done.Task;
        }

        public Task AddToHead(object topic)
        {
            var done = new TaskCompletionSource<bool>();
            lock (_topics)
            {
                // The topic goes ahead of every waiting topic, but not ahead of one already taken
                // out and being published.
                _topics.AddFirst((topic, done));
            }
            Consume();
            return done.Task;
        }

        public void SetEnable(bool enable)
        {
            lock (_topics)
            {
                _enable = enable;
            }
            Consume();
        }

        public void Dispose()
        {
            (object topic, TaskCompletionSource<bool> done)[] dropped;
            lock (_topics)
            {
                _disposed = true;
                // The list is copied and cleared under the lock, and the tasks are cancelled after
                // the lock is left, so continuations that TrySetCanceled runs inline don't run
                // while the lock is held.
                dropped = new (object, TaskCompletionSource<bool>)[_topics.Count];
                _topics.CopyTo(dropped, 0);
                _topics.Clear();
            }
            foreach (var item in dropped)
            {
                item.done.TrySetCanceled();
            }
        }

        private async void Consume()
        {
            lock (_topics)
            {
                if (_running)
                {
                    return;
                }
                _running = true;
            }

            while (true)
            {
                (object topic, TaskCompletionSource<bool> done) item;
                lock (_topics)
                {
                    // _running is cleared under the same lock that checks the list. An Add that
                    // races with this stop is then either seen by this check or finds _running
                    // false and starts a new loop.
                    if (!_enable || _disposed || _topics.Count == 0)
                    {
                        _running = false;
                        return;
                    }
                    item = _topics.First.Value;
                    _topics.RemoveFirst();
                }

                try
                {
                    // Awaited outside the lock, so Adds, SetEnable and Dispose can run during a
                    // publish; Dispose does not cancel the item already taken out.
                    await _pub.Publish(item.topic);
                    item.done.TrySetResult(true);
                }
                catch (Exception e)
                {
                    // A failed publish faults only this topic's task; the loop goes on to the next
                    // topic.
                    item.done.TrySetException(e);
                }
            }
        }
    }
}
