/// <summary>
/// Analytics events of the win-win prop guide.
/// </summary>
public class GAImportWinWinGuide : GAImportBase
{
    const string WIN_WIN_GUIDE_CATEGORY = "propWinWinGuide";

    /// <summary>
    /// The close and the abort button both report as abort.
    /// </summary>
    public static void AbortBtn()
    {
        RecordDesignEvent(WIN_WIN_GUIDE_CATEGORY, "abort");
    }
}
