using System;
using System.Threading.Tasks;

namespace Nornerio.Bamboo.PubSub
{
    /// <summary>
    /// An async queue for publishing topics.
    /// </summary>
    public interface IPubQueue : IDisposable
    {
        /// <summary>
        /// AddToHead places a topic ahead of those already waiting, for priority delivery.
        /// </summary>
        Task AddToTail(object topic);
        Task AddToHead(object topic);

        /// <summary>
        /// make the queue disable to produce any more topic, and disable to consume the rest topic in the queue.
        /// However, it is still able to call `AddToTail()` or `AddToHead()`.
        /// </summary>
        /// <param name="enable"></param>
        void SetEnable(bool enable);
    }
}
