/// <summary>
/// Analytics events of the pedometer game's buttons.
/// </summary>
public class GAImportPedometer : GAImportBase
{
    const string PEDOMETER_CATEGORY = "pedometer";

    public static void StartGameBtn()
    {
        RecordDesignEvent(PEDOMETER_CATEGORY, "startGame");
    }

    public static void CloseGameBtn()
    {
        RecordDesignEvent(PEDOMETER_CATEGORY, "closeGame");
    }
}
