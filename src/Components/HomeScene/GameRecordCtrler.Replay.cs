/*
 * Handles a replay command as a coroutine: for "play", it maps the record id to a file in the
 * current user's share directory, downloads and saves the record when no local copy exists,
 * refreshes its like data from the server, then asks the user whether to play it. Each
 * asynchronous callback writes the shared status, and the coroutine keeps yielding Running until a
 * callback moves it on, so its TaskPool must keep stepping it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using cn.sharesdk.unity3d;
using Common;
using Components;
using Components.GameRecord;
using Components.Network;
using Components.Share;
using Components.UI.PlayerList;
using GameBase;
using Nornerio.Bamboo.Prop.Data;
using Home;
using UniRx;
using UnityEngine;

namespace Components.HomeScene
{
    /// <summary>
    /// 录像列表
    /// </summary>
    public partial class GameRecordCtrler : Components.SubCtrler
    {
        public IEnumerator<TaskPool.Status> HandleReplay(string cmd, string parms)
        {
            TaskPool.Status status = TaskPool.Status.Running;
            if (cmd == "play")
            {
                GameRecordHeader header = default(GameRecordHeader);
                string rep_id = parms;
                string user = AppController.Instance.getUserLoginInfo().userName;
                string path;
                try
                {
                    // GetRecordFilePath throws ArgumentException when the id would resolve outside
                    // the share directory, for example "../x"; such an id ends the coroutine
                    // without yielding any status.
                    path = GetRecordFilePath(GameRecordHelper.GetSharePath(user), rep_id);
                }
                catch (ArgumentException)
                {
                    path = null;
                }
                if (path == null)
                    yield break;

                if (!File.Exists(path))
                {
                    GameRecordComm.DownloadRecord(rep_id).Subscribe(ret =>
                    {
                        try
                        {
                            path = SaveDownloadRecord(user, ret.id, ret.data, false);
                        }
                        catch (ArgumentException)
                        {
                            status = TaskPool.Status.Terminal;
                            return;
                        }
                        header = GameRecordHelper.LoadRecordHeaderFromFile(path);
                        status = TaskPool.Status.Done;

                    }, exp =>
                    {
                        status = TaskPool.Status.Terminal;
                    });
                }
                else
                {
                    header = GameRecordHelper.LoadRecordHeaderFromFile(path);
                    status = TaskPool.Status.Done;
                }
                // Yields once per step until a callback sets Done or Terminal; the local-file
                // branch has already set Done, so it passes straight through.
                while (status == TaskPool.Status.Running)
                    yield return status;

                // A failed download or save leaves header unloaded, and this test then ends the
                // coroutine.
                if (string.IsNullOrEmpty(header.FilePath))
                    yield break;

                status = TaskPool.Status.Running;
                header.ID = rep_id;
                // A label-sync error still sets Done, so the prompt goes ahead with the header as
                // loaded from the file.
                SyncHeaderLabels(header).Subscribe(ret =>
                {
                    header = ret;
                    status = TaskPool.Status.Done;
                }, err =>
                {
                    status = TaskPool.Status.Done;
                });
                while (status == TaskPool.Status.Running)
                    yield return status;

                status = TaskPool.Status.Running;

                // Declining sets Done and the final yield returns it; accepting starts playback
                // and sets Terminal, which the final yield returns instead.
                ConfirmationBox.ShowMessage(string.Format("搜索到<color=yellow>“{0}”</color>在<color=yellow>{1}</color>里的精彩牌局？是否播放", header.UserName, Configs.GetGameConfig(header.GameSign).GameName), (ret, _) =>
                {
                    status = TaskPool.Status.Done;
                    if (ret)
                    {
                        PlayReplay(Home.GameRecordManageView.GameRecordType.PlayerShare, header);
                        status = TaskPool.Status.Terminal;
                    }
                }, null, ButtonLayoutType.OKButtonOnRight);
                while (status == TaskPool.Status.Running)
                    yield return status;
            }

            yield return status;
        }

    }
}
