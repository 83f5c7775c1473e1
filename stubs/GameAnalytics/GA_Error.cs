// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.Events.GA_Error): an error event, kept by
// GameAnalytics and sent nowhere. The severity is the SDK's GAErrorSeverity, which the project's own files hold.
using System;

namespace GameAnalyticsSDK.Events
{
    public static class GA_Error
    {
        public static void NewEvent(Enum severity, string message) => GameAnalytics.Keep("error", severity + " " + message);
    }
}
