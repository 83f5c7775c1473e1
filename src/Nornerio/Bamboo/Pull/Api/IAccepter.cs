/*
 * AcceptType lists two formats, Json 0 and Edn 1, and IAccepter pairs one of them with an IParser.
 */
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Pull.Api
{
    public enum AcceptType
    {
        Json,
        Edn,
    }

    /// <summary>
    /// 服务端接受pull命令的接口
    /// </summary>
    public interface IAccepter
    {
        IParser Parser { get; }
        AcceptType AcceptType { get; }
    }
}
