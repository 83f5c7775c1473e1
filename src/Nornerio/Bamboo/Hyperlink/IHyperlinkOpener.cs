using System;
using System.Threading.Tasks;

namespace Nornerio.Bamboo.Hyperlink
{
    /// <summary>
    /// 超链打开器，Key 为它能打开的超链类型。
    /// </summary>
    public interface IHyperlinkOpener
    {
        Type Key { get; }

        Task<IHyperlink> OpenAsync(IHyperlink hyperlink);
    }
}
