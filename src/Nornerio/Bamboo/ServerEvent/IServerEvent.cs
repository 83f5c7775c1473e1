namespace Nornerio.Bamboo.ServerEvent
{
    /// <summary>
    /// 服务端事件，由 ServerEventParser 按 event/type 解析为具体数据类型。
    /// </summary>
    public interface IServerEvent
    {
    }
}
