namespace Nornerio.Bamboo.Network
{
    /// <summary>
    /// 请求方法。Get/Post/Option 为 RequestDelegate 的实现（如 BestHttpProxy）所用；GET/POST/PUT 的名字
    /// 直接作为 HttpWebRequestProxy 的 HTTP 动词。
    /// </summary>
    public enum HttpMethod
    {
        Get,
        Post,
        Option,
        GET,
        POST,
        PUT,
    }
}
