using System.Collections.Generic;
using System.Threading.Tasks;

namespace Nornerio.Bamboo.Network
{
    /// <summary>
    /// 发送一个 HTTP 请求的实现，由宿主提供（见 HttpProxy.CommDelegate）。
    /// </summary>
    public delegate Task<IHttpResponse> RequestDelegate(
        string url,
        HttpMethod method,
        byte[] data,
        KeyValuePair<string, string>[] headers,
        KeyValuePair<string, string>[] cookies,
        HttpTimeoutOption timeoutOption);
}
