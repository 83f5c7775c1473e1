/*
 * Stores per-player data in two singleton stores, each a dictionary keyed by lower-cased player
 * name and persisted as one JSON array of items in its own file. PlayerArchiveMgr, marked
 * obsolete, keeps typed fields per player in TPlayerArchiveItem and writes through
 * CryptoBase64TextFile with Configs.gameKey. PlayerArchiveHelper keeps a nested TPlayerArchiveItem
 * whose cfgDict holds values grouped by game and key, and writes plain text. In both, instance()
 * creates the store on first use and its constructor reads the file, while Rebuild deletes the
 * file and replaces the singleton. Every save rewrites the whole file, and failures the file
 * helpers report are logged rather than thrown.
 */
namespace Common
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using Components.Avatar;
    using UnityEngine;
    using GameBase;
    using LitJson;
    using Nornerio.Bamboo.Extensions.LitJsonExtension;
    [System.ObsoleteAttribute("维护复杂，建议使用 PlayerArchiveHelper 代替。")]
    public class PlayerArchiveMgr
    {
        /// <summary>
        /// A different file from PlayerArchiveHelper's, so the two stores never share data on disk.
        /// </summary>
        private const string csArchivesFileName = @"PlayerArchives.dat";
        private Dictionary<string, TPlayerArchiveItem> m_ItemsMap = new Dictionary<string, TPlayerArchiveItem>();
        /// <summary>
        /// True, so read and save go through CryptoBase64TextFile with Configs.gameKey instead of
        /// TextFile.
        /// </summary>
        private bool m_IsCryptoTextFile = true;
        /// <summary>
        /// Created by instance() on first use and replaced by Rebuild.
        /// </summary>
        private static PlayerArchiveMgr g_PlayerArchiveMgr = null;
        private PlayerArchiveMgr()
        {
            read();
        }

        /// <summary>
        /// Later calls return the same object until Rebuild replaces it.
        /// </summary>
        public static PlayerArchiveMgr instance()
        {
            if (null == g_PlayerArchiveMgr)
            {
                g_PlayerArchiveMgr = new PlayerArchiveMgr();
            }


            return g_PlayerArchiveMgr;
        }

        public static PlayerArchiveMgr Rebuild()
        {
            // The file is deleted first, so the new instance's read finds nothing and seeds only
            // the default character; code still holding the old instance keeps its map, and a save
            // through it rewrites the file with that old data.
            string fileName = GameBase.EngineImport.UnityImport.getValidFileName(csArchivesFileName);
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            g_PlayerArchiveMgr = new PlayerArchiveMgr();

            return g_PlayerArchiveMgr;
        }

        public void SetLastLogonServer(string user, string gameSign, string serverName)
        {
            // Trimmed and lower-cased, so " Player1 " and "player1" share one entry.
            user = user.Trim().ToLower();
            TPlayerArchiveItem archiveItem = this.getPlayerArchive(user);
            if (null == archiveItem)
            {
                archiveItem = new TPlayerArchiveItem();
                archiveItem.playerName = user;
                // Add cannot collide here because the lookup just missed this same lower-cased
                // key.
                m_ItemsMap.Add(user, archiveItem);
            }
            // Keeps one server per game sign; a later call for the same sign replaces it.
            archiveItem.LastLogonServerNames[gameSign] = serverName;
            save();
        }

        /// <summary>
        /// 获取用户上一次登录的服务器
        /// </summary>
        public string GetLastLogonServer(string user, string gameSign)
        {
            user = user.Trim().ToLower();

            TPlayerArchiveItem archiveItem = this.getPlayerArchive(user);
            if (
                null == archiveItem
                || !archiveItem.LastLogonServerNames.ContainsKey(gameSign)
            )
            {
                // Unknown players and games with no recorded server yield an empty string rather
                // than null.
                return "";
            }

            return archiveItem.LastLogonServerNames[gameSign];
        }

        public void setPlayerInfos(TCharacterBase chr)
        {
            if (null == chr)
            {
                return;
            }

            // Lower-cased but not trimmed; this method does not save, so the data reaches the file
            // only at the next save another setter triggers.
            string user = chr.m_Name.ToLower();

            TPlayerArchiveItem archiveItem = this.getPlayerArchive(user);
            if (null == archiveItem)
            {
                archiveItem = new TPlayerArchiveItem();
            }

            archiveItem.setPlayerInfos(chr);

            // The indexer covers both new and existing items; the item's own playerName keeps
            // chr.m_Name's original case.
            m_ItemsMap[user] = archiveItem;
        }



        private TCharacterBase createDefalutCharacter(string name, TSex sx)
        {
            // Returns a reset character with only its name set.
            TCharacterBase newCharInfos = new TCharacterBase();
            newCharInfos.reset();
            newCharInfos.m_Name = name;
            return newCharInfos;
        }
        
        /// <summary>
        /// 设置不再显示填写反馈信息欢迎指引
        /// </summary>
        public void SetFeedbackGuideFinished(string playerName, bool isFinished)
        {
            // Unlike the server methods, the name is not trimmed; it is lowercased for the map key
            // as lookup does.
            TPlayerArchiveItem archiveItem = this.getPlayerArchive(playerName);
            if (null == archiveItem)
            {
                archiveItem = new TPlayerArchiveItem();
                // The stored playerName keeps the caller's case while the map key is lower-cased;
                // nothing is saved here, so the flag is written only when a later setter calls
                // save.
                archiveItem.playerName = playerName;
            }
            archiveItem.isFeedbackGuideFinished = isFinished;
            m_ItemsMap[playerName.ToLower()] = archiveItem;
        }
        
        /// <summary>
        /// 判断是否不再显示填写反馈信息欢迎指引
        /// </summary>
        public bool GetFeedbackGuideFinished(string playerName)
        {
            // Not trimmed, so a name with surrounding spaces misses the entry and returns false.
            TPlayerArchiveItem archiveItem = this.getPlayerArchive(playerName);
            if (null == archiveItem)
            {
                return false;
            }
            return archiveItem.isFeedbackGuideFinished;
        }
        
        /// <summary>
        /// 更新当前用户分享数据
        /// </summary>
        public void UpdateShareStats(string playerName)
        {
            TPlayerArchiveItem archiveItem = this.getPlayerArchive(playerName);
            if (null == archiveItem)
            {
                archiveItem = new TPlayerArchiveItem();
                archiveItem.playerName = playerName;
            }
            // Items created here or read without share data have no shareStats yet, so one is
            // created on the first share.
            if (archiveItem.shareStats == null)
            {
                archiveItem.shareStats = new ShareStatistics();
            }
            archiveItem.shareStats.SharedOnce();
            m_ItemsMap[playerName.ToLower()] = archiveItem;
            save();
        }
        
        /// <summary>
        /// 获取当前用户分享数据
        /// </summary>
        public ShareStatistics GetShareStats(string playerName)
        {
            TPlayerArchiveItem archiveItem = this.getPlayerArchive(playerName);
            // Null when the player is unknown or has never shared.
            return archiveItem == null ? null : archiveItem.shareStats;
        }

        public void setLastSelectedGame(string user, string game)
        {
            user = user.Trim().ToLower();

            TPlayerArchiveItem archiveItem = this.getPlayerArchive(user);
            // A new item is created and stored for unknown users.
            if (null == archiveItem)
            {
                archiveItem = new TPlayerArchiveItem();
                archiveItem.playerName = user;
                // As in SetLastLogonServer, the lookup just missed, so Add cannot collide.
                m_ItemsMap.Add(user, archiveItem);
            }
            archiveItem.LastSelectedGame = game;
            save();
        }

        private TPlayerArchiveItem getPlayerArchive(string playerName)
        {
            // Only lower-cases; callers that need trimming do it before calling.
            playerName = playerName.ToLower();

            TPlayerArchiveItem resItem = null;
            if (m_ItemsMap.ContainsKey(playerName))
            {
                resItem = m_ItemsMap[playerName];
            }
            return resItem;
        }

        private void setPlayerArchive(string playerName, TPlayerArchiveItem archiveItem)
        {
            // Null items are ignored, and an existing key is replaced, so a file holding two items
            // whose names differ only in case keeps the later one.
            if (null != archiveItem)
            {
                m_ItemsMap[playerName] = archiveItem;
            }
        }

        private void read()
        {
            string txt = "";
            string strPath = GameBase.EngineImport.UnityImport.getValidFileName(csArchivesFileName);
            // A missing file leaves txt empty, so nothing is parsed.
            if (File.Exists(strPath))
            {
                string strErr = "";
                if (m_IsCryptoTextFile)
                {
					if (!GameBase.CryptoBase64TextFile.readFile(strPath, Configs.gameKey, out txt, out strErr))
					{
						TextLog.writeLine(TLogType.ltError, strErr);
					}
                }
                else
                {
                    if (!TextFile.readFile(strPath, out txt, out strErr))
                    {
                        TextLog.writeLine(TLogType.ltError, strErr);
                    }
                }
            }

            if (!string.IsNullOrEmpty(txt))
            {
                // The file is expected to hold a JSON array of items; each is keyed by its
                // lower-cased playerName.
                TPlayerArchiveItem[] pals = JsonMapper.ToObject<TPlayerArchiveItem[]>(txt);
                for (int i = 0; i < pals.Length; i++)
                {
                    this.setPlayerArchive(pals[i].playerName.ToLower(), pals[i]);
                }
            }

            // An empty map (no file, empty text or empty array) is seeded with a default
            // character; this is not saved, so the file is first written by a later save.
            if (0 == m_ItemsMap.Count)
            {
                // Random.Range with int bounds excludes the upper one, so the cast value is 0 or
                // 1.
                TCharacterBase defaultChar = createDefalutCharacter("单机用户",(TSex)(UnityEngine.Random.Range(0, 2)));
                this.setPlayerInfos(defaultChar);
            }


        }

        private void save()
        {
            JsonWriter jw = new JsonWriter();

            // Values are copied in the dictionary's enumeration order, which becomes the order of
            // items in the file.
            TPlayerArchiveItem[] pals = new TPlayerArchiveItem[m_ItemsMap.Count];
            int idx = 0;
            foreach (var item in m_ItemsMap)
            {
                pals[idx++] = item.Value;
            }

            JsonMapper.ToJson(pals, jw);

            string strPath = GameBase.EngineImport.UnityImport.getValidFileName(csArchivesFileName);
            string strErr;
            if (m_IsCryptoTextFile)
            {
				if (!GameBase.CryptoBase64TextFile.writeFile(strPath, Configs.gameKey, jw.ToString(), false, out strErr))
                {
					TextLog.writeLine(TLogType.ltError, strErr);
					return;
                }
            }
            else
            {
                if (!TextFile.writeFile(strPath, jw.ToString(), false, out strErr))
                {
                    TextLog.writeLine(TLogType.ltError, strErr);
                }
            }

        }

        public void SetGameThemeIndex(string user, string gameSign, int index)
        {
            user = user.Trim().ToLower();

            TPlayerArchiveItem archiveItem = this.getPlayerArchive(user);
            // As with setLastSelectedGame, a freshly created item is stored for unknown users.
            if (null == archiveItem)
            {
                archiveItem = new TPlayerArchiveItem();
                archiveItem.playerName = user;
                m_ItemsMap.Add(user, archiveItem);
            }
            // One theme index per game sign; a later call for the same sign replaces it.
            archiveItem.mapGameThemeIndex[gameSign] = index;
            save();
        }

        public int GetGameThemeIndex(string user, string gameSign, int defaultValue)
        {
            user = user.Trim().ToLower();

            TPlayerArchiveItem archiveItem = this.getPlayerArchive(user);
            int themeIndex;
            // defaultValue is returned when the player is unknown or has no index for gameSign.
            if (
                null == archiveItem
                || !archiveItem.mapGameThemeIndex.TryGetValue(gameSign, out themeIndex)
            )
            {
                return defaultValue;
            }

            return themeIndex;
        }

    }

    [Obfuscation(Exclude = true, Feature = "all",ApplyToMembers = true)]
    public class TPlayerArchiveItem
    {
        public string playerName = null;
        public string password;
        /// <summary>
        /// Six slots indexed by the avatar category cast to int.
        /// </summary>
        public Components.Avatar.AvatarItem[] avatars = new Components.Avatar.AvatarItem[6];
        public GameBase.TRegion region;
        public GameBase.TGrade grade;
        public GameBase.TSex sex;
        public long coins;
        public long chip;
        public bool NotShowColorChangeGuide = false;
        public bool isFeedbackGuideFinished = false;
        /// <summary>
        /// Null until the first UpdateShareStats for this player.
        /// </summary>
        public ShareStatistics shareStats;
        public string LastSelectedGame;
        /// <summary>
        /// Last server name per game sign, written by SetLastLogonServer.
        /// </summary>
        public Dictionary<string,string> LastLogonServerNames = new Dictionary<string, string>();            
        // 每一个游戏的主题索引
        public Dictionary<string,int> mapGameThemeIndex = new Dictionary<string, int>();

        /// <summary>
        /// Copies the character's fields; avatar slots are overwritten only for non-empty items, so
        /// a slot whose category is now empty keeps its earlier item.
        /// </summary>
        public void setPlayerInfos(TCharacterBase chr)
        {
            playerName = chr.m_Name;
            sex = chr.AvatarSex;
            coins = chr.m_Coins;
            grade = chr.m_Grade;
            region = chr.m_Region;
            chip = chr.m_Chip;
            this.InitAvatarItemArray();
            foreach (var category in AvatarUtils.ForeachCategory)
            {
                var item = chr.m_Avatar[category];
                if (!item.GetIsEmpty())
                {
                    this.avatars[(int)category] = item;
                }
            }
        }

        private void InitAvatarItemArray() {
            // An array of another length, for example one read from a file, is replaced with six
            // null slots before categories are written.
            if (this.avatars.Length != 6) {
                this.avatars = new Components.Avatar.AvatarItem[6];
            }
        }
    }

    public class PlayerArchiveHelper
    {
        /// <summary>
        /// A separate file from PlayerArchiveMgr's, written as plain text because
        /// m_IsCryptoTextFile is false.
        /// </summary>
        private const string csArchivesFileName = @"PlayerArchives2.dat";
        private Dictionary<string, TPlayerArchiveItem> m_ItemsMap = new Dictionary<string, TPlayerArchiveItem>();
        private bool m_IsCryptoTextFile = false;
        /// <summary>
        /// Created by instance() on first use and replaced by Rebuild, as in PlayerArchiveMgr.
        /// </summary>
        private static PlayerArchiveHelper g_PlayerArchiveMgr = null;
        private PlayerArchiveHelper()
        {
            read();
        }

        /// <summary>
        /// Lazy creation; the constructor's read runs only once per instance.
        /// </summary>
        public static PlayerArchiveHelper instance()
        {
            if (null == g_PlayerArchiveMgr)
            {
                g_PlayerArchiveMgr = new PlayerArchiveHelper();
            }


            return g_PlayerArchiveMgr;
        }

        public static PlayerArchiveHelper Rebuild()
        {
            // Deleting the file first leaves the new instance empty; code holding the old instance
            // keeps its map.
            string fileName = GameBase.EngineImport.UnityImport.getValidFileName(csArchivesFileName);
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }

            g_PlayerArchiveMgr = new PlayerArchiveHelper();

            return g_PlayerArchiveMgr;
        }

        #region Biz
        public long GetLastEnterGameTime(string user, string gameSign)
        {
            // 0 is returned when the game was never entered.
            return GetGameValue(user, gameSign, "LastPlayGameTime",0L);
        }
        public void EnterGame(string user, string gameSign)
        {
            // Stores the local time as DateTime ticks (100-nanosecond units), so later calls
            // compare as plain longs.
            SetGameValue(user, gameSign, "LastPlayGameTime", System.DateTime.Now.Ticks);
        }

        public void SetGlobalValue<T>(string user, string key, T value,bool immediately = false)
        {
            // "__Global__" acts as a game name grouping values tied to no game; a real game sign
            // with this text would share the same values.
            this.SetGameValue<T>(user, "__Global__", key, value, immediately);
        }
        public T GetGlobalValue<T>(string user, string key, T defaultValue)
        {
            return this.GetGameValue<T>(user, "__Global__", key, defaultValue);
        }

        #endregion

        #region Basic
        public void SetGameValue<T>(string user, string game, string key, T value,bool immediately = false)
        {
            // Trimmed and lower-cased, so " Player1 " and "player1" reach the same item.
            user = user.Trim().ToLower();

            TPlayerArchiveItem archiveItem = this.getPlayerArchive(user);
            if (null == archiveItem)
            {
                archiveItem = new TPlayerArchiveItem();
                archiveItem.playerName = user;
                m_ItemsMap.Add(user, archiveItem);
            }
            archiveItem.SetConfig<T>(game, key, value);
            // Each set rewrites the whole file.
            save();
        }

        public T GetGameValue<T>(string user, string game, string key, T defaultValue)
        {
            user = user.Trim().ToLower();

            TPlayerArchiveItem archiveItem = this.getPlayerArchive(user);
            if (null == archiveItem)
            {
                return defaultValue;
            }
            return archiveItem.GetConfig<T>(game, key, defaultValue);
        }


        #endregion

        private TPlayerArchiveItem getPlayerArchive(string playerName)
        {
            playerName = playerName.ToLower();

            TPlayerArchiveItem resItem = null;
            // TryGetValue leaves resItem null when the name is absent.
            m_ItemsMap.TryGetValue(playerName, out resItem);
            return resItem;
        }

        private void setPlayerArchive(string playerName, TPlayerArchiveItem archiveItem)
        {
            if (null != archiveItem)
            {
                m_ItemsMap[playerName] = archiveItem;
            }
        }

        private void read()
        {
            string txt = "";
            string strPath = GameBase.EngineImport.UnityImport.getValidFileName(csArchivesFileName);
            if (File.Exists(strPath))
            {
                string strErr = "";
                if (m_IsCryptoTextFile)
                {
                    if (!GameBase.CryptoBase64TextFile.readFile(strPath, Configs.gameKey, out txt, out strErr))
                    {
                        TextLog.writeLine(TLogType.ltError, strErr);
                    }
                }
                else
                {
                    if (!TextFile.readFile(strPath, out txt, out strErr))
                    {
                        TextLog.writeLine(TLogType.ltError, strErr);
                    }
                }
            }

            if (!string.IsNullOrEmpty(txt))
            {
                TPlayerArchiveItem[] pals = JsonMapper.ToObject<TPlayerArchiveItem[]>(txt);
                for (int i = 0; i < pals.Length; i++)
                {
                    // Keyed by playerName as stored; names written by SetGameValue are already
                    // trimmed and lower-cased, so they match later lookups.
                    this.setPlayerArchive(pals[i].playerName, pals[i]);
                }
            }
        }

        private void save()
        {
            JsonWriter jw = new JsonWriter();

            TPlayerArchiveItem[] pals = new TPlayerArchiveItem[m_ItemsMap.Count];
            int idx = 0;
            foreach (var item in m_ItemsMap)
            {
                pals[idx++] = item.Value;
            }

            JsonMapper.ToJson(pals, jw);

            string strPath = GameBase.EngineImport.UnityImport.getValidFileName(csArchivesFileName);
            string strErr;
            if (m_IsCryptoTextFile)
            {
                if (!GameBase.CryptoBase64TextFile.writeFile(strPath, Configs.gameKey, jw.ToString(), false, out strErr))
                {
                    TextLog.writeLine(TLogType.ltError, strErr);
                    return;
                }
            }
            else
            {
                if (!TextFile.writeFile(strPath, jw.ToString(), false, out strErr))
                {
                    TextLog.writeLine(TLogType.ltError, strErr);
                }
            }

        }
        [Obfuscation(Exclude = true, Feature = "all", ApplyToMembers = true)]
        public class TPlayerArchiveItem
        {
            public string playerName = null;
            /// <summary>
            /// JSON object mapping each game name to an object of key to value.
            /// </summary>
            public JsonData cfgDict = new JsonData();
            #region Basic
            public void SetConfig<T>(string game, string key, T value)
            {
                JsonData gameCfg = null;
                // The game's object is created on first use, so values for a new game need no
                // setup.
                if (!cfgDict.TryGetValue(game, out gameCfg))
                {
                    gameCfg = new JsonData();
                    cfgDict[game] = gameCfg;
                }
                // The value must be of a type JsonData can wrap; an existing key is overwritten.
                gameCfg[key] = new JsonData(value);
            }

            public T GetConfig<T>(string game, string key, T defaultValue)
            {
                JsonData gameCfg = null;
                if (!cfgDict.TryGetValue(game, out gameCfg))
                {
                    return defaultValue;
                }
                JsonData kvdata = null;
                T resValue;
                if (gameCfg.TryGetValue(key, out kvdata))
                {            
                    try
                    {
                        // The raw stored value is converted to T when its type differs, for
                        // example an int read back as long; a failed conversion returns defaultValue.
                        object raw = kvdata.GetRawData();
                        resValue = raw is T ? (T)raw : (T)Convert.ChangeType(raw, typeof(T));
                    }
                    catch 
                    {
                        // Any conversion failure, such as text that is not a number when T is int,
                        // yields defaultValue instead of an exception.
                        resValue = defaultValue;
                    }
                }
                else
                {
                    // A missing key also yields defaultValue.
                    return defaultValue;
                }
                return resValue;
            }

            public void clear()
            {
                // Removes every game's values for this player.
                cfgDict.Clear();
            }        
            #endregion

        }



    }
}
