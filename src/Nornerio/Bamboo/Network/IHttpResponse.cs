namespace Nornerio.Bamboo.Network
{
    /// <summary>
    /// HTTP 响应：状态码和响应体。
    /// </summary>
    public interface IHttpResponse
    {
        int GetStatusCode();

        byte[] GetContent();
    }
}
