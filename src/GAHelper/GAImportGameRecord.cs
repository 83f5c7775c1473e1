namespace GAHelper
{
    /// <summary>
    /// Analytics events from the game record replay; every event goes under "gameRecordReplay".
    /// </summary>
    public class GAImportGameRecord : GAImportBase
    {
        const string REPLAY_CATEGORY = "gameRecordReplay";

        /// <summary>
        /// The chosen speed is the event value.
        /// </summary>
        public static void SetReplaySpeed(float speed)
        {
            RecordDesignEventByCategory(speed, REPLAY_CATEGORY, "speed");
        }

        public static void ClickLike(bool like)
        {
            RecordDesignEventByCategory(REPLAY_CATEGORY, like ? "like" : "unlike");
        }

        public static void PauseReplay()
        {
            RecordDesignEventByCategory(REPLAY_CATEGORY, "pause");
        }

        public static void ContinueReplay()
        {
            RecordDesignEventByCategory(REPLAY_CATEGORY, "continue");
        }

        /// <summary>
        /// The progress (0..1) reached when leaving is the event value.
        /// </summary>
        public static void ExitReplay(float progress)
        {
            RecordDesignEventByCategory(progress, REPLAY_CATEGORY, "exit");
        }

        public static void ClickScreen()
        {
            RecordDesignEventByCategory(REPLAY_CATEGORY, "clickScreen");
        }

        public static void OpenDebugMode()
        {
            RecordDesignEventByCategory(REPLAY_CATEGORY, "debug");
        }
    }
}
