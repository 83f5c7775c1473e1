// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): resource events, kept like the others
// and sent nowhere. The flow type is the SDK's GAResourceFlowType, which the project's own files hold.
using System;

namespace GameAnalyticsSDK
{
    public partial class GameAnalytics
    {
        public static void NewResourceEvent(Enum flowType, string currency, float amount, string itemType, string itemId)
            => Keep("resource", flowType + ":" + currency + ":" + itemType + ":" + itemId, amount);
    }
}
