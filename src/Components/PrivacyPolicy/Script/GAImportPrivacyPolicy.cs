namespace Components.PrivacyPolicy.Script
{
    /// <summary>
    /// Analytics of the privacy policy prompt: which of its buttons the user pressed.
    /// </summary>
    public class GAImportPrivacyPolicy : GAImportBase
    {
        private const string PRIVACY_POLICY_CATEGORY = "privacyPolicy";

        public static void AcceptButton()
        {
            RecordDesignEvent(PRIVACY_POLICY_CATEGORY, "accept");
        }

        public static void RejectButton()
        {
            RecordDesignEvent(PRIVACY_POLICY_CATEGORY, "reject");
        }
    }
}
