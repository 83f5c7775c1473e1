/*
 * Boots the step-counter mini-game scene. Awake hides the cut scene, creates an EventHub over
 * App.viewModelPubsub, records the current scene as the step-counter game, shows a waiting
 * indicator and publishes StartLocalGameTopic. Start resolves the task info, either from
 * App.database.PedometerTaskInfo or by querying the server and retrying, and passes it to
 * StartGame, which builds a PedometerGame wired to this view's callbacks. Game over, the close
 * button, the unsupported-device dialog and the task-failure dialog all leave through CloseGame,
 * which publishes EndLocalGameTopic before loading Home. OnDestroy clears the stored task info and
 * disposes the game and the hub.
 */
using System;
using System.Linq;
using Cheers;
using Common.Cam;
using Common.HomeScene;
using Components;
using Components.DataCenter;
using Components.EventHubSystem;
using Components.GlobalScene;
using Components.Parsers.Json;
using Components.Pedometer;
using Components.Prop;
using Components.Prop.Comm;
using Components.ServerEvent;
using GameBase.Http;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Prop.Data;
using Nornerio.Bamboo.Prop.Data.Stored;
using Nornerio.Bamboo.ServerEvent;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using ViewComponents.Async;

namespace DefaultNamespace
{
    public class PedometerAppInitView : MonoBehaviour, IEventListenerInScene
    {
        /// <summary>
        /// Seconds OnGameOver waits after the result before leaving the scene.
        /// </summary>
        [SerializeField] private float delayQuitTime;
        private PedometerGame _pedometer;
        private EventHub _eventHub;
        /// <summary>
        /// Retry limit for the task query. _pullTime is incremented before it is compared, so with
        /// no task arriving the query runs 11 times (counts 1 to 11) and the failure dialog appears
        /// on the 11th.
        /// </summary>
        private const int MaxInfoPullTime = 10;
        /// <summary>
        /// Count of UpdateInfoAndStartGame calls; reset to 0 in Start.
        /// </summary>
        private int _pullTime;

        void Awake()
        {
            Common.CutScene.Hide();
            _eventHub = new EventHub(App.viewModelPubsub);
            _eventHub.RegisterUnitySceneEvent();
            App.dataUpdater.UpdateNowSceneData(new UserScene()
            {
                SceneType = SceneType.JiBuQi,
                GameType = Common.GameType.JIBUQI
            });
            Waiting.CreateInstance("正在获取任务信息");
            ForbidGameJump();
        }

        void Start()
        {
            _pullTime = 0;
            UpdateInfoAndStartGame(); 
        }

