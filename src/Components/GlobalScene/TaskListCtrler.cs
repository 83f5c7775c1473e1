/*
 * Keeps the signed-in user's tasks in a TaskProgressEventTreeModel and uses it to drive the task
 * entrance button, list window, detail panel and time-limited banners. Init registers
 * OnLoginEntrance, which pulls the full list from the server. The pull accepts either the older
 * TaskProgressEvent JSON shape or ServerTaskEventData, which Convert maps to the older type. On a
 * user change or first login it also clears state and subscribes again to two live event streams.
 * Mini-game tasks update pedometer task info instead of the model. New live tasks are queued on
 * msgQueue, which must be assigned from outside before events arrive, so their popups show one
 * after another.
 */
using System;
using System.Linq;
using Common;
using Components.DataCenter;
using Components.Parsers.Json;
using Components.Prop;
using Components.Prop.View;
using Components.ServerEvent;
using Components.TimeLimit.Script;
using Components.TimeTool;
using GameBase.Http;
using Nornerio.Bamboo.ArrayExtension;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.ServerEvent;
using LitJson;
using UniRx;
using UnityEngine;

namespace Components.GlobalScene
{
    using ServerEvent = Components.ServerEvent.ServerEvent;
    using TaskDestination = Components.ServerEvent.TaskDestination;

    public class TaskListCtrler
    {
        private const string TAG = "#TaskListCtrler# ";
        /// <summary>
        /// Shared queue for task popups and deferred entrance updates. It is not created here.
        /// </summary>
        public SeqQueue msgQueue;
        private PropPanelCtrler propPanelCtrler;
        private TaskProgressEventTreeModel model = new TaskProgressEventTreeModel();
        /// <summary>
        /// Number of tasks now in the model. It also decides whether the entrance button shows.
        /// </summary>
        public int TaskCount => model.EventCount;
        /// <summary>
        /// Holds both live-event subscriptions so SubscribeServerEvents can drop the old pair
        /// before it subscribes again.
        /// </summary>
        private CompositeDisposable _streamDisposable = new CompositeDisposable();

        public TaskListCtrler Init()
        {
            // Registers for login callbacks, which load the tasks. Init returns this so calls can
            // be chained.
            AppController.Instance.onLoginEntrance += OnLoginEntrance;
            propPanelCtrler = new PropPanelCtrler();
            return this;
        }

        private void OnLoginEntrance(bool isChangeUser, bool firstLoginEntrance)
        {
            // Only a new user or the first entry triggers a full reset and resubscription. Plain
            // re-entries just pull the list again below.
            if (isChangeUser || firstLoginEntrance)
            {
                model.Clear();
                ShowListEntrance();
                HideTaskProgressListWindow();
                HideDetailPanel();
                SubscribeServerEvents();
            }

            PullPropTaskList();
        }

        public void PullPropTaskList()
        {
            ServerEventComm.QueryTask(App.database.CurrentUsername)
                .Subscribe(jsonStr =>
                {
                    // The model is cleared on every response, so an empty body or empty array
                    // leaves the list empty. Those early returns skip the entrance refresh at the
                    // end.
                    model.Clear();
                    if (string.IsNullOrEmpty(jsonStr))
                    {
                        return;
                    }

                    var rawJson = JsonMapper.ToObject(jsonStr);
                    if (!rawJson.IsArray || rawJson.Count == 0)
                    {
                        return;
                    }

                    // The format is chosen from the first element only. Without an "event/type"
                    // key, the whole array is parsed as old-style TaskProgressEvent; otherwise it
                    // is parsed as ServerTaskEventData.
                    if (!rawJson[0].ContainsKey("event/type"))
                    {
                        var oldTaskEvents = JsonSmartParser.Parse<TaskProgressEvent[]>(rawJson);
                        if (oldTaskEvents == null)
                        {
                            return;
                        }

                        // Keeps tasks that expire after the prop-server clock and are not
                        // mini-game tasks, and syncs each task's reward seeds before adding it.
                        oldTaskEvents.Where(d => d.taskExpiredTimeStamp > App.database.NowMsInPropSvr)
                            .Where(d => !IsMiniGameTask(d.eventAppName))
                            .ForEach(d =>
                            {
                                SyncTaskRewardSeeds(d.taskRewardSeedIDs);
                                model.Add(d);
                            });
                    }
                    else
                    {
                        var newTaskEvents = JsonSmartParser.Parse<ServerTaskEventData[]>(rawJson);
                        if (newTaskEvents == null)
                        {
                            return;
                        }

                        newTaskEvents.Where(d => d.Task.ExpiredTime > App.database.NowMsInPropSvr)
                            .Where(d => !IsMiniGameTask(d.Task.AppName))
                            .ForEach(d =>
                            {
                                SyncTaskRewardSeeds(d.Task.RewardSeedIds);
                                model.Add(Convert(d));
                            });
                    }

                    // Goes through the queue (isPushNow false), so the entrance update waits
                    // behind any popups already queued.
                    ShowListEntrance(isPushNow: false);
                },
                    ex =>
                    {
                        // Only a 404 failure clears the list and refreshes the entrance. Other
                        // errors leave the model as it was.
                        if ((ex as ResponseValidationFailedException)?.Response.GetStatusCode() == 404)
                        {
                            model.Clear();
                            ShowListEntrance(isPushNow: false);
                        }
                    } );
        }

