using cn.sharesdk.unity3d;

namespace Activity
{
    /// <summary>
    /// Analytics events of the activities; each activity is a nested class under the "activity"
    /// category.
    /// </summary>
    public class GAImportActivity : GAImportBase
    {
        const string ACTIVITY_CATEGORY = "activity";

        /// <summary>
        /// Sharing a game result: the entry, then the platform chosen and how the share ended,
        /// with the platform's enum name as the last field.
        /// </summary>
        public static class Share
        {
            const string Tab = "shareGameResult";

            public static void ClickEntry()
            {
                RecordDesignEvent(ACTIVITY_CATEGORY, Tab, "entry");
            }

            public static void ShareTo(PlatformType platform)
            {
                RecordDesignEvent(ACTIVITY_CATEGORY, Tab, "to", platform.ToString());
            }

            public static void ShareSucc(PlatformType platform)
            {
                RecordDesignEvent(ACTIVITY_CATEGORY, Tab, "succ", platform.ToString());
            }

            public static void ShareFail(PlatformType platform)
            {
                RecordDesignEvent(ACTIVITY_CATEGORY, Tab, "fail", platform.ToString());
            }
        }
    }
}
