/*
 * Keeps the last logged-in account and a most-recent-first list of earlier accounts, loaded from
 * and saved to an INI file. Read fills both from the OnlineGame section and from every section
 * whose name starts with RecentAccount_. Write puts them back, numbering the recent sections from
 * 0. Between the two calls, OnLogined updates them: when a different user logs in, the previous
 * account is pushed to the front of the recent list.
 */
using System.Collections.Generic;
using Components;
using Components.Game;
using GameBase;
using UnityEngine;

namespace Common
{
    public class TOnlineArchiveData
    {
        Dictionary<string, string>  m_LastJoinedServersMap = new Dictionary<string, string>();

        List<GameBase.TLoginInfo>   m_RecentAccounts = new List<GameBase.TLoginInfo>();
        GameBase.TLoginInfo         _latestLoginAccount;

        public void reset()
        {
            m_LastJoinedServersMap.Clear();
            m_RecentAccounts.Clear();
        }

        const string KeyUserName = "UserName";
        const string KeyPassword = "Password";

        const string OnlineGameSection = "OnlineGame";
        const string RecentAccountSection = "RecentAccount_";

        /// <summary>
        /// Appends to m_RecentAccounts without clearing it first. Recent sections are read in the
        /// INI file's section order, and any entry with an empty user name is dropped.
        /// </summary>
        public void Read(GameBase.IniFile iniFile)
        {
            _latestLoginAccount = readSingleAccount(iniFile, OnlineGameSection);

            var SecCnt = iniFile.sectionCount;
            for (var i = 0; i < SecCnt; i++)
            {
                var secName = iniFile.getSectionNameByIdx(i);
                if (!string.IsNullOrEmpty(secName) && secName.StartsWith(RecentAccountSection))
                {
                    var loginInfo = readSingleAccount(iniFile, secName);
                    if (!string.IsNullOrEmpty(loginInfo.userName))
                        m_RecentAccounts.Add(loginInfo);
                }
            }

        }

        GameBase.TLoginInfo readSingleAccount(GameBase.IniFile iniFile, string section)
        {
            var userName = iniFile.readValue(section, KeyUserName);

            var passwordWithMD5 = iniFile.readValue(section, KeyPassword);
            return GameBase.TLoginInfo.BuildWithPwdMD5(userName, passwordWithMD5);
        }

        /// <summary>
        /// changed is true when the trimmed user name or the trimmed password hash differs from the
        /// stored account. newInfo itself is then stored as given.
        /// </summary>
        public void OnLogined(GameBase.TLoginInfo newInfo,out bool changed)
        {
            var newUserName = newInfo.userName.Trim();
            var newPasswordMD5 = newInfo.PasswordMD5?.Trim();

            changed = (newUserName != _latestLoginAccount.userName)
                      || (newPasswordMD5 != _latestLoginAccount.PasswordMD5);

            // Example: latest is A and recent is [B, C]. Logging in as C removes C from the list
            // and inserts A at the front, giving [A, B], and C becomes latest. Logging in again as
            // A leaves the list alone.
            if (newUserName != _latestLoginAccount.userName)
            {
                if (!string.IsNullOrEmpty(_latestLoginAccount.userName))
                    UpdateRecentAccount(newInfo, _latestLoginAccount);
            }
            _latestLoginAccount = newInfo;

        }

        int FindRecentAccountIndex(GameBase.TLoginInfo loginInfo)
        {
            return m_RecentAccounts.FindIndex(acc => acc.userName == loginInfo.userName);
        }
        /// <summary>
        /// Removes any entry with newAccount's user name, so the newly logged-in user is not listed
        /// twice. It then puts oldAccount first.
        /// </summary>
        void UpdateRecentAccount(GameBase.TLoginInfo newAccount, GameBase.TLoginInfo oldAccount)
        {
            var index = FindRecentAccountIndex(newAccount);
            if (index >= 0)
                m_RecentAccounts.RemoveAt(index);
            m_RecentAccounts.Insert(0, oldAccount);
        }

        public bool DeleteRecentAccount(GameBase.TLoginInfo loginInfo)
        {
            var index = FindRecentAccountIndex(loginInfo);
            if (index < 0)
                return false;
            m_RecentAccounts.RemoveAt(index);
            return true;
        }

        #region Write

        /// <summary>
        /// Recent accounts are written to RecentAccount_0, RecentAccount_1 and so on, in list
        /// order.
        /// </summary>
        public void Write(GameBase.IniFile iniFile)
        {
            WriteAccount(iniFile, OnlineGameSection, _latestLoginAccount);

            for (var i = 0; i < m_RecentAccounts.Count; i++)
                WriteAccount(iniFile, RecentAccountSection + i, m_RecentAccounts[i]);

        }

        /// <summary>
        /// The password hash is written only when FeatureConfig.IsPC is false, so on PC only the
        /// user name is stored.
        /// </summary>
        static void WriteAccount(GameBase.IniFile iniFile, string section, GameBase.TLoginInfo loginInfo)
        {
            iniFile.writeValue(section, KeyUserName, loginInfo.userName);
            if (!FeatureConfig.IsPC)
                iniFile.writeValue(section, KeyPassword, loginInfo.PasswordMD5);
        }

        #endregion

        #region property
        
        public GameBase.TLoginInfo LatestLoginInfo => this._latestLoginAccount;

        public IEnumerable<GameBase.TLoginInfo> RecentAccounts => m_RecentAccounts;

        #endregion property
    }
}