        private void PushTimeLimitTaskToView(TaskProgressEvent[] events)
        {
            App.viewModelPubsub.Publish(GetTimeLimitModel(events));
        }

        /// <summary>
        /// Builds banner models for tasks that have addition data, are unfinished (taskFinished not
        /// 1), are unexpired against TimeData.CurrentEpochTime and are tagged TimeLimited. A null
        /// input gives an empty array, which ShowListEntrance uses to clear the banners.
        /// </summary>
        private TimeLimitView.Model[] GetTimeLimitModel(TaskProgressEvent[] events)
        {
            if (events == null)
            {
                return new TimeLimitView.Model[0];
            }

            return events.Where(e =>
                {
                    if (e.taskAddition == null)
                    {
                        return false;
                    }

                    if (e.taskFinished == 1)
                    {
                        return false;
                    }

                    if (e.taskExpiredTimeStamp <= TimeData.CurrentEpochTime)
                    {
                        return false;
                    }

                    return e.taskAddition.showTags != null &&
                           e.taskAddition.showTags.Contains(ShowTags.TimeLimited);
                })
                .Select(t =>
                {
                    return new TimeLimitView.Model()
                    {
                        Title = t.taskAddition?.title,
                        DeadlineTimeStamp = t.taskExpiredTimeStamp,
                    };
                })
                .ToArray();
        }

        private void SubscribeServerEvents()
        {
            // Disposing the previous CompositeDisposable ends the old subscriptions, so repeated
            // logins do not handle each event twice.
            _streamDisposable?.Dispose();
            _streamDisposable = new CompositeDisposable();
            ServerEventComm.GetTaskProgressEvents()
                .Subscribe(HandleTaskEvent,
                    err => { DebugWrapper.LogErrorFormat("{0}taskProgressEvent err:{1}", TAG, err.Message); },
                    () =>
                    {
                    })
                .AddTo(_streamDisposable);

            // This stream carries several event kinds, and only ServerTaskEventData items reach
            // HandleTaskEvent.
            ServerEventCommNew.ServerEvents
                .Where(se => se is ServerTaskEventData)
                .Select(se => se as ServerTaskEventData)
                .Subscribe(HandleTaskEvent,
                    err => { DebugWrapper.LogErrorFormat("{0}taskProgressEvent err:{1}", TAG, err.Message); },
                    () =>
                    {
                    })
                .AddTo(_streamDisposable);
        }

        public void HandleTaskEvent(TaskProgressEvent taskProgressEvent)
        {
            // Mini-game tasks only update the pedometer task info. They never enter the model or
            // show a popup.
            if (IsMiniGameTask(taskProgressEvent.eventAppName))
            {
                UpdatePedometerLittleTaskInfo(taskProgressEvent.taskTarget, taskProgressEvent.taskExpiredTimeStamp);
                return;
            }

            SyncTaskRewardSeeds(taskProgressEvent.taskRewardSeedIDs);
            // The popup is built from whatever model.Add returns, not from the raw event.
            var addedTask = model.Add(taskProgressEvent);

            ShowNewTaskProgressEvent(addedTask);
        }

