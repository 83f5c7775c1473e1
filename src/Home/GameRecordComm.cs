/*
 * Client calls to the game-record server, plus the types their JSON replies are mapped onto. Each
 * call builds an EDN pull payload with Payload.Create, naming a server operation, the keys to
 * return and the filter pairs. It posts the payload to RecordServer through
 * RootTokenComm.PostEdnRequest and maps the reply in a Select, to RecordData, a GameRecordHeader
 * or a success flag. RecordData and RecordLabelCount fields bind to namespaced reply keys through
 * CommField. Listing, uploading and downloading use the longer timeout profile, while info and
 * label changes use the shorter one.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using UniRx;
using Common;
using Components.Parsers.EDN;
using Components.Parsers.EDN.Pull;
using Components.Parsers.Json;
using GameBase.Http;
using GameBase.Utils;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;
using LitJson;
using Robertluo;

using Edn = Robertluo.Edn;

namespace Home
{
    public class RecordData
    {
        /// <summary>
        /// Always pulled back, even when not asked for, because QueryRecordInfo appends record/id
        /// to every pull; IsValid checks it.
        /// </summary>
        [CommField("record/id")]
        public string id;

        [CommField("record/label-count")]
        public RecordLabelCount LabelCount;

        [CommField("record/labels")]
        public string[] Labels;

        /// <summary>
        /// Base64 video text, filled only by DownloadRecord's pull; list and info replies leave it
        /// null.
        /// </summary>
        [CommField("video/data")]
        public string _videoData;

        public byte[] data
        {
            get
            {
                // Decodes again on every read, with no caching; a null or malformed value makes
                // Convert.FromBase64String throw.
                return Convert.FromBase64String(_videoData);
            }
        }
        public bool i_like_it
        {
            get
            {
                // True only when the reply's label list for this user contains the star label; a
                // missing list counts as not liked.
                return Labels != null && Labels.Contains("label.type/star");
            }
        }
        public int like_count
        {
            get
            {
                // A reply without a label count reads as zero likes rather than failing.
                if (LabelCount == null) return 0;
                return LabelCount.Star;
            }
        }

        public override string ToString()
        {
            return string.Format("Record-> ID:{0}, LikeCount:{1}, I Like? {2}", id, like_count, i_like_it);
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(id);
        }
    }

    public class RecordLabelCount
    {
        [CommField("label.type/upload")]
        public int Upload;

        [CommField("label.type/share")]
        public int Share;

        [CommField("label.type/star")]
        public int Star;
    }

    public class GameRecordComm
    {
        /// <summary>
        /// The record server: 127.0.0.1 unless the environment variable GAME_RECORD_SERVER names
        /// another (a test or run may also set it).
        /// </summary>
        public static string RecordServer = Environment.GetEnvironmentVariable("GAME_RECORD_SERVER") ?? "http://127.0.0.1";
        private static string host => RecordServer;
        /// <summary>
        /// The larger second value suits bulky transfers: the list, uploads and downloads.
        /// </summary>
        private static HttpTimeoutOption longTimeoutOption = new HttpTimeoutOption(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(15));
        /// <summary>
        /// Same first value as the long profile but a shorter second one, for small info and label
        /// requests.
        /// </summary>
        private static HttpTimeoutOption shortTimeoutOption = new HttpTimeoutOption(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(5));
        public static IObservable<IEnumerable<RecordData>> GetUploadedRecord(string userName)
        {
            string pullStr = ListPullStr(userName);
            return RootTokenComm.PostEdnRequest(host, pullStr, true, longTimeoutOption).Select(ret =>
            {
                // Starts empty so that a parse failure logs and yields an empty sequence instead
                // of an error.
                RecordData[] recordDatas = new RecordData[] { };
                try
                {
                    recordDatas = JsonSmartParser.Parse<RecordData[]>(ret);
                }
                catch (Exception e)
                {
                    DebugWrapper.LogErrorFormat("#GameRecord#Get Upload List Error:{0}\n{1}", e.Message, e.StackTrace);
                }

                // The cast makes Select produce IEnumerable<RecordData> rather than RecordData[].
                return (IEnumerable<RecordData>)recordDatas;
            });
        }

        public static IObservable<RecordData> GetRecordInfo(string record_id)
        {
            // Label count and labels only, so the video data is not transferred.
            return QueryRecordInfo(record_id, new string[] { "record/label-count", "record/labels" }, shortTimeoutOption);
        }

        public static IObservable<RecordData> DownloadRecord(string record_id)
        {
            // Pulls the Base64 video under the long timeout.
            return QueryRecordInfo(record_id, new string[] { "video/data" }, longTimeoutOption);
        }

        /// <returns>The record info.</returns>
        /// <param name="record_id">Record identifier.</param>
        /// <param name="query_info">Query info.</param>
        private static IObservable<RecordData> QueryRecordInfo(string record_id, string[] query_info, HttpTimeoutOption timeoutOption = null)
        {
            // The target user is always the logged-in player, so labels and likes reflect that
            // player's view.
            var loginInfo = AppController.Instance.getUserLoginInfo();
            var userName = loginInfo.userName;

            // Pull keys are query_info plus record/id, e.g. {"video/data"} becomes [:video/data
            // :record/id]; the filter pairs pick the record by id for the current user.
            string pullStr = Payload.Create("record-by-id", EdnHelper.KwVector(query_info.Concat(new[] { "record/id" }).ToArray()), new Pair(Edn.Kw("record", "id"), Edn.NewEString(record_id)), new Pair(Edn.Kw("target-user", "name"), Edn.NewEString(userName)));
            // Unlike GetUploadedRecord, a parse exception here is not caught, so it reaches
            // subscribers as an error.
            return RootTokenComm.PostEdnRequest(host, pullStr, true, timeoutOption).Select<string, RecordData>(JsonSmartParser.Parse<RecordData>);
        }

        public static IObservable<Components.GameRecord.GameRecordHeader> UploadRecord(Components.GameRecord.GameRecordHeader recordHeader)
        {
            // Reads and Base64-encodes the whole file at call time, before any subscription; the
            // payload is about 4/3 of the file size.
            var gameData = Convert.ToBase64String(File.ReadAllBytes(recordHeader.FilePath));
            // Only record/id is asked back, and the record map is sent under the unqualified
            // :record keyword.
            var promise = Payload.Create("upload-record",
                EdnHelper.KwVector("record/id"),
                new Pair(Edn.Kw(null, "record"), UploadRecordPull(recordHeader.UserName,
                     sign_c2s(recordHeader.GameSign),
                     recordHeader.Score,
                     recordHeader.SaveTime,
                     gameData))
            );
            return RootTokenComm.PostEdnRequest(host, promise, true, longTimeoutOption).Select(ret=>{
                // Writes the server-issued id into the caller's header and returns that same
                // instance.
                recordHeader.ID = (string)JsonMapper.ToObject(ret)["record/id"];
                return recordHeader;
            });
        }

        public static IObservable<bool> RemoveRecord(string record_id)
        {
            // Deletes the upload label for this record; the same label is what ListPullStr filters
            // on.
            return MarkRecord(record_id, false, "label.type/upload");
        }


        //标记赞
        public static IObservable<bool> LikeRecord(string record_id)
        {
            return MarkRecord(record_id, true, "label.type/star");
        }

        public static IObservable<bool> UnlikeRecord(string record_id)
        {
            return MarkRecord(record_id, false, "label.type/star");
        }

        private static IObservable<bool> MarkRecord(string record_id, bool mark, string label)
        {
            // add-label or delete-label with a nil pull; the label string such as
            // "label.type/star" is parsed into a keyword.
            string pullStr = Payload.Create(mark ? "add-label":"delete-label", Edn.ENull, new Pair(Edn.Kw("label", "type"), EdnHelper.ParseKw(label)), new Pair(Edn.Kw("record", "id"), Edn.NewEString(record_id)));
            return RootTokenComm.PostEdnRequest(host, pullStr, true, shortTimeoutOption)
                .Select(r =>
                {
                    // Succeeds only when the reply's result equals "success", ignoring case.
                    return string.Equals((string)JsonMapper.ToObject(r)["result"], "success", StringComparison.OrdinalIgnoreCase);
                });
        }

        #region 组合请求

        private static string sign_c2s(string gamesign)
        {
            // Removes every "3D" (case-sensitive) and lowercases the rest, e.g. "Abc3D" becomes
            // "abc"; a null sign throws.
            return gamesign.Replace("3D", "").ToLower();
        }

        /// <summary>
        /// Builds the uploaded record map: a game-video type, the Base64 data, the game type
        /// keyword from the converted sign, the score as wuxing, the finish time as an epoch
        /// integer and the player name.
        /// </summary>
        private static Edn UploadRecordPull(string player, string game, long wuxing, DateTime finishTime, string data) {
            return Edn.MapOf(Tuple.Create(Edn.Kw("record","type"), Edn.Kw("record.type","game-video")),
                             Tuple.Create(Edn.Kw("video", "data"), Edn.NewEString(data)),
                             Tuple.Create(Edn.Kw("game", "type"), Edn.Kw("game.type", game)),
                             Tuple.Create(Edn.Kw("game", "wuxing"), Edn.NewEInteger(wuxing)),
                             Tuple.Create(Edn.Kw("game", "finish-time"), Edn.NewEInteger(finishTime.ToEpochTime())),
                             Tuple.Create(Edn.Kw("game", "player"), Edn.NewEString(player)));
        }

        private static string ListPullStr(string userName)
        {
            // Lists the given user's game-video records that carry the upload label, with their
            // id, label count and own labels.
            return Payload.Create("record-list",
                EdnHelper.KwVector(new[] { "record/id",
                                           "record/label-count",
                                           "record/labels"
                                         }),
                new Pair(Edn.Kw("target-user", "name"), Edn.NewEString(userName)),
                new Pair(Edn.Kw("record", "type"), Edn.Kw("record.type", "game-video")),
                new Pair(Edn.Kw("label", "type"), Edn.Kw("label.type", "upload"))
            );
        }

        #endregion
    }
}
