/*
 * Inspector buttons for running the data updater's sync calls by hand and for moving the
 * transitional-period end. Each sync runs through a LogTime overload that times it with a
 * stopwatch, up to its first value, completion or error, and logs any exception.
 */
using Cheers;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Prop.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Components.DataCenter.View
{
    public class DataBaseUpdaterDebugger : MonoBehaviour
    {
        static DataBaseUpdater Updater => App.dataUpdater;

        [SerializeField]
        long gameRightTransitionalPeriodSeconds;
        [ClickMe]
        public void UpdateGameRightTransitionalPeriodEnd()
        {
            // Seconds are scaled to milliseconds; for example, 60 sets the end to the current
            // epoch time plus 60000 ms.
            App.database.GameRightTransitionalPeriodEnd = EpochTime.ToEpochTime(DateTime.Now) + (gameRightTransitionalPeriodSeconds * 1000);
        }

        [ClickMe]
        public void SyncSystemInfo()
        {
            LogTime(Updater.SyncSystemInfo);
        }

        [ClickMe]
        public void SyncUserInfo()
        {
            LogTime(() => Updater.SyncUserInfo(null));
        }

        [ClickMe]
        public void SyncSeedsForSale()
        {
            LogTime(Updater.SyncSeedsForSale);
        }

        [ClickMe]
        public void SyncUseableProps()
        {
            LogTime(Updater.SyncUseableProps);
        }

        [ClickMe]
        public void SyncUserDatabase2Comm()
        {
            // These two buttons differ only in isStoreAsync.
            LogTime(() => Updater.SyncUserDatabase(isStoreAsync: true));
        }
        [ClickMe]
        public void SyncUserDatabase1Comm()
        {
            LogTime(() => Updater.SyncUserDatabase(isStoreAsync: false));
        }

        [ClickMe]
        public void SyncUserToken()
        {
            LogTime(() => Updater.SyncUserToken(App.database.LoginUser));
        }

        /// <summary>
        /// Subscribes at once, so the sync starts on click. The stopwatch stops on the first value,
        /// or on an error, where the exception is also logged.
        /// </summary>
        private void LogTime<T>(Func<IObservable<T>> creator)
        {
            var sw = new Stopwatch();
            sw.Start();
            
            creator.Invoke().Subscribe(
                _ => {
                    sw.Stop();
                },
                exp => {
                    sw.Stop();
                    DebugWrapper.LogException(exp);
                });
        }

        /// <summary>
        /// Declared async void, so the click returns at once. Exceptions from the task are caught
        /// here and logged instead of escaping.
        /// </summary>
        private async void LogTime(Func<Task> task)
        {
            var sw = new Stopwatch();
            sw.Start();

            try
            {
                await task.Invoke();
                sw.Stop();
            }
            catch(Exception exp)
            {
                sw.Stop();
                DebugWrapper.LogException(exp);
            }
        }

        /// <summary>
        /// Forwards to HttpProxy.CommDelegate with the same arguments, times the call, and returns
        /// its response unchanged.
        /// </summary>
        public static async Task<IHttpResponse> RequestDelegate(string url, HttpMethod method, byte[] data, KeyValuePair<string, string>[] headers, KeyValuePair<string, string>[] cookies, HttpTimeoutOption httpTimeoutOption)
        {
            var sw = new Stopwatch();
            sw.Start();

            var r = await HttpProxy.CommDelegate(url, method, data, headers, cookies, httpTimeoutOption);

            sw.Stop();

            return r;
        }

        [ClickMe]
        public void Sync()
        {
        }
    }
}
