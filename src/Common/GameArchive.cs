/*
 * Keeps the player's local settings and login history in memory and persists them to one INI
 * archive file opened with Configs.gameKey. The constructor resets the online data and reads the
 * file once. After that, setters change fields and set m_Changed, and saveData rewrites every key
 * from memory only while that flag is set, then clears it. Most setters save at once, but
 * GameChannelInfo only marks the change, so it reaches the file at the next save another member
 * triggers. Login history is held by TOnlineArchiveData, which reads and writes through the same
 * IniFile objects.
 */
namespace Common
{
    using System.Collections.Generic;
    using GameBase;
    using Components.Avatar;
    using Nornerio.Bamboo.Prop.Data;
    
    public class GameArchive
    {
        private const string GameServerIdSection = "GameServerId";
        private const string GenericSection = "Generic";
        private const string KeySound = "Sound";
        private const string KeyMusic = "Music";
        private const string KeyVibration = "Vibration";
        private const string ArchiveFileName = "GameArchive.dat";
        private const string KeyPrivacyPolicyVersion = "PrivacyPolicyVersion";//隐私政策版本
        private const string KeyIsPlayedSceneInitialAnimation = "IsPlayedSceneInitialAnimation";
        private const string KeyGameChannel = "GameChannelInfo";
		private const string KeyLastExitApp = "LastExitAppTime";
        private TOnlineArchiveData m_OnlineArchiveData = new TOnlineArchiveData();
		/// <summary>
		/// Dirty flag: saveData does nothing while it is false, so every path that should persist
		/// must set it first.
		/// </summary>
		private bool m_Changed = false;
		private bool m_IsSoundOpened = true;
		private bool m_IsMusicOpened = true;
		private bool m_IsVibrationOpened = true;			
        private string m_GameChannelInfo;
		private long m_lastExitAppTime;
        private bool m_IsPlayedSceneInitialAnimation = false;
        private GameBase.UserLoginInfoSet m_UserLoginInfoSet = new GameBase.UserLoginInfoSet();
        private string m_privacyPolicyVersion;//隐私政策版本

        private const string KeyUserLoginInfoSet = "UserLoginInfoSet";

        public GameArchive()
        {
            m_OnlineArchiveData.reset();
			m_IsSoundOpened = true;
            m_IsPlayedSceneInitialAnimation = false;
			readDatas();			
        }

        private void readDatas()
        {
            // Each read and each save builds its own IniFile over the same file name and key.
            GameBase.IniFile iniFile = new GameBase.IniFile(GameBase.EngineImport.UnityImport.getValidFileName(ArchiveFileName), Configs.gameKey, true);
			iniFile.readFile();
            m_OnlineArchiveData.Read(iniFile);

            // Missing keys fall back to "1" for sound, music and vibration and to "0" for the
            // scene animation flag.
            var k = iniFile.readValue(GenericSection, KeySound, "1");
			m_IsSoundOpened = GameBase.SysImport.strToBool(k);

			k = iniFile.readValue(GenericSection, KeyMusic, "1");
			m_IsMusicOpened = GameBase.SysImport.strToBool(k);
			k = iniFile.readValue(GenericSection, KeyVibration, "1");
			m_IsVibrationOpened = GameBase.SysImport.strToBool(k);
            k = iniFile.readValue(GenericSection, KeyIsPlayedSceneInitialAnimation, "0");
            m_IsPlayedSceneInitialAnimation = GameBase.SysImport.strToBool(k);

            m_GameChannelInfo = iniFile.readValue(GenericSection, KeyGameChannel, string.Empty);

			// If the stored text is missing or not a number, TryParse leaves m_lastExitAppTime at
			// 0.
			long.TryParse(iniFile.readValue(GenericSection, KeyLastExitApp, "0"),out m_lastExitAppTime);

            string loginInfoSetJson = iniFile.readValue(GenericSection, KeyUserLoginInfoSet, "");
            m_UserLoginInfoSet = GameBase.UserLoginInfoSet.ParseJson(loginInfoSetJson);

            // "0.0" is returned when no policy version has been stored.
            m_privacyPolicyVersion = iniFile.readValue(GenericSection, KeyPrivacyPolicyVersion, "0.0");
        }

