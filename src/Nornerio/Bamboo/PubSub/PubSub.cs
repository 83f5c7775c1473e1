using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nornerio.Bamboo.Debug;

namespace Nornerio.Bamboo.PubSub
{
    /// <summary>
    /// 订阅中心：发布的 topic 按订阅顺序依次交给能处理它类型的订阅者。
    /// A subscriber serves a topic when one of its supported types is the topic's type or a base
    /// type or interface of it.
    /// </summary>
    public class PubSub : IPub, ISub
    {
        private readonly List<ISubscriber> _subscribers = new List<ISubscriber>();

        public ILogger Logger { get; set; }

        public void Subscribe(ISubscriber subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException(nameof(subscriber));
            }

            lock (_subscribers)
            {
                _subscribers.Add(subscriber);
            }
        }

        public void UnSubscribe(ISubscriber subscriber)
        {
            lock (_subscribers)
            {
                _subscribers.Remove(subscriber);
            }
        }

        public IEnumerable<ISubscriber> GetAllHandler()
        {
            lock (_subscribers)
            {
                return _subscribers.ToArray();
            }
        }

        /// <summary>
        /// Handlers run one after another; the task ends when the last one has. A null topic is
        /// published to nobody.
        /// </summary>
        public async Task Publish(object topic)
        {
            if (topic == null)
            {
                return;
            }

            var type = topic.GetType();
            Logger?.Log($"[PubSub] publish {type.Name}");
            var handlers = GetAllHandler()
                .Where(s => s.GetSupportTopics().Any(t => t.IsAssignableFrom(type)))
                .ToArray();
            foreach (var handler in handlers)
            {
                await handler.HandleTopic(topic);
            }
        }
    }
}
