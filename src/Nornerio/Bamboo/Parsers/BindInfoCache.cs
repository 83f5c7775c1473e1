/*
 * Memoizes the reflection scan done by BindInfoHelper.GetBindInfos. Each combination of type,
 * auto-bind switch and binding flags is scanned once per cache instance. Parser owns one instance
 * and sends every enum and object-mapping lookup through it.
 */
namespace Nornerio.Bamboo.Parsers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class BindInfoCache
    {
        private Dictionary<string, IEnumerable<(IMemberUpdater field, IBindInfo info)>>
            _cache = new Dictionary<string, IEnumerable<(IMemberUpdater, IBindInfo)>>();

        public IEnumerable<(IMemberUpdater field, IBindInfo info)> GetBindInfos(Type type, bool autoBindInfo,
            System.Reflection.BindingFlags
                flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
        {
            // The key joins all three inputs as text, e.g. "Foo_True_Instance, Public", so the
            // same type asked for with static flags gets a separate entry.
            var key = $"{type}_{autoBindInfo}_{flags}";
            if (!_cache.TryGetValue(key, out var bindInfos))
            {
                // ToArray runs the lazy iterator at this point, so later callers reuse the built
                // updaters instead of reflecting again on each enumeration.
                bindInfos = BindInfoHelper.GetBindInfos(type, autoBindInfo, flags).ToArray();
                _cache.Add(key, bindInfos);
            }

            return bindInfos;
        }

    }
}
