using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Nornerio.Bamboo.PubSub
{
    /// <summary>
    /// 订阅者
    /// </summary>
    public interface ISubscriber
    {
        /// <summary>
        /// 增加对应的处理业务，订阅需要处理的topic
        /// </summary>
        /// <param name="topic"></param>
        /// <returns></returns>
        Task HandleTopic(object topic);

        /// <summary>
        /// 得到此对象可以处理的所有类型
        /// </summary>
        /// <returns></returns>
        IEnumerable<Type> GetSupportTopics();
    }

    /// <summary>
    /// T is contravariant, so a subscriber for a base type can also serve a derived one. The new
    /// HandleTopic hides the object overload, and implementers must supply both.
    /// </summary>
    public interface ISubscriber<in T> : ISubscriber
    {
        /// <summary>
        /// 增加对应的处理业务，订阅需要处理的topic
        /// </summary>
        /// <param name="topic"></param>
        /// <returns></returns>
        new Task HandleTopic(T topic);
    }
}
