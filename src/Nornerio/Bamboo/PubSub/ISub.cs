using System.Collections.Generic;

namespace Nornerio.Bamboo.PubSub
{
    /// <summary>
    /// 订阅管理
    /// </summary>
    public interface ISub
    {
        /// <summary>
        /// 添加一个主体订阅者
        /// </summary>
        /// <param name="subscriber"></param>
        void Subscribe(ISubscriber subscriber);

        /// <summary>
        /// 移除一个主体订阅者
        /// </summary>
        /// <param name="subscriber"></param>
        void UnSubscribe(ISubscriber subscriber);

        /// <summary>
        /// 得到所有主体订阅者
        /// </summary>
        /// <returns></returns>
        IEnumerable<ISubscriber> GetAllHandler();
    }
}
