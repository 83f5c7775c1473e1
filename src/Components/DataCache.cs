/*
 * Keeps one value of type T together with the UTC time of its last trusted refresh, fetched
 * through a supplied observable factory. Get decides from a lifetime and a trust mode whether to
 * answer from the cache, refresh, or both. Refresh stores each successful result through Set.
 */
using System;
using UniRx;
using PokerGames.Common.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Components
{
    /// <summary>
    /// Centralize data caching here to 
    /// </summary>
    public class DataCache<T> : IDisposable
    {
        /// <summary>
        /// The factory is called once per actual refresh. Each call is expected to produce a new
        /// request observable.
        /// </summary>
        Func<IObservable<T>> refresh;
        public DateTime refreshTime { get; private set; }
        public T cache  { get; private set; }
        bool isRefreshing;

        public DataCache(Func<IObservable<T>> req)
        {
            // MinValue marks "never refreshed", and CanTrust treats it as untrusted whatever
            // lifetime is given.
            refreshTime = DateTime.MinValue;
            refresh = req;
        }

        /// <summary>
        /// A negative lifetime means a cache that has ever been refreshed never expires;
        /// IgnoreCache skips the cache, and the two "AndForce" modes reply at once then refresh.
        /// </summary>
        public void Get(Action<T> onResult, Action<Exception> onError, long validCacheLifeMs = -1, TrustMode trustMode = TrustMode.TrustCache)
        {
            if (trustMode != TrustMode.IgnoreCache && CanTrust(validCacheLifeMs))
            {
                onResult(cache);
                if (trustMode == TrustMode.TrustCacheAndForceRefresh)
                    Refresh(onResult, onError);
                else if (trustMode == TrustMode.TrustCacheAndForceSilentRefresh)
                    Refresh();
                return;
            }
            Refresh(onResult, onError);
        }

        /// <summary>
        /// With isTrustedRefresh false the value changes but refreshTime does not, so the cache's
        /// age and trust state stay as they were.
        /// </summary>
        public void Set(T data, bool isTrustedRefresh = true)
        {
            cache = data;
            if (isTrustedRefresh)
                refreshTime = DateTime.UtcNow;
        }

        /// <summary>
        /// For example, with validCacheLifeMs 5000, a refresh 3 s ago is trusted and one 6 s ago is
        /// not. With a negative lifetime, any cache that was ever refreshed is trusted.
        /// </summary>
        public bool CanTrust(long validCacheLifeMs)
        {
            if (refreshTime != DateTime.MinValue)
            {
                if (validCacheLifeMs >= 0)
                    return (DateTime.UtcNow - refreshTime).TotalMilliseconds < validCacheLifeMs;
                return true;
            }
            return false;
        }

        public void Refresh(Action<T> onResult = null, Action<Exception> onError = null)
        {
            // Only silent refreshes are dropped while another is in flight. A call with callbacks
            // always starts a new request so its callbacks are served.
            if (isRefreshing && onError == null && onResult == null)
                return;
            isRefreshing = true;
            refresh().Subscribe(
                (data) => {
                    isRefreshing = false;
                    Set(data);
                    if (onResult != null)
                        onResult(data);
                },
                (exp) => {
                    isRefreshing = false;
                    if (onError != null)
                        onError (exp);
                });
        }

        /// <summary>
        /// Resets to the never-refreshed state, so the next Get refreshes unless the trust mode
        /// says otherwise.
        /// </summary>
        public void Dispose()
        {
            cache = default(T);
            refreshTime = DateTime.MinValue;
        }
    }
}
