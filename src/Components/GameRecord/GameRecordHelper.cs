using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Components.GameRecord
{
    /// <summary>
    /// The record files on this device, under persistentDataPath/GameRecord/&lt;user&gt;: Temp holds
    /// every game the recorder saved (the "not collected" list), Store the collected ones and Share
    /// those downloaded from other players. A collected record is named by its server ID
    /// (&lt;id&gt;.srec), as the downloads are; a header read from such a file without an ID takes the
    /// file name as its ID.
    /// </summary>
    public static class GameRecordHelper
    {
        private const string recordExt = ".rec";
        private const string storedExt = ".srec";
        private static readonly ISerializer serializer = new GameRecordSerializer();

        /// <summary>
        /// User names are kept lower-case (TLoginInfo), so the folder is too, whatever case a
        /// record's header carries.
        /// </summary>
        private static string GetUserPath(string userName)
        {
            return Path.Combine(Application.persistentDataPath, "GameRecord", (userName ?? "").ToLowerInvariant());
        }

        public static string GetStorePath(string userName)
        {
            return Path.Combine(GetUserPath(userName), "Store");
        }

        public static string GetSharePath(string userName)
        {
            return Path.Combine(GetUserPath(userName), "Share");
        }

        private static string GetTempPath(string userName)
        {
            return Path.Combine(GetUserPath(userName), "Temp");
        }

        /// <summary>
        /// user_game_yyyyMMddHHmmssfff.rec, e.g. "tom_3DCSMJ_20240101120000000.rec".
        /// </summary>
        public static string RecordHeader2FileName(GameRecordHeader header)
        {
            return string.Format("{0}_{1}_{2}{3}", header.UserName, header.GameSign, header.SaveTime.ToString("yyyyMMddHHmmssfff"), recordExt);
        }

        /// <summary>
        /// Writes a new record of the recorder into the user's Temp folder and returns its path.
        /// </summary>
        internal static string SaveTempRecord(GameRecord record)
        {
            string dir = GetTempPath(record.Header.UserName);
            string path = Path.Combine(dir, RecordHeader2FileName(record.Header));
            WriteRecord(record, path);
            record.Header.FilePath = path;
            return path;
        }

        /// <summary>
        /// Collects a record: moves its file into the Store folder (as &lt;id&gt;.srec once it has a
        /// server ID) with the header as given, and points header.FilePath at the new file.
        /// </summary>
        public static void StoreRecord(ref GameRecordHeader header)
        {
            var record = LoadRecord(header.FilePath);
            string source = header.FilePath;
            record.Header = header;

            string dir = GetStorePath(header.UserName);
            string name = string.IsNullOrEmpty(header.ID) ? Path.GetFileName(source) : header.ID + storedExt;
            string path = Path.Combine(dir, name);
            WriteRecord(record, path);

            if (!SamePath(source, path) && File.Exists(source))
            {
                File.Delete(source);
            }
            header.FilePath = path;
        }

        public static void DeleteRecord(GameRecordHeader header)
        {
            if (!string.IsNullOrEmpty(header.FilePath) && File.Exists(header.FilePath))
            {
                File.Delete(header.FilePath);
            }
        }

        /// <summary>
        /// The header of the record in a file, with FilePath set to it; a missing or unreadable
        /// file gives default(GameRecordHeader), whose FilePath is null, which the callers check.
        /// </summary>
        public static GameRecordHeader LoadRecordHeaderFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return default(GameRecordHeader);
            }
            try
            {
                GameRecordHeader header;
                using (var stream = File.OpenRead(path))
                {
                    header = serializer.DeserializeHeader(stream);
                }
                return WithFile(header, path);
            }
            catch (Exception e)
            {
                DebugWrapper.LogErrorFormat("#GameRecord#load header {0}: {1}", path, e.Message);
                return default(GameRecordHeader);
            }
        }

        public static IEnumerable<GameRecordHeader> GetStoredRecordList(string userName)
        {
            return GetRecordList(GetStorePath(userName));
        }

        public static IEnumerable<GameRecordHeader> GetSharedRecordList(string userName)
        {
            return GetRecordList(GetSharePath(userName));
        }

        public static IEnumerable<GameRecordHeader> GetTempRecordList(string userName)
        {
            return GetRecordList(GetTempPath(userName));
        }

        public static GameRecord LoadStoredRecord(GameRecordHeader header)
        {
            return LoadRecord(header.FilePath);
        }

        public static GameRecord LoadSharedRecord(GameRecordHeader header)
        {
            var record = LoadRecord(header.FilePath);
            // A shared record is played under the ID the player searched for.
            if (!string.IsNullOrEmpty(header.ID))
            {
                record.Header.ID = header.ID;
            }
            return record;
        }

        public static GameRecord LoadTempRecord(GameRecordHeader header)
        {
            return LoadRecord(header.FilePath);
        }

        public static void ClearTempRecord(string userName)
        {
            ClearTempRecordByLimit(userName, 0);
        }

        /// <summary>
        /// Keeps the newest limit records of the Temp folder and deletes the older ones.
        /// </summary>
        public static void ClearTempRecordByLimit(string userName, int limit)
        {
            string dir = GetTempPath(userName);
            if (!Directory.Exists(dir))
            {
                return;
            }
            var olds = new DirectoryInfo(dir).GetFiles("*" + recordExt)
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .Skip(Math.Max(0, limit));
            foreach (var f in olds.ToList())
            {
                f.Delete();
            }
        }

        /// <summary>
        /// Throws BadFormatException or FormatNotSupportException for a file that is no record
        /// this client reads, FileNotFoundException for a missing one.
        /// </summary>
        private static GameRecord LoadRecord(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                throw new FileNotFoundException("game record not found", path);
            }
            GameRecord record;
            using (var stream = File.OpenRead(path))
            {
                record = serializer.Deserialize(stream);
            }
            record.Header = WithFile(record.Header, path);
            return record;
        }

        private static void WriteRecord(GameRecord record, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string tmp = path + ".tmp";
            using (var stream = File.Create(tmp))
            {
                serializer.Serialize(record, stream);
            }
            File.Copy(tmp, path, true);
            File.Delete(tmp);
        }

        private static GameRecordHeader WithFile(GameRecordHeader header, string path)
        {
            header.FilePath = path;
            if (string.IsNullOrEmpty(header.ID) && string.Equals(Path.GetExtension(path), storedExt, StringComparison.OrdinalIgnoreCase))
            {
                header.ID = Path.GetFileNameWithoutExtension(path);
            }
            return header;
        }

        /// <summary>
        /// Newest first; files that are no readable record are left out.
        /// </summary>
        private static IEnumerable<GameRecordHeader> GetRecordList(string dir)
        {
            if (!Directory.Exists(dir))
            {
                return new List<GameRecordHeader>();
            }
            return Directory.GetFiles(dir)
                .Where(f => f.EndsWith(recordExt, StringComparison.OrdinalIgnoreCase) || f.EndsWith(storedExt, StringComparison.OrdinalIgnoreCase))
                .Select(LoadRecordHeaderFromFile)
                .Where(h => !string.IsNullOrEmpty(h.FilePath))
                .OrderByDescending(h => h.SaveTime)
                .ToList();
        }

        private static bool SamePath(string a, string b)
        {
            return !string.IsNullOrEmpty(a) && string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.Ordinal);
        }
    }
}
