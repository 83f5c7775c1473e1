// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): the custom dimensions 02 and 03, kept
// like the others and sent nowhere.
namespace GameAnalyticsSDK
{
    public partial class GameAnalytics
    {
        public static void SetCustomDimension02(string customDimension) => Keep("dimension02", customDimension);

        public static void SetCustomDimension03(string customDimension) => Keep("dimension03", customDimension);
    }
}
