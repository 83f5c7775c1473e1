using System.Threading.Tasks;

namespace Nornerio.Bamboo.PubSub
{
    /// <summary>
    /// 发布者，可以将一个 Topic (主题) 发布到订阅中心。
    /// </summary>
    public interface IPub
    {
        /// <summary>
        /// 发布 topic 到订阅中心
        /// </summary>
        /// <param name="topic">要发布的主题数据</param>
        Task Publish(object topic);
    }
}
