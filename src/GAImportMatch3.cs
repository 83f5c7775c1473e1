/// <summary>
/// Analytics events of the match-three game's buttons.
/// </summary>
public class GAImportMatch3 : GAImportBase
{
    /// <summary>
    /// Leading part of every event name here: RecordDesignEvent joins its parts with ':', so
    /// StartGameBtn sends "match3:startGame" with value 0, and likewise for the other buttons.
    /// </summary>
    const string MATCH3_CATEGORY = "match3";

    public static void StartGameBtn()
    {
        RecordDesignEvent(MATCH3_CATEGORY, "startGame");
    }

    public static void CloseGameBtn()
    {
        RecordDesignEvent(MATCH3_CATEGORY, "closeGame");
    }

    public static void RestartBtn()
    {
        RecordDesignEvent(MATCH3_CATEGORY, "restart");
    }

    public static void ReturnBtnToStartPage()
    {
        RecordDesignEvent(MATCH3_CATEGORY, "returnToStartPage");
    }
}
