// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.Setup): the namespace that part files import; nothing
// of it is called, so it holds only the SDK's Settings type, empty.
namespace GameAnalyticsSDK.Setup
{
    public class Settings
    {
    }
}
