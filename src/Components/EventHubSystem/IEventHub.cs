using System;
using System.Threading.Tasks;

namespace Components.EventHubSystem
{
    /// <summary>
    /// Event bus whose handlers are asynchronous. Subscribe returns an IDisposable, and Publish
    /// returns a Task.
    /// </summary>
    public interface IEventHub
    {
        /// <summary>
        /// 订阅消息。
        /// </summary>
        IDisposable Subscribe<T>(Func<T, Task> eventHandler);

        /// <summary>
        /// 发送消息。
        /// </summary>
        Task Publish(object viewEvent);
    }
}
