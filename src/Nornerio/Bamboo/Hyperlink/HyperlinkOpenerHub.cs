/*
 * Routes each hyperlink to the one opener registered for its exact runtime type. RegisterOpener
 * stores an opener under its Key, OpenAsync and IsSupport look that key up through TryGetOpener,
 * and UnregisterOpener frees the slot for another registration.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Nornerio.Bamboo.Hyperlink
{
    public class HyperlinkOpenerHub
    {
        Dictionary<Type, IHyperlinkOpener> _openers = new Dictionary<Type, IHyperlinkOpener>();

        /// <summary>
        /// 注册HyperlinkOpener，Runtime实现
        /// </summary>
        public bool RegisterOpener<T>(AHyperlinkOpener<T> hyperlinkOpener) where T : IHyperlink
        {
            var key= hyperlinkOpener.Key;
            // A second opener for the same hyperlink type throws instead of replacing the first,
            // so unregister the old one before swapping.
            if (this._openers.ContainsKey(key))
            {
                throw new Exception("暂不支持多种打开器");
            }

            this._openers.Add(hyperlinkOpener.Key, hyperlinkOpener);
            return true;
        }

        /// <summary>
        /// 注销HyperlinkOpener
        /// </summary>
        public bool UnregisterOpener<T>(AHyperlinkOpener<T> hyperlinkOpener) where T : IHyperlink
        {
            // Removes whatever opener holds this type's key, even if it is a different instance
            // than the one passed, and returns false when none was registered.
            return this._openers.Remove(hyperlinkOpener.Key);
        }
        
        /// <summary>
        /// 打开超链
        /// </summary>
        public Task<T> OpenAsync<T>(T hyperlink)
            where T : IHyperlink
        {
            // A null hyperlink or a type with no opener gives null rather than a task, so callers
            // must check the result or call IsSupport first.
            if (this.TryGetOpener(hyperlink, out var opener))
            {
                return opener.OpenAsync(hyperlink).ContinueWith(t => (T) t.Result);
            }
            return null;
        }

        /// <summary>
        /// 是否支持
        /// </summary>
        public bool IsSupport(IHyperlink hyperlink)
        {
            return this.TryGetOpener(hyperlink, out _);
        }
        
        bool TryGetOpener(IHyperlink hyperlink, out IHyperlinkOpener opener)
        {
            opener = null;
            if (hyperlink == null)
            {
                return false;
            }
            var key = GetKey(hyperlink);
            // Lookup is by exact runtime type, so an instance of a subclass of a registered
            // hyperlink type finds no opener.
            return this._openers.TryGetValue(key, out opener);
        }

        /// <summary>
        /// 注：目前所有的实现。仅仅使用 type作为key。如果未来有多个Opener统一类型的情况，在下面的方法中进行调整
        /// </summary>
        static Type GetKey(IHyperlink hyperlink)
        {
            return hyperlink.GetType();
        }
    }
}
