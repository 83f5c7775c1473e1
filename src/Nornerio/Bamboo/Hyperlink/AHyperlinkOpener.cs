/*
 * Adapts an opener written for one hyperlink type to the untyped IHyperlinkOpener interface,
 * exposing typeof(T) as the key the hub registers it under.
 */
using System;
using System.Threading.Tasks;

namespace Nornerio.Bamboo.Hyperlink
{
    public abstract class AHyperlinkOpener<T> : IHyperlinkOpener where T : IHyperlink
    {
        public Type Key { get; } = typeof(T);
        
        public abstract Task<T> OpenAsync(T hyperlink);

        Task<IHyperlink> IHyperlinkOpener.OpenAsync(IHyperlink hyperlink)
        {
            return this.OpenAsync((T) hyperlink).ContinueWith(t => (IHyperlink) t.Result);
        }
    }
}
