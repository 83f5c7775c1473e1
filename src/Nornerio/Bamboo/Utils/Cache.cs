/*
 * Stores values by string key, each with an expiry time set when it is added from a per-item
 * period or the pool's default. TryGet returns only entries whose expiry is still ahead. Expired
 * entries stay in the dictionary until Remove or a new Add for the same key.
 */
using System;
using System.Collections.Generic;

namespace Nornerio.Bamboo.Utils
{
    public class CachePool<T>
    {
        public CachePool(TimeSpan validityPeriod)
        {
            this.defaultValidityPeriod = validityPeriod;
        }

        
        public void Add(string key, T t ,TimeSpan? validityPeriod = null)
        {
            // Adding an existing key replaces both its value and its expiry.
            caches[key] = Cache.Create(t, validityPeriod ?? defaultValidityPeriod);
        }

        public bool TryGet(string key, out T t)
        {
            var res = caches.TryGetValue(key, out var cache) && cache.IsValid();
            t = res ? cache.Object : default;
            return res;
        }


        public void Remove(string key)
        {
            caches.Remove(key);
        }

        struct Cache
        {
            public T Object;
            private DateTime expiredTime;

            public bool IsValid()
            {
                // The check uses the local clock, and an entry becomes invalid at the exact moment
                // of its expiry.
                return DateTime.Now < expiredTime;
            }
            
            
            
            public static Cache Create(T obj, TimeSpan validityPeriod)
            {
                return new Cache
                {
                    Object = obj,
                    expiredTime = DateTime.Now + validityPeriod
                };
            }
        }

        private TimeSpan defaultValidityPeriod;
        private Dictionary<string, Cache> caches = new Dictionary<string, Cache>();
    }
}