        private void HandleTaskEvent(ServerTaskEventData ted)
        {
            if (IsMiniGameTask(ted.Task.AppName))
            {
                UpdatePedometerLittleTaskInfo(ted.Task.Target, ted.Task.ExpiredTime);
                return;
            }

            SyncTaskRewardSeeds(ted.Task.RewardSeedIds);
            var addedTask = model.Add(Convert(ted));

            ShowNewTaskProgressEvent(addedTask);
        }

        /// <summary>
        /// Maps the new server shape onto TaskProgressEvent so the model and views deal with one
        /// type. A missing Show section gives effect level 0.
        /// </summary>
        private static TaskProgressEvent Convert(ServerTaskEventData ted)
        {
            var result = new TaskProgressEvent()
            {
                taskTarget = ted.Task.Target,
                taskFinished = ted.Task.Finished,
                taskExpiredTimeStamp = ted.Task.ExpiredTime,
                taskRewardSeedIDs = ted.Task.RewardSeedIds,
                eventAppName = ted.Task.AppName,
                taskSubAppNames = ted.Task.SubAppNames,
                taskPropId = ted.Task.PropId,
                taskProgressName = ted.Task.Description,
                taskGames = ted.Task.Games,
                taskServers = ted.Task.Servers,
                taskAddition = new TaskAddition()
                {
                    title = ted.Task.Title,
                    taskEffectLevel = ted.Show?.EffectLevel ?? 0,
                    destinationDescription = ted.Task.DestinationDescription,
                    showTags = ShowTagsToOld(ted.Task.ShowTags)
                }
            };
            // Destinations stay unset when the server sends none. Otherwise each one is copied
            // with its appearance and hyperlink.
            if (ted.Task.Destinations != null)
            {
                result.taskAddition.destinations = new TaskDestination[ted.Task.Destinations.Length];
                for (var i = 0; i < ted.Task.Destinations.Length; i++)
                {
                    result.taskAddition.destinations[i] = new TaskDestination()
                    {
                        appearance = ted.Task.Destinations[i].Appearance,
                        hyperlink = ted.Task.Destinations[i].Hyperlink
                    };
                }
            }

            return result;
        }

        private static ShowTags[] ShowTagsToOld(TaskShowTags[] newShowTags)
        {
            // Any tag other than unknown or TimeLimited maps to unknown. A null tag array gives null.
            if (newShowTags == null)
            {
                return null;
            }

            return newShowTags.Select(nt =>
            {
                switch (nt)
                {
                    case TaskShowTags.unknown:
                        return ShowTags.unknown;
                    case TaskShowTags.TimeLimited:
                        return ShowTags.TimeLimited;
                    default:
                        return ShowTags.unknown;
                }
            }).ToArray();
        }

        public static bool IsMiniGameTask(string appName)
        {
            // A substring match, so any app name containing TaskEventName.MiniGames counts as a
            // mini-game task.
            return appName.Contains(TaskEventName.MiniGames);
        }

        private void SyncTaskRewardSeeds(string[] taskRewardSeedIDs)
        {
            // A null or empty seed list skips the sync. Otherwise the sync is started with
            // ForceRun and not awaited here.
            if (taskRewardSeedIDs.IsNullOrEmpty())
            {
                return;
            }

            App.dataUpdater.MakeSureSeedsSync(taskRewardSeedIDs).ForceRun();
        }

        /// <summary>
        /// Wires each task entry's detail button and destination clicks back to this controller.
        /// </summary>
        private TaskProgressModel GetTaskProgressModel(TaskProgressEvent eventData)
        {
            var result = new TaskProgressModel(eventData)
            {
                showDetailBtnOnClick = ShowDetailPanel,
                onClickTaskDestination = OnClickTaskDestination
            };
            return result;
        }

        private void OnClickTaskDestination(TaskDestination taskDestination)
        {
            // A destination without a hyperlink does nothing when clicked.
            if(taskDestination.hyperlink == null)
                return;
            App.openerHub.OpenAsync(taskDestination.hyperlink);
        }

