namespace Nornerio.Bamboo.Network
{
    /// <summary>
    /// 网络请求错误（见 NetworkException.Error）。
    /// </summary>
    public enum NetworkError
    {
        Unknown = 0,
        Timeout = 1,
    }
}
