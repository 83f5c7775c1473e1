using GameAnalyticsSDK;
using GameBase;

public partial class GAImportBase
{
    /// <summary>
    /// Custom dimension 02 carries the player's sex as the enum name ("sxMale", "sxUnknown").
    /// </summary>
    public static void SetGenderDimension(TSex sex)
    {
        GameAnalytics.SetCustomDimension02(sex.ToString());
    }
}
