namespace Components.EventHubSystem
{
    /// <summary>
    /// 如果View的生命周期从属Scene，那么此View通过获取Scene级的IEventHubForScene来向外发送/接收Event，
    /// 以实现View和外部逻辑的解耦。
    /// </summary>
    public interface IEventListenerInScene
    {
        /// <summary>
        /// Hands the view the scene hub. AudioSourceRegisterView publishes its registration at this
        /// point.
        /// </summary>
        void RegisterEventHub(IEventHubForScene hub);
    }
}
