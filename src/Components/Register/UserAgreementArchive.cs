/*
 * Gives one lazily created instance whose Agreement reads and writes a PlayerPrefs key directly,
 * returning an empty string before anything is stored.
 */
using UnityEngine;

namespace Components.Register
{
    /// <summary>
    /// The last user agreement text received, kept in PlayerPrefs between runs.
    /// </summary>
    public class UserAgreementArchive
    {
        const string csKey = "UserAgreement";
        static UserAgreementArchive s_Instance;

        public static UserAgreementArchive Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new UserAgreementArchive();
                }
                return s_Instance;
            }
        }

        public string Agreement
        {
            get { return PlayerPrefs.GetString(csKey, string.Empty); }
            // PlayerPrefs.SetString alone doesn't flush to disk; PlayerPrefs.Save or a normal quit
            // does.
            set { PlayerPrefs.SetString(csKey, value); }
        }
    }
}
