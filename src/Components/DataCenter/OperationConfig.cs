/*
 * Fetches an operations config as JSON from the configured server and copies its
 * transitional-period end time into the global data center. Pull returns an observable of the
 * parsed config, and InitToDB applies it.
 */
using Components.Parsers.Json;
using GameBase.Http;
using Nornerio.Bamboo;
using LitJson;
using System;
using UniRx;

namespace Components.DataCenter
{
    public class OperationConfig
    {
        public string GameRightTransitionalPeriodEnd = null;
        public bool GetGameRightTransitionalPeriodEnd(out long endTime)
        {
            // A missing or unparseable date yields 0 and false, so InitToDB leaves the database
            // value unchanged.
            if (GameRightTransitionalPeriodEnd == null || !DateTime.TryParse(GameRightTransitionalPeriodEnd, out var opTime))
            {
                endTime = 0;
                return false;
            }
            // The parsed date becomes epoch milliseconds, the same unit NowMsInPropSvr compares
            // against.
            endTime = EpochTime.ToEpochTime(opTime);
            return true;
        }

        /// <summary>
        /// The operation config server: 127.0.0.1 unless the environment variable
        /// OPERATION_CONFIG_SERVER names another (a test or run may also set it).
        /// </summary>
        public static string ConfigServer = Environment.GetEnvironmentVariable("OPERATION_CONFIG_SERVER") ?? "http://127.0.0.1";

        public static IObservable<OperationConfig> Pull()
        {
            // The tick count in the query makes each request URL unique.
            var url = $"{ConfigServer}/ops/OperationConfig.json?time={DateTime.Now.Ticks}";
            return ObservableHttp.GetJson(url, true)
                                 .Select(JsonSmartParser.Parse<OperationConfig>);
        }

        public static bool InitToDB(GlobalDataCenter db, OperationConfig config)
        {
            if (config.GetGameRightTransitionalPeriodEnd(out var endTime))
            {
                db.GameRightTransitionalPeriodEnd = endTime;
                return true;
            }
            return false;
        }
    }
}
