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
        /// <summary>
        /// Returns false with endTime 0 when the setting is absent or not a parseable date.
        /// </summary>
        public bool GetGameRightTransitionalPeriodEnd(out long endTime)
        {
            if (GameRightTransitionalPeriodEnd == null || !DateTime.TryParse(GameRightTransitionalPeriodEnd, out var opTime))
            {
                endTime = 0;
                return false;
            }
            endTime = EpochTime.ToEpochTime(opTime);
            return true;
        }

        public static IObservable<OperationConfig> Pull()
        {
            // The tick query value changes on every call, so each pull bypasses cached copies.
            var url = $"https://activity.config.example/ops/OperationConfig.json?time={DateTime.Now.Ticks}";
            return ObservableHttp.GetJson(url, true)
                                 .Select(JsonSmartParser.Parse<OperationConfig>);
        }

        public static bool InitToDB(GlobalDataCenter db, OperationConfig config)
        {
            // The database keeps its current value when the setting is absent or invalid.
            if (config.GetGameRightTransitionalPeriodEnd(out var endTime))
            {
                db.GameRightTransitionalPeriodEnd = endTime;
                return true;
            }
            return false;
        }
    }
}
