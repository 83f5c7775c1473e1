/*
 * Drives the game-record screens: it pushes the entry widget, then the management view whose
 * callbacks all route back into the handlers here, and answers them by combining record files kept
 * through GameRecordHelper with server calls in GameRecordComm. Listing, collecting, liking,
 * deleting and searching by code are asynchronous, and each reports through the callback the view
 * passed in. Downloaded records are written by id under the user's store or share directory, with
 * the id checked so the file stays inside it. Sharing goes through ShareSDK or the friend list in
 * FriendsViewCtrler, and playback uses one player view held in a static field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using Common;
using Components;
using Components.GameRecord;
using Components.Network;
using Components.ServerEvent;
using Components.Share;
using Components.UI.PlayerList;
using static DebugWrapper;
using GameBase;
using Nornerio.Bamboo.Prop.Data;
using Home;
using UniRx;
using UnityEngine;

namespace Components.HomeScene
{
    public partial class GameRecordCtrler : Components.SubCtrler
    {
        /// <summary>
        /// Must be assigned before any friend-share, click-share or cancel action reaches this
        /// class, since those handlers call it without checking for null.
        /// </summary>
        public GlobalScene.FriendsViewCtrler FriendsViewCtrler;

        /// <summary>
        /// The FTP server records are sent to for customer service: 127.0.0.1 unless the
        /// environment variable GAME_RECORD_FTP_SERVER names another.
        /// </summary>
        public static string RecordFtpServer = Environment.GetEnvironmentVariable("GAME_RECORD_FTP_SERVER") ?? "ftp://127.0.0.1";
        /// <summary>
        /// Ends in a slash so the file name from RecordHeader2FileName is appended as a path under
        /// the server root.
        /// </summary>
        private static string gameRecordFtpBaseUrl => RecordFtpServer + "/";
        private const string gameRecordUsrName = "YOUR_FTP_USER";
        private const string gameRecordPwd = "YOUR_FTP_PASSWORD";

        /// <summary>
        /// Sets up the home entry point: the widget's callback opens the management view, and the
        /// temp-record cleanup runs here, before the list is first read.
        /// </summary>
        public void InitGameRecord()
        {
            PushToView(new Home.GameRecordWidget.Model
            {
                callback = () => ShowGameRecordManageView(),
            });

            // 初始清理
            GameRecordHelper.ClearTempRecordByLimit(AppController.Instance.getUserLoginInfo().userName, 500);

        }

        /// <summary>
        /// Each view action maps to a handler in this class; the view keeps these delegates and
        /// calls them on user input, so the handlers run later and may finish asynchronously.
        /// </summary>
        private void ShowGameRecordManageView()
        {
            Home.GameRecordManageView.Model model = new GameRecordManageView.Model();
            model.replayCallback = PlayReplay;
            model.collectCallback = CollectGameRecord;
            model.praiseCallback = PraisePlayerGame;
            model.shareCallback = ShareRecordPlatform;
            model.deleteAllNotCollected = DeleteAllNotCollected;
            model.deleteCallback = DeleteGameRecord;
            model.searchCallback = PlayByRecordCode;
            model.getDataCallback = GetGameRecordData;
            model.shareFriendCallback = ShareRecordFriend;
            model.shareCancelCallback = CancelShare;
            model.onClickShare = OnClickShare;
            PushToView(model);
        }

        /// <summary>
        /// Answers by list type: Collected goes through the full server sync, PlayerShare refreshes
        /// like data for each shared file, and any other type returns the temp list at once. A null
        /// callback returns before any work, so nothing is read or requested.
        /// </summary>
        private void GetGameRecordData (
            Home.GameRecordManageView.GameRecordType type,
            Action<Home.GameRecordManageView.GameRecordType, List<GameRecordHeader>> callback)
        {
            if (callback == null)
                return;

            TLoginInfo loginInfo = AppController.Instance.getUserLoginInfo();
            string user = loginInfo.userName;

            if (type == Home.GameRecordManageView.GameRecordType.Collected)
            {
                SyncCollects(user, callback);
            }
            else if (type == Home.GameRecordManageView.GameRecordType.PlayerShare)
            {
                var reqs = from record in GameRecordHelper.GetSharedRecordList(user).ToList()
                           select SyncHeaderLabels(record);

                // The requests run together; if any one fails, the error handler replaces the
                // whole list with an empty one rather than returning the records that did load.
                Observable.WhenAll(reqs).Subscribe(recs =>
                {
                    callback.Invoke(type, recs.ToList());
                }, exp =>
                {
                    callback.Invoke(type, new List<GameRecordHeader>());
                });
            }
            else
            {
                IEnumerable<GameRecordHeader> datas = GameRecordHelper.GetTempRecordList(user).ToList();
                callback.Invoke(type, datas.ToList());
            }
            return;
        }

        // 订阅远程'我喜欢的'列表，然后和本地收藏列表比较
        // 收藏列表中，如果有远程不存在的，就删除本地
        // 本地有没上传的，就上传（点赞数信息会被刷新）
        // 远程有本地缺失的，就补上
        private void SyncCollects(string userName, Action<GameRecordManageView.GameRecordType, List<GameRecordHeader>> callback)
        {
            // Runs as a chain: the downloads finish first, their completion or error connects the
            // published upload step, and the upload's completion or error connects the published
            // fetch step, whose result builds the list. The callback fires from the fetch's error
            // or completion handler.
            var gameRecords = GameRecordHelper.GetStoredRecordList(userName);

            // 获取本地已收藏的录像的ids
            var local_ids = from r in gameRecords select r.ID;

            // This list feeds only the download step; fetch_list_task makes its own request once
            // it is connected after the uploads, so the final comparison sees the server list as
            // it stands after this client's uploads.
            var uploaded_list = GameRecordComm.GetUploadedRecord(userName);

            // 从服务器获取我喜欢的录像列表
            var fetch_list_task =
                Observable.Create<IEnumerable<RecordData>>(s => GameRecordComm.GetUploadedRecord(userName).Subscribe(s))
                              .Publish();

            // 服务器上有而本地缺失的录像
            var missings =
                from e in uploaded_list.SelectMany(list => list)
                where !local_ids.Contains(e.id)
                select e;

            // One download per missing id; Merge below runs them concurrently and emits each
            // record as it arrives, and an error from any of them ends the merged stream.
            var downloadMissings =
                from rec in missings
                select GameRecordComm.DownloadRecord(rec.id);

            // 下载缺失的信息
            var download_task =
                from rec in downloadMissings.Merge()
                select rec;

            // A stored record with no ID has no server copy yet; for example two such records
            // produce two UploadRecord calls, and WhenAll emits their results together once both
            // succeed.
            var locals =
                from r in gameRecords
                where String.IsNullOrEmpty(r.ID)
                select r;

            // 上传本地已收藏切还没上传的录像
            var upload_task =
                Observable.WhenAll(from r in locals
                 select GameRecordComm.UploadRecord(r))
                .Publish();

            // 等待下载完成
            download_task.Subscribe(d =>
            {
                // Invalid results are skipped, and valid ones go to the store directory (isSelf
                // true) so the fetch step's reload picks them up. A save error is logged for that
                // record and does not stop later downloads.
                if (d.IsValid())
                {
                    try
                    {
                        SaveDownloadRecord(userName, d.id, d.data, true);
                    }
                    catch (ArgumentException e)
                    {
                        LogErrorFormat("#temptest#SyncCollects.save error:{0}\n", e.Message);
                    }
                }
            }, error =>
            {
                LogErrorFormat("#temptest#SyncCollects.download error:{0}\n", error.Message, error.StackTrace);
                upload_task.Connect();
            }, () =>
            {
                upload_task.Connect();
            });

            // 等待上传完成
            upload_task.Subscribe(recs =>
            {
                // 上传成功的，存储本地
                recs.ForEach(r => GameRecordHelper.StoreRecord(ref r));

            }, error =>
            {
                LogErrorFormat("#temptest#SyncCollects.Upload error:{0}\n", error.Message, error.StackTrace);
                fetch_list_task.Connect();
            }, () =>
            {
                fetch_list_task.Connect();
            });

            // 等待从服务器获取收藏列表完成
            List<GameRecordHeader> newLocalRecords = null;
            // rec is the server list; the stored list is reloaded here so it includes this sync's
            // downloads and uploads before SyncRecordsWithDatas prunes and refreshes it in place.
            fetch_list_task.Subscribe(rec =>
            {
                // 下载完成
                newLocalRecords =
                        GameRecordHelper.GetStoredRecordList(userName).ToList();

                // 同步更新数据
                SyncRecordsWithDatas(newLocalRecords, rec);

            }, error =>
            {
                LogErrorFormat("#temptest#SyncCollects.query error:{0}\n", error.Message, error.StackTrace);
                // If the fetch fails before delivering a list, the callback still runs, with an
                // empty list.
                if (newLocalRecords == null)
                    newLocalRecords = new List<GameRecordHeader>();

                callback.Invoke(Home.GameRecordManageView.GameRecordType.Collected, newLocalRecords);
            }, () =>
            {
                if (newLocalRecords == null)
                    newLocalRecords = new List<GameRecordHeader>();

                callback.Invoke(Home.GameRecordManageView.GameRecordType.Collected, newLocalRecords);
            });

        }

        // 使用datas数据，更新gameRecords信息，删除gameRecords中datas不包含的
        private void SyncRecordsWithDatas (List<GameRecordHeader> gameRecords, IEnumerable<RecordData> datas)
        {
            // Walks backwards so RemoveAt never shifts an index not yet visited: with three
            // records, removing index 2 then 1 leaves index 0 where the loop expects it. Records
            // without an ID have no server copy and are kept as they are.
            for(int i = gameRecords.Count - 1; i >= 0; i--)
            {
                GameRecordHeader header = gameRecords[i];

                if (!String.IsNullOrEmpty(header.ID))
                {
                    RecordData data =
                        (from d in datas
                         where d.id == header.ID
                         select d).FirstOrDefault();

                    // 从服务器中找不到，从本地也删除
                    if (data == null)
                    {
                        GameRecordHelper.DeleteRecord(header);
                        gameRecords.RemoveAt(i);
                    }
                    else
                    {
                        // 从服务器中找到并刷新状态
                        header.LikeCount = data.like_count;
                        header.ILoveIt = data.i_like_it;
                        gameRecords[i] = header;
                    }
                }
            }

        }

        // 从服务器更新标记
        private IObservable<GameRecordHeader> SyncHeaderLabels(GameRecordHeader header)
        {
            // 不在服务器上的录像不用更新
            if (String.IsNullOrEmpty(header.ID))
                return Observable.Return(header);

            // An invalid response returns the header unchanged; a failed request is not caught
            // here and reaches the subscriber as an error, which HandleReplay treats as done and
            // GetGameRecordData as an empty list.
            return GameRecordComm.GetRecordInfo(header.ID).Select(r =>
            {
                if (r.IsValid())
                {
                    header.LikeCount = r.like_count;
                    header.ILoveIt = r.i_like_it;
                }
                return header;
            });

        }

        /// <summary>
        /// isSelf picks the store directory used for collected records, otherwise the share
        /// directory. GetRecordFilePath runs before any disk change, so a rejected id throws
        /// ArgumentException with nothing written; File.WriteAllBytes replaces any file already at
        /// that path.
        /// </summary>
        private string SaveDownloadRecord(string userName, string id, byte[] data, bool isSelf)
        {
            var dirPath = isSelf ?  GameRecordHelper.GetStorePath(userName) : GameRecordHelper.GetSharePath(userName);
            string path = GetRecordFilePath(dirPath, id);
            Directory.CreateDirectory(dirPath);
            File.WriteAllBytes(path, data);

            return path;
        }

        /// <summary>
        /// Builds "&lt;dir&gt;/&lt;id&gt;.srec" and rejects ids that leave the directory: for dir
        /// "recs", id "a1" gives recs/a1.srec, whose full path starts with the full recs/ path,
        /// while "../a1" resolves beside recs and throws. The appended separator stops a sibling
        /// such as recs2 passing as a prefix; an empty dir is checked against the current
        /// directory.
        /// </summary>
        private static string GetRecordFilePath(string dirPath, string id)
        {
            string path = Path.Combine(dirPath, string.Format("{0}.{1}", id, "srec"));
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(dirPath) ? "." : dirPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(path).StartsWith(baseFull, StringComparison.Ordinal))
                throw new ArgumentException("invalid record id", "id");
            return path;
        }

        /// <summary>
        /// A record without an ID has no server copy to link to, so the share fails at once.
        /// </summary>
        private void ShareRecordPlatform(PlatformType platform, GameRecordHeader record, Action<bool> callback)
        {
            if (String.IsNullOrEmpty(record.ID))
            {
                callback.Invoke(false);
                return;
            }

            var url = ShareSDKWrapper.buildShareRecordUrl(record.ID, record.UserName, record.GameSign);

            // In the editor and on PC no platform share runs: the link is handed to the share
            // selection view and success is reported immediately.
            if (FeatureConfig.IsInEditor || FeatureConfig.IsPC)
            {
                PushToView(new Components.Share.ShareSelectViewModel()
                {
                    mode = ShareSelectViewMode.Global,
                    toEncodingCode = url
                });
                callback.Invoke(true);
                return;
            }

            ShareContent content = ShareSDKWrapper.buildShareRecord(record.UserName, record.GameSign, record.Score);

            content.SetUrl(url);
            content.SetShareType(4);

            new ShareJob(platform, content, callback);
        }

        private void ShareRecordFriend(GameRecordHeader record, Action<bool> callback)
        {
            UpdateFriendsEntryView(record, callback);
        }

        private void OnClickShare(GameRecordHeader record, Action<bool> callback)
        {
            Home.GAImportHome.GameRecord_ShareGameinFriend();
            FriendsViewCtrler.HideFriendList(PlayerListLayoutType.Primary);
        }

        /// <summary>
        /// Needs a record with an ID; on confirmation it sends the record event to each selected
        /// friend and reports success without waiting for the sends, whose results are ignored.
        /// Declining reports failure and clears the selection but leaves the list open.
        /// </summary>
        private void UpdateFriendsEntryView(GameRecordHeader record, Action<bool> callback)
        {
            if (String.IsNullOrEmpty(record.ID))
            {
                callback.Invoke(false);
                return;
            }

            FriendsViewCtrler.ShowFriendList((selections) =>
            {
                ConfirmationBox.ShowMessage("是否将牌局分享给这位好友", (isYes, _) =>
                {
                    if (isYes)
                    {
                        selections.ForEach(userPropInfo =>
                        {
                            ClientSendEventComm.SendRecordEvent(userPropInfo.userName, record).Subscribe();
                        });
                        callback.Invoke(true);
                        FriendsViewCtrler.HideFriendList(PlayerListLayoutType.Primary);
                    }
                    else
                    {
                        callback.Invoke(false);
                        FriendsViewCtrler.ClearSelection();
                    }
                }, null, ButtonLayoutType.OKButtonOnRight);
            }, null, PlayerListLayoutType.Primary);

        }

        private void CancelShare()
        {
            FriendsViewCtrler.HideFriendList(PlayerListLayoutType.Primary);
        }

        /// <summary>
        /// Uploads the local record file under a name built from its header; the customer-service
        /// view gets the result whether or not the upload succeeded, and the callback is optional.
        /// </summary>
        public void FTPUpload(GameRecordHeader record, Action<bool> callback)
        {
            string path = record.FilePath;
            string targetFileName = GameRecordHelper.RecordHeader2FileName(record);
            FTP.UploadFile(gameRecordFtpBaseUrl + targetFileName, path, new System.Net.NetworkCredential(gameRecordUsrName, gameRecordPwd), new Action<bool>((ret) =>
            {
                PushToView(new Home.ContactCustomerServiceView.Model() { isSendDataSuccess = ret });
                if (callback != null)
                {
                    callback.Invoke(ret);
                }
            }));
        }

        /// <summary>
        /// On success the header returned by the upload is stored locally and handed back; on an
        /// upload error or a thrown exception the original record is returned with false.
        /// </summary>
        private void CollectGameRecord(GameRecordHeader record, Action<bool, GameRecordHeader> callback)
        {
            try
            {
                var collect_task = GameRecordComm.UploadRecord(record);

                collect_task.Subscribe(h =>
                {
                    GameRecordHelper.StoreRecord(ref h);
                    if (callback != null)
                    {
                        callback.Invoke(true, h);
                    }
                }, err =>
                {
                    if (callback != null)
                    {
                        callback.Invoke(false, record);
                    }
                });
            }
            catch (Exception e)
            {
                PrettyLog.Error(e.ToString());
                if (callback != null)
                {
                    callback.Invoke(false, record);
                }
            }
        }


        /// <summary>
        /// Callback pairs as coded: like success (true, true), like failure (false, true), unlike
        /// success (true, false), unlike failure (false, true), and an exception while starting
        /// either request (false, false).
        /// </summary>
        private void PraisePlayerGame(bool isCancel, GameRecordHeader record, Action<bool, bool> callback)
        {
            try
            {
                if (!isCancel)
                {

                    var like_task = GameRecordComm.LikeRecord(record.ID);

                    like_task.Subscribe(_ =>
                    {
                        if (callback != null)
                        {
                            callback.Invoke(true, true);
                        }
                        return;

                    }, err =>
                    {
                        if (callback != null)
                        {
                            callback.Invoke(false, true);
                        }

                    });
                }
                else
                {
                    var unlike_task = GameRecordComm.UnlikeRecord(record.ID);

                    unlike_task.Subscribe(_ =>
                    {
                        if (callback != null)
                        {
                            callback.Invoke(true, false);
                        }
                        return;

                    }, err =>
                    {
                        if (callback != null)
                        {
                            callback.Invoke(false, true);
                        }
                    });
                }

            }
            catch
            {
                if (callback != null)
                {
                    callback.Invoke(false, false);
                }
            }
        }

        private void DeleteAllNotCollected(Action<bool> callback)
        {
            try
            {
                // Clears the current user's temp records; any exception thrown here becomes a
                // false result.
                GameRecordHelper.ClearTempRecord(AppController.Instance.getUserLoginInfo().userName);
                DoCallback(callback, true);
            }
            catch
            {
                DoCallback(callback, false);
            }
        }

        private void DeleteGameRecord(Home.GameRecordManageView.GameRecordType recordType, GameRecordHeader record, Action<bool> callback)
        {
            try
            {
                // Collected records are removed on the server first, and the local copy is deleted
                // only once that succeeds. Shared records are local only. For any other type
                // nothing is deleted and the callback is not invoked.
                if (recordType == Home.GameRecordManageView.GameRecordType.Collected)
                {
                    var remove_task = GameRecordComm.RemoveRecord(record.ID);

                    remove_task.Subscribe(ret =>
                    {
                        GameRecordHelper.DeleteRecord(record);
                        DoCallback(callback, true);

                    }, err =>
                    {
                        DoCallback(callback, false);
                    });
                }
                else if (recordType == Home.GameRecordManageView.GameRecordType.PlayerShare)
                {
                    GameRecordHelper.DeleteRecord(record);
                    DoCallback(callback, true);
                }
            }
            catch
            {
                DoCallback(callback, false);
            }
        }

        private void PlayByRecordCode(string recordCode, Action<bool> callback)
        {
            // The callback reports only failures: a default header (rejected id or invalid
            // download) or an error gives false, while a found record goes straight to playback.
            var search_task = DownloadRecord(recordCode);

            search_task.Subscribe(header =>
            {
                if (header.Equals(default(GameRecordHeader)))
                {
                    callback.Invoke(false);
                    return;
                }
                Home.GAImportHome.GameRecord_SearchThenPlay();
                PlayReplay(Home.GameRecordManageView.GameRecordType.PlayerShare, header);
            }, exp =>
            {
                callback.Invoke(false);
            });
        }

        /// <summary>
        /// A share-directory file for this id is reused without a request. Otherwise the record is
        /// downloaded, saved to the share directory and its header loaded; a rejected id or an
        /// invalid response yields the default header, and a save that throws surfaces as an error
        /// on the returned observable.
        /// </summary>
        public IObservable<GameRecordHeader> DownloadRecord(string recordCode)
        {
            GameRecordHeader header = default(GameRecordHeader);
            string recordId = recordCode;
            TLoginInfo loginInfo = AppController.Instance.getUserLoginInfo();
            string user = loginInfo.userName;
            string path;
            try
            {
                path = GetRecordFilePath(GameRecordHelper.GetSharePath(user), recordId);
            }
            catch (ArgumentException)
            {
                return Observable.Return(default(GameRecordHeader));
            }

            if (!File.Exists(path))
            {
                return GameRecordComm.DownloadRecord(recordId).Select(ret =>
                {
                    if (ret.IsValid())
                    {
                        path = SaveDownloadRecord(user, ret.id, ret.data, false);
                        header = GameRecordHelper.LoadRecordHeaderFromFile(path);
                        header.ID = ret.id;
                        SyncHeaderLabels(header);
                        return header;
                    }
                    return default(GameRecordHeader);
                });
            }
            else
            {
                header = GameRecordHelper.LoadRecordHeaderFromFile(path);
                header.ID = recordId;

                return Observable.Return(header);
            }
        }

        private void DoCallback(Action<bool> callback, bool isSuccess)
        {
            if (callback != null)
            {
                callback.Invoke(isSuccess);
            }
        }

        private static GameRecordPlayerView m_PlayerView = null;
        /// <summary>
        /// The list type selects which GameRecordHelper loader reads the record; any load failure
        /// shows a message and returns before the player view is touched.
        /// </summary>
        private void PlayReplay(Home.GameRecordManageView.GameRecordType type, GameRecordHeader recordInfo)
        {
            GameRecord.GameRecord record = null;
            try
            {
                if (type == GameRecordManageView.GameRecordType.NotCollected)
                {
                    record = GameRecordHelper.LoadTempRecord(recordInfo);
                }
                else if (type == GameRecordManageView.GameRecordType.Collected)
                {
                    record = GameRecordHelper.LoadStoredRecord(recordInfo);
                }
                else if (type == Home.GameRecordManageView.GameRecordType.PlayerShare)
                {
                    record = GameRecordHelper.LoadSharedRecord(recordInfo);
                }
            }
            catch (BadFormatException)
            {
                LogErrorFormat("录像文件已损坏！");
                Components.MessageBox.ShowMessage("录像文件已损坏！", null, null);
                return;
            }
            catch (FormatNotSupportException)
            {
                LogErrorFormat("不支持的录像文件格式！");
                Components.MessageBox.ShowMessage("不支持的录像文件格式！", null, null);
                return;
            }
            catch (Exception)
            {
                LogErrorFormat("加载录像失败！");
                Components.MessageBox.ShowMessage("加载录像失败！", null, null);
                return;
            }
                

            // The player view is static, so it is created from the GameRecordPlayer resource on
            // first use and then reactivated and reused by later replays.
            if (m_PlayerView == null)
            {
                GameRecordPlayerView playerPrefab = Resources.Load<GameRecordPlayerView>("GameRecordPlayer");
                if (playerPrefab != null)
                {
                    m_PlayerView = GameObject.Instantiate<GameRecordPlayerView>(playerPrefab);
                    m_PlayerView.transform.localScale = Vector3.one;
                    m_PlayerView.transform.localEulerAngles = Vector3.zero;
                }
                else
                {
                    UnityEngine.Debug.LogError("错误：Resources文件夹中找不到GameRecordPlayer物体");
                }
            }

            m_PlayerView.gameObject.SetActive(true);

            m_PlayerView.PlayRecord(record);
        }
    }
}