        /// <summary>
        /// Uses the cached task info when present; otherwise queries the user's tasks, passes
        /// unexpired mini-game tasks to TaskListCtrler.UpdatePedometerLittleTaskInfo, then re-reads
        /// the cache. If the response is empty, is not an array, is an empty array or parses to
        /// null, nothing further happens: no retry and no dialog.
        /// </summary>
        private void UpdateInfoAndStartGame()
        {
            _pullTime++;
            var info = App.database.PedometerTaskInfo;
            if (info != null)
            {
                StartGame(info);
                return;
            }

            ServerEventComm.QueryTask(App.database.LoginUser.userName).Subscribe(async jsonStr =>
            {
                if (!string.IsNullOrEmpty(jsonStr))
                {
                    var jsonData = LitJson.JsonMapper.ToObject(jsonStr);
                    if (jsonData.IsArray && jsonData.Count > 0)
                    {
                        // Two response shapes are handled: entries without an "event/type" key are
                        // parsed as TaskProgressEvent, the rest as ServerTaskEventData.
                        if (!jsonData[0].ContainsKey("event/type"))
                        {
                            var models = JsonSmartParser.Parse<TaskProgressEvent[]>(jsonData);
                            foreach (var taskProgressEvent in models)
                            {
                                // Expiry is compared against NowMsInPropSvr, not the local clock.
                                if (taskProgressEvent.taskExpiredTimeStamp > App.database.NowMsInPropSvr
                                    && TaskListCtrler.IsMiniGameTask(taskProgressEvent.eventAppName))
                                {
                                    TaskListCtrler.UpdatePedometerLittleTaskInfo(
                                        taskProgressEvent.taskAddition.steps,
                                        taskProgressEvent.taskExpiredTimeStamp);
                                    // In this shape only the first matching task is applied.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            var models = JsonSmartParser.Parse<ServerTaskEventData[]>(jsonData);
                            if (models == null)
                            {
                                return;
                            }

                            // In this shape every matching entry is passed on, in array order.
                            models.Where(d => d.Task.ExpiredTime > App.database.NowMsInPropSvr)
                                .Where(d => TaskListCtrler.IsMiniGameTask(d.Task.AppName))
                                .ForEach(d =>
                                {
                                    TaskListCtrler.UpdatePedometerLittleTaskInfo(d.Task.Target,
                                        d.Task.ExpiredTime);
                                });
                        }

                        // Checked again after applying the server tasks; still null means this
                        // round produced no usable task.
                        info = App.database.PedometerTaskInfo;
                        if (info != null)
                        {
                            StartGame(info);
                        }
                        else
                        {
                            if (_pullTime > MaxInfoPullTime)
                            {
                                Waiting.ClearInstance();
                                var msg = "任务未正确获取";
                                ConfirmationBox.ShowMessage(msg,
                                    new UnityAction<bool, object>((arg0, o) =>
                                    {
                                        UploadGameScore(999999);
                                        CloseGame();
                                    }), ConfirmationBoxButtons.Yes, null,
                                    ButtonLayoutType.OKButtonOnRight);
                            }
                            else
                            {
                                // Waits 2 seconds, then calls this method again, which increments
                                // _pullTime and checks the cache before querying.
                                await new WaitForSeconds(2);
                                UpdateInfoAndStartGame();
                            }
                        }
                    }
                }
            });
        }

        private void StartGame(LittleTaskInfo info)
        {
            Waiting.ClearInstance();
            GAImportPedometer.StartGameBtn();
            // Remaining time is measured against local DateTime.Now, whereas the expiry filter
            // above uses the server clock.
            var timeLeftMs =
                info.LimitedTime - EpochTime.ToEpochTime(DateTime.Now);
            _pedometer = new PedometerGame(new PedometerGameConfig()
            {
                TargetStepCount = info.TargetCount,
                ValidTimeCountMs = (int) timeLeftMs,
                CloseGameCallback = OnClickCloseBtn,
                GameOverCallback = OnGameOver,
                IsAuthorized = (au) =>
                {
                    // A denied authorization only shows a notice; unlike the unsupported case, the
                    // game stays open.
                    if (!au)
                    {
                        ConfirmationBox.ShowMessage("请允许系统运动模块授权, 以便进行步数记录.",
                            null, ConfirmationBoxButtons.Yes, null,
                            ButtonLayoutType.OKButtonOnRight);
                    }
                },
                IsSupportedCallback = (sup) =>
                {
                    if (!sup)
                    {
                        ConfirmationBox.ShowMessage("当前系统不支持步数统计, 无法进行此任务",
                            (arg0, o) => { CloseGame(); }, ConfirmationBoxButtons.Yes, null,
                            ButtonLayoutType.OKButtonOnRight);
                    }
                }
            }, _eventHub);
        }

        private void AllowGameJump()
        {
            App.Topics.Publish(new EndLocalGameTopic());
        }

        private void ForbidGameJump()
        {
            App.Topics.Publish(new StartLocalGameTopic());
        }

        /// <summary>
        /// A score is uploaded only on a win, using the step count at that moment; win or lose, the
        /// scene closes after delayQuitTime seconds.
        /// </summary>
        private async void OnGameOver(bool win)
        {
            if (win)
            {
                UploadGameScore(_pedometer.GetNowStepCount());
            }

            await new WaitForSeconds(delayQuitTime);
            CloseGame();
        }

        /// <summary>
        /// Publishes EndLocalGameTopic, balancing the StartLocalGameTopic from Awake, before
        /// returning to Home.
        /// </summary>
        private void CloseGame()
        {
            AllowGameJump();
            SceneLoader.Instance.Load(SceneType.Home, false);
        }

        private void OnClickCloseBtn()
        {
            GAImportPedometer.CloseGameBtn();
            CloseGame();
        }

        /// <summary>
        /// Returns the stored highest JiBuQi record for the current user, or a new record with only
        /// gameType set when none is stored.
        /// </summary>
        private GameStoredItem GetHighestScore()
        {
            var max = App.database.GetHighestGameScore(App.database.CurrentUsername,
                ServerGameType.JiBuQi);
            if (max == null)
            {
                max = new GameStoredItem() {gameType = ServerGameType.JiBuQi};
            }

            return max;
        }

        /// <summary>
        /// Writes the given score over the highest-score record, whether existing or new, and sends
        /// it through PropComm.UpdateGameScore.
        /// </summary>
        private void UploadGameScore(int score)
        {
            var max = GetHighestScore();
            max.score = score;
            PropComm.UpdateGameScore(App.database.CurrentUsername, max).ForceRun();
        }

        /// <summary>
        /// Clearing PedometerTaskInfo makes the next visit query the server again. _pedometer is
        /// null if StartGame never ran.
        /// </summary>
        private void OnDestroy()
        {
            App.dataUpdater.UpdatePedometerTaskInfo(null);
            _pedometer?.Dispose();
            _eventHub.Dispose();
        }

        /// <summary>
        /// Does nothing; this view uses the EventHub it creates in Awake.
        /// </summary>
        public void RegisterEventHub(IEventHubForScene hub)
        {
        }

        [ClickMe]
        private void TestGetHighestScore()
        {
            GetHighestScore();
        }

        private string TAG = "Pedometer";
    }
}