        public void saveData()
        {
			if(m_Changed)
			{
				// The flag is cleared before writing, so if the write throws, the data is not
				// written again until another change sets the flag.
				m_Changed = false;
                GameBase.IniFile iniFile = new GameBase.IniFile(GameBase.EngineImport.UnityImport.getValidFileName(ArchiveFileName), Configs.gameKey, true);
                m_OnlineArchiveData.Write(iniFile);
				iniFile.writeValue(GenericSection, KeySound, GameBase.SysImport.boolToStr(m_IsSoundOpened));
				iniFile.writeValue(GenericSection, KeyMusic, GameBase.SysImport.boolToStr(m_IsMusicOpened));
				iniFile.writeValue(GenericSection, KeyVibration, GameBase.SysImport.boolToStr(m_IsVibrationOpened));
                iniFile.writeValue(GenericSection, KeyPrivacyPolicyVersion, m_privacyPolicyVersion);
                iniFile.writeValue(GenericSection, KeyIsPlayedSceneInitialAnimation, GameBase.SysImport.boolToStr(m_IsPlayedSceneInitialAnimation));
                iniFile.writeValue(GenericSection, KeyGameChannel, m_GameChannelInfo);
				iniFile.writeValue(GenericSection, KeyLastExitApp, m_lastExitAppTime.ToString());
                iniFile.writeValue(GenericSection, KeyUserLoginInfoSet, m_UserLoginInfoSet.ToJson());
                iniFile.saveFile();
			}
        }
        
        public void onLogined(GameBase.TLoginInfo newInfo)
        {
            // OnLogined assigns m_Changed through its out parameter, replacing any earlier pending
            // flag, and saveData then writes only if that result is true.
            m_OnlineArchiveData.OnLogined(newInfo, out m_Changed);
            saveData();
        }
        
        public bool deleteRecentAccount(GameBase.TLoginInfo loginInfo)
        {
            var deleted = m_OnlineArchiveData.DeleteRecentAccount(loginInfo);
            if (deleted)
            {
                this.saveData();
            }
            return deleted;
        }
        
		public bool isSoundOpened
		{
			get{ return m_IsSoundOpened; }
			set 
			{ 
				// Assigning the current value changes nothing and writes no file; any real change
				// is saved at once.
				if( m_IsSoundOpened != value )
				{
					m_IsSoundOpened = value;
					m_Changed = true;
					saveData();
				}
			}
		}
		
		public bool isMusicOpened
		{
			get{ return m_IsMusicOpened; }
			set 
			{ 
				if( m_IsMusicOpened != value )
				{
					m_IsMusicOpened = value;
					m_Changed = true;
					saveData();
				}
			}
		}
		
		public bool isVibrationOpened
		{
			get{ return m_IsVibrationOpened; }
			set 
			{ 
				if( m_IsVibrationOpened != value )
				{
					m_IsVibrationOpened = value;
					m_Changed = true;
					saveData();
				}
			}
		}

        public GameBase.TLoginInfo LastLoginInfo
        {
            get
            {
                return m_OnlineArchiveData.LatestLoginInfo;
            }
        }
        /// <summary>
        /// A valid online user needs a non-empty name that differs from the literal name
        /// PlayerArchiveMgr gives its default character, and a non-empty PasswordMD5.
        /// </summary>
        public bool hasValidOnlineUser() { return !string.IsNullOrEmpty(LastLoginInfo.userName) && !GameBase.SysImport.strIsEqual(LastLoginInfo.userName, "单机用户") && !string.IsNullOrEmpty(LastLoginInfo.PasswordMD5); }
                
		public IEnumerable<GameBase.TLoginInfo> RecentAccounts
		{
			get{ return m_OnlineArchiveData.RecentAccounts;  } 
        }

        public string GameChannelInfo
        {
            get {
				return m_GameChannelInfo;
            }

            set {
				// Unlike the other setters, this one only marks the change and does not save; the
				// new value is written at the next saveData that runs with the flag set.
				if (m_GameChannelInfo != value)
				{
					m_Changed = true;
				}
				m_GameChannelInfo = value;
            }
        }
        
		public long LastExitAppTime
		{
			get
			{
				return m_lastExitAppTime;
			}
			// Always marks and saves, even when the value is unchanged.
			set{ 
				m_lastExitAppTime = value;
				m_Changed = true;
				saveData();
			}
		}
        
        /// <summary>
        /// The version is stored and written at once, whether or not it differs from the current
        /// one.
        /// </summary>
        public void UpdatePrivacyPolicyVersion(string version)
        {
            m_privacyPolicyVersion = version;
            m_Changed = true;
            saveData();
        }
        
        public string GetPrivacyPolicyVersion()
        {
            return m_privacyPolicyVersion;
        }

        /// <summary>
        /// Returns the live set; changes made to it reach the file through SaveUserLoginInfoSet or
        /// any other save that runs while m_Changed is set.
        /// </summary>
        public GameBase.UserLoginInfoSet LoginInfoSet { get { return m_UserLoginInfoSet; } }

        public void SaveUserLoginInfoSet()
        {
            // Forces the flag so the whole archive, including the login set, is rewritten.
            m_Changed = true;
            saveData();
        }
    }
}