        private void ShowNewTaskProgressEvent(TaskProgressEvent eventData)
        {
            var model = GetTaskProgressModel(eventData);
            // Before the popup refreshes, the entrance, list window and detail panel are hidden;
            // afterwards the entrance is shown again.
            var viewModel = new TaskProgressEventView.Model()
            {
                taskProgressModel = model,
                onBeforeRefreshView = () =>
                {
                    ShowListEntrance(canShow: false);
                    HideTaskProgressListWindow();
                    HideDetailPanel();
                },
                onAfterRefreshView = () => { ShowListEntrance(); }
            };

            var attachPropId = model.PropID;
            // A default-effect task or a task without a prop ID is queued at once. Other tasks
            // first fetch the prop so the popup can show it, and are still queued without it if
            // the fetch fails.
            if (viewModel.TaskEffectType == TaskEffectType.Default || attachPropId == null)
            {
                msgQueue.SeqPush(viewModel);
                return;
            }

            App.dataUpdater.GetOrSyncProp(attachPropId).Subscribe(p =>
            {
                viewModel.property = p;
                msgQueue.SeqPush(viewModel);
            }, exp => { msgQueue.SeqPush(viewModel); });
        }

        private void ShowListEntrance(bool canShow = true, bool isPushNow = true)
        {
            // The entrance shows only when canShow is true and at least one task exists, so
            // canShow true with zero tasks still hides it.
            var vm = new TaskListEntranceView.Model()
            {
                IsShow = canShow && model.EventCount > 0,
                OnClick = TaskProgressListBtnOnClick
            };
            if (isPushNow)
            {
                App.viewModelPubsub.Publish(vm);
            }
            else
            {
                msgQueue.SeqPush(vm);
            }

            // When canShow is false, passing null clears the time-limited banners. Otherwise the
            // banners come from the sorted task list.
            PushTimeLimitTaskToView(canShow ? model.GetSortedProgressTaskModel().ToArray() : null);
        }

        private void TaskProgressListBtnOnClick()
        {
            GAImportServerEvent.TaskListBtnOnClick();
            // The entrance is hidden while the list window is open, and the window's onClose shows
            // it again.
            ShowListEntrance(canShow: false);
            ShowTaskProgressListWindow();
        }

        private void ShowTaskProgressListWindow()
        {
            App.viewModelPubsub.Publish(new TaskListWindow.Model
            {
                isShow = true,
                taskModels = model.GetSortedProgressTaskModel().Select(x => GetTaskProgressModel(x)).ToList(),
                onClose = () =>
                {
                    GAImportServerEvent.TaskListWindowCloseBtnOnClick();
                    ShowListEntrance();
                    HideTaskProgressListWindow();
                }
            });
        }

        private void HideTaskProgressListWindow()
        {
            App.viewModelPubsub.Publish(new TaskListWindow.Model() {isShow = false});
        }

        private void ShowDetailPanel(string propId, Vector3 pos, Action onNetRequestComplete, Action onClose)
        {
            GAImportServerEvent.ShowTaskDetailPanelOnClick();
            // The prop fetch is given one second. On timeout or error a message box appears, and
            // onNetRequestComplete is still called so the caller can stop waiting.
            App.dataUpdater.GetOrSyncProp(propId).Timeout(TimeSpan.FromSeconds(1)).Subscribe(property =>
            {
                onNetRequestComplete();
                var panelModel = new PropPanel.Model()
                {
                    propEffectMode = PropEffectMode.TaskInfo,
                    prop = property,
                    onShowStateClose = _ => { onClose?.Invoke(); },
                    getCurrentTime = () => App.database.NowMsInPropSvr,
                    position = pos
                };


                // The panel is published only after its seed rewards have been filled in.
                propPanelCtrler.FillSeedReward(panelModel.Prop, () => { App.viewModelPubsub.Publish(panelModel); });
            }, exp =>
            {
                MessageBox.ShowMessage("网络错误，获取任务信息失败，请稍后再试试。");
                onNetRequestComplete();
            });
        }

        private void HideDetailPanel()
        {
            App.viewModelPubsub.Publish(new PropPanel.Model()
            {
                isShow = false,
                propEffectMode = PropEffectMode.TaskInfo
            });
        }

        /// <summary>
        /// Both mini-game paths end here, storing the task target and expiry as a GameType.JIBUQI
        /// task.
        /// </summary>
        public static void UpdatePedometerLittleTaskInfo(int target, long expiredTime)
        {
            App.dataUpdater.UpdatePedometerTaskInfo(new LittleTaskInfo()
            {
                GameType = GameType.JIBUQI,
                LimitedTime = expiredTime,
                TargetCount = target
            });
        }
    }
}
