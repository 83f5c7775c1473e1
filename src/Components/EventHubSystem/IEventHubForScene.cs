using System;
using System.Threading.Tasks;

namespace Components.EventHubSystem
{
    /// <summary>
    /// Scene-level event bus. Unlike IEventHub, Register returns nothing to unsubscribe with. Views
    /// such as AudioSourceRegisterView publish through it.
    /// </summary>
    public interface IEventHubForScene
    {
        /// <summary>
        /// 订阅消息。
        /// </summary>
        void Register<T>(Func<T, Task> topicHandler);

        /// <summary>
        /// 发送消息。
        /// </summary>
        Task Publish(object viewEvent);
    }
}
