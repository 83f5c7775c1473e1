/*
 * Reports whether a named data sync hit, as an analytics design event under the DataBaseUpdater
 * category. The flag is sent as bool's "True" or "False" text.
 */
namespace Components.DataCenter.GA
{
    public class GAImportDataBaseUpdater : GAImportBase
    {
        const string CAT = "DataBaseUpdater";

        /// <param name="dataName">对标 DataBaseUpdater.DataName 常量</param>
        /// <param name="hitted">是否命中</param>
        public static void GetOrSyncHit(string dataName, bool hitted)
        {
            RecordDesignEvent(CAT, dataName, hitted.ToString());
        }
    }
}
