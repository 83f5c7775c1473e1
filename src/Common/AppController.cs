/*
 * Boots the client once and then keeps session-wide state: the current game sign, the room being
 * entered and whether it is a replay. Awake sets up logging, frame rate, analytics dimensions and
 * notifications, and Start subscribes to scene events before the global scenes load. Every frame
 * Update pumps the main event queue, the task pool and the dispatcher, then raises OnUpdate with
 * the elapsed milliseconds. The room entry methods set the room fields and the sign before asking
 * SceneLoader for the room scene. Launch URLs and clipboard commands become TaskPool entries at
 * startup and again on every resume.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using Common.SpeedMode;
using Core.Activity;
using DG.Tweening;
using GameBase;
using GameBase.EngineImport;
using Components;
using Components.SceneSwitch;
using Components.Tools;
using UniRx;
using UnityEngine.Events;
using UnityEngine;
using Common;
using Components.Notification;
using Nornerio.Bamboo;
using MJSchool;
using UnityEngine.SceneManagement;

namespace Common
{
    /// <summary>
    /// 项目的启动
    /// </summary>
    public class AppController : MonoBehaviour
    {
        /// <summary>
        /// 改文件在Scripts/App的PrefabFolder配置的路径下
        /// </summary>
        const string csControllerPrefabName = "AppController";

        /// <summary>
        /// Zero is written to QualitySettings.vSyncCount, which turns vsync off so that
        /// Application.targetFrameRate governs the frame rate.
        /// </summary>
        private int m_vSyncCount = 0;
        private static string _gs;

        /// <summary>
        /// The project's game sign as a constant, for attributes (FeatureConfig.ProjectGameSign).
        /// </summary>
        public const string k_GameSign = GameSigns.Home;

        /// <summary>
        /// Starts true in Awake and becomes false inside the first signInCompletion; while it is
        /// true, RequestCancelLogin quits the application.
        /// </summary>
        public bool FirstLoginEntrance { get; private set; }

        /// <summary>
        /// Set only by JoinGameServer. RejoinLastServer reuses it, and the cut scene falls back to
        /// it when no server info is passed.
        /// </summary>
        public TGameServerBase JoinServerInfo { get; private set; }

        public static string GameSign
        {
            get => _gs;
            // Before a non-empty sign is replaced, the time spent under it is reported to
            // analytics. The change notice fires even when the new value equals the old one, so
            // callers such as InitGameSign compare the signs first.
            private set
            {
                if (!string.IsNullOrEmpty(_gs))
                {
                    GAImportBase.TimeElapsedInGame(_gs);
                }
                _gs = value;
                GAImportBase.OnGameSignChanged();
            }
        }

        /// <summary>
        /// Worked out again on each read; a null, empty or unrecognised sign gives
        /// GameType.Unknown, and a leading "3D" is stripped before the enum lookup.
        /// </summary>
        public static GameType GameType => GameSigns.Parse(GameSign);

        private static EventQueue m_MainEventQueue;
        /// <summary>
        /// Created lazily by registering a "Main" queue with the dispatcher; if nothing else reads
        /// it first, the first Update creates it.
        /// </summary>
        public static EventQueue MainEventQueue
        {
            get
            {
                if (m_MainEventQueue == null)
                {
                    m_MainEventQueue =
                        EventDispatcher.Instance.RegisterQueue("Main");
                    m_MainEventQueue.Name = "EQ_Main";
                }

                return m_MainEventQueue;
            }
        }

        public RoomType EnterRoomType { get; private set; }

        public bool IsReplay { get; private set; }

        /// <summary>
        /// Zero after JoinGameServer, and also when SetRoomTypeAndField gets no field.
        /// </summary>
        public uint RoomLevel { get; private set; }

        /// <summary>
        /// Keeps its old value when SetRoomTypeAndField receives a field whose multiple is zero or
        /// less.
        /// </summary>
        public ulong RoomMultiple { get; private set; }

        #region 生命周期
        /// <summary>
        /// Configs.readCustomOnlineConfigs runs before Configs.g_IsLogMessage is read.
        /// HandleLaunchParms runs last, so launch tasks are queued after the rest of setup.
        /// </summary>
        private void Awake()
        {
            FirstLoginEntrance = true;
            Configs.readCustomOnlineConfigs();
            // By default TextLog records only warnings, errors and exceptions; debug builds, or
            // g_IsLogMessage, add plain logs and asserts.
            TextLog.g_LogType = TLogType.ltWarning | TLogType.ltError |
                                TLogType.ltException;
            if (Debug.isDebugBuild || Configs.g_IsLogMessage)
            {
                TextLog.g_LogType |= TLogType.ltLog;
                TextLog.g_LogType |= TLogType.ltAssert;
            }

            // Unity's own logger is switched off in every build, whatever TextLog level was chosen
            // above.
            Debug.unityLogger.logEnabled = false;
            if (FeatureConfig.IsMobile)
            {
                SetTargetFrameRate();
            }
            // FPSTester is added only when its static isShow flag is set and the object does not
            // already carry one, so it is never doubled.
            if (FPSTester.isShow && GetComponent<FPSTester>() == null)
            {
                gameObject.AddComponent<FPSTester>();
            }
            DOTween.Init();
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // Removed again in OnApplicationQuit.
            Application.logMessageReceived += Application_logMessageReceived;
            GAImportLogin.SetLoginTypeDimension(GAImportLogin.LoginType.NotLogin);
            GAImportBase.SetGenderDimension(TSex.sxUnknown);
            DeviceInfoReporter.ReportChannel2GA();
            NotificationHelper.Init();

            HandleLaunchParms();
        }

        private void Start()
        {
            // These subscriptions come before LoadGlobals, so any scene event raised while the
            // globals load is already handled.
            SceneLoader.Instance.OnSceneLoad.Subscribe(OnSceneLoad);
            SceneLoader.Instance.OnSceneUnload.Subscribe(OnSceneUnload);
            // 目前还没用场景完成回调通知
            SceneLoader.Instance.OnSceneLoadFinish.Subscribe(OnSceneLoaded);

            SceneLoader.Instance.LoadGlobals();

            // Test globals load only in the editor or when Configs.g_IsLoadTestScene is set.
            if (Application.isEditor || Configs.g_IsLoadTestScene)
            {
                SceneLoader.Instance.LoadGlobalTest();
            }
        }

        #endregion

        #region SettingFromProperty

        private int m_TargetFrameRate = 30;

        /// <summary>
        /// Called from Awake only on mobile; other platforms keep Unity's default frame settings.
        /// </summary>
        private void SetTargetFrameRate()
        {
            Application.targetFrameRate = m_TargetFrameRate;
            QualitySettings.vSyncCount = m_vSyncCount;
        }

        #endregion

        #region 对于Application的更多托管

        #region 场景管理

        /// <summary>
        /// Runs on every scene unload: the scene's popups are released and the game archive is
        /// saved each time.
        /// </summary>
        private void OnSceneUnload(SceneType scene)
        {
            PopupConfig.UnloadScene(scene);

            //游戏退出和退出到大厅时保存存档
            App.gameArchive.saveData();
        }

        /// <summary>
        /// The view model pairs SceneLoader's previous scene name with the incoming scene. Popups
        /// for the new scene are prepared here, before it is shown.
        /// </summary>
        private void OnSceneLoad(SceneType scene)
        {
            App.viewModelPubsub.Publish(new SwitchSceneViewModel(SceneLoader.Instance.LastSceneName, scene));
            // 提前初始化需要显示的PopupMessage
            PopupConfig.LoadScene(scene);
        }

        private void OnSceneLoaded(SceneType scene)
        {
        }

        #endregion

        /// <summary>
        /// Copies Unity log messages into TextLog outside the editor: every type in debug builds,
        /// and only exceptions otherwise.
        /// </summary>
        private void Application_logMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (Application.isEditor)
            {
                return;
            }
            if (Debug.isDebugBuild || type == LogType.Exception)
            {
                try
                {
                    // The flag is 1 shifted by the LogType value, so LogType.Exception (4) becomes
                    // flag value 16. Any failure here is swallowed so that the log callback never
                    // throws.
                    var tlogType = (TLogType)(1 << (int)type);
                    TextLog.writeLine(tlogType, $"{condition}\nStackTrace：\n{stackTrace}\n\n");
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Raised last on quit, after TextLog is closed and the log hook is removed.
        /// </summary>
        public event Action onAppQuit;

        /// <summary>
        /// 程序退出时的代理方法
        /// </summary>
        private void OnApplicationQuit()
        {
            // On quit, analytics game time is recorded first, then the exit time is stored.
            // TextLog is closed before onAppQuit subscribers run, so their log writes come after
            // the close.
            TextLog.writeLine(TLogType.ltLog, "OnDestroy");

            GAImportBase.RecordAllGameTimeInApp();

            // DateTime ticks are 100 ns, so dividing by TicksPerMillisecond (10,000) stores local
            // time in whole milliseconds.
            App.gameArchive.LastExitAppTime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            TextLog.Close();
            Application.logMessageReceived -= Application_logMessageReceived;
            onAppQuit?.Invoke();
        }

        /// <summary>
        /// 基本退出方法，可外部调用
        /// </summary>
        public void genericQuit()
        {
            TextLog.writeLine(TLogType.ltLog, "genericQuit");
            UnityImport.ForceQuit();
        }

        #endregion

    #region temp

        /// <summary>
        /// The cast truncates frame time, so a 0.0167 s frame gives 16 ms. The pumps run in a fixed
        /// order: main queue, task pool, dispatcher, and then OnUpdate listeners.
        /// </summary>
        private void Update()
        {
            long elapsed = (long)(Time.deltaTime * 1000);
            MainEventQueue.Update();
            TaskPool.Instance.Update();
            EventDispatcher.Instance.Update();
            OnUpdate?.Invoke(elapsed);
        }

        public event Action<long> OnUpdate;
    #endregion

        #region 单例

        /// <summary>
        /// When no instance exists, online game infos are initialised and the prefab is loaded
        /// synchronously from Resources, instantiated and kept across scene loads. If the prefab
        /// has no AppController, m_Instance stays null and the next access repeats the load.
        /// </summary>
        public static AppController Instance
        {
            get
            {
                if (!HasInstance)
                {
                    Configs.initOnlineGameInfos();
                    GameObject newObj = Instantiate((GameObject)Resources.Load(csControllerPrefabName),
                    Vector3.zero, Quaternion.identity);
                    DontDestroyOnLoad(newObj);
                    m_Instance = newObj.GetComponent<AppController>();
                }
                return m_Instance;
            }
        }

        private static AppController m_Instance;

        /// <summary>
        /// Uses Unity's overloaded != operator, so a destroyed instance counts as absent.
        /// </summary>
        public static bool HasInstance => m_Instance != null;

        /// <summary>
        /// Coroutine form of Instance: it yields load progress each frame until the request is
        /// done, then does the same setup. It does nothing if an instance already exists.
        /// </summary>
        public static IEnumerator CreateInstanceAsync()
        {
            if (m_Instance == null)
            {
                Configs.initOnlineGameInfos();

                var req = Resources.LoadAsync(csControllerPrefabName);

                while (!req.isDone)
                {
                    yield return req.progress;
                }

                var newObj = (GameObject)Instantiate(req.asset, Vector3.zero, Quaternion.identity);
                DontDestroyOnLoad(newObj);
                m_Instance = newObj.GetComponent<AppController>();
            }
        }

    #endregion

        /// <summary>
        /// The sign is assigned and logged even when it is null or empty, but online game info is
        /// synced only for a non-empty sign.
        /// </summary>
        private static void SetGameSign(string gameSign)
        {
            GameSign = gameSign;
            TextLog.writeLine(TLogType.ltLog, "game sign: " + GameSign);

            if (string.IsNullOrEmpty(gameSign))
            {
                return;
            }

            Configs.syncOnlineGameInfos(GameSign);
        }

        /// <summary>
        /// The room scene is loaded synchronously before the reconnect view starts.
        /// </summary>
        public void ReconnectGameRoom()
        {
            SceneLoader.Instance.Load(SceneType.RoomScene, false);
            ReconnectView.Instance.ReconnectStart(10, 3);
        }

        /// <summary>
        /// The load is requested before the sign changes; the AsyncOperation returned is whatever
        /// SceneLoader returns.
        /// </summary>
        public AsyncOperation LoadServerScene(bool async = false)
        {
            var options = SceneLoader.Instance.Load(SceneType.Home, async);

            // 游戏内重返大厅，必须强制设置项目游戏标识为大厅的游戏标识，防止服务器场返回首场重连
            if (FeatureConfig.IsProjectIntegrated)
            {
                SetGameSign(GameSigns.Home);
            }

            return options;
        }

        /// <summary>
        /// The setter runs only on a real change, so the analytics time report and the change
        /// notice are not raised for the same sign.
        /// </summary>
        public void InitGameSign()
        {
            var projectGameSign = FeatureConfig.ProjectGameSign;
            if (GameSign != projectGameSign)
            {
                SetGameSign(projectGameSign);
            }
        }

        public void EntranceSceneAwake()
        {
            CutScene.Hide();
            InitGameSign();
        }

        /// <summary>
        /// joinedServer must not be null, because its m_Multiple and deepCopy are read. The
        /// previous room controller is destroyed first, and all room fields and the sign are set
        /// before the room scene load, which comes last.
        /// </summary>
        public void JoinGameServer(string gameSign, TGameServerBase joinedServer, RoomType roomType, bool isReplay = false)
        {
            TextLog.writeLine(TLogType.ltLog, "JoinGameServer->" + gameSign + "," + roomType);

            // JoinGame时先销毁一次Room，防止回放时录像文件数据在登陆房间返回后直接进入回放
            App.controllerHub.DestroySceneController(SceneType.RoomScene);

            // The archive entry is keyed by the login user name and the incoming sign.
            PlayerArchiveHelper.instance().EnterGame(getUserLoginInfo().userName, gameSign);
            EnterRoomType = roomType;
            IsReplay = isReplay;

            // 传入场把场次设为0
            RoomLevel = 0;
            RoomMultiple = joinedServer.m_Multiple;
            SetGameSign(gameSign);
            JoinServerInfo = joinedServer.deepCopy();
            SceneLoader.Instance.Load(SceneType.RoomScene, true);
        }

        /// <summary>
        /// Rejoins with the sign, server and room type stored by the last JoinGameServer, and with
        /// the replay flag back at its default of false. JoinServerInfo must already be set.
        /// </summary>
        public void RejoinLastServer()
        {
            GAImportRoom.RechargeGuideRejoinGame();
            JoinGameServer(GameSign, JoinServerInfo, EnterRoomType);
        }

        /// <summary>
        /// The sign and school data change only inside the cut scene's shown callback. The title
        /// shows devil or normal mode, and the integer value of the mode is passed as the bet.
        /// </summary>
        public void GoToMJSchool(MJSchool.GameType gameType, Mode mode)
        {
            ShowCutScene(() =>
            {
                SetGameSign(GameSigns.MJSchool);
                MJSchoolData.GameType = gameType;
                MJSchoolData.GameMode = mode;
                SceneLoader.Instance.Load(SceneType.MJSchoolScene, false);
            }, RoomType.MJSCHOOL, $"{(mode == Mode.Devil ? "魔鬼模式" : "普通模式")}\n<size=20>长沙麻将</size>", "麻神学院", (int)mode);
        }

        /// <summary>
        /// For example, a field with level 3 and multiple 0 sets RoomLevel to 3 and leaves
        /// RoomMultiple unchanged. The cut scene gets no server info, so it uses JoinServerInfo.
        /// </summary>
        public void SetRoomTypeAndField(RoomType roomType, SpeedModeFieldInfo field, bool showCutScene)
        {
            EnterRoomType = roomType;
            RoomLevel = field == null ? 0 : field.level;
            if (field != null && field.multiple > 0)
                RoomMultiple = field.multiple;

            if (showCutScene)
            {
                ShowCutScene(null, roomType, null, field);
            }
        }

        /// <summary>
        /// serverInfo falls back to JoinServerInfo, so one of them must be non-null. A speed-mode
        /// room with a field shows the field's name and multiple instead of the server's. The bet
        /// is the multiple cast to int.
        /// </summary>
        private void ShowCutScene(Action onShown, RoomType roomType, TGameServerBase serverInfo, SpeedModeFieldInfo fieldInfo)
        {
            var cutScene = CutScene.Show(onShown);
            serverInfo = serverInfo ?? JoinServerInfo;
            string roomName = serverInfo.m_ServerName;
            string roomTag = serverInfo.m_Multiple.ToString();
            int bet = (int)serverInfo.m_Multiple;
            // 极速场赛场显示特殊处理
            if (roomType == RoomType.SPEED_MODE && fieldInfo != null)
            {
                roomName = fieldInfo.DisplayName;
                roomTag = fieldInfo.multiple.ToString();
                bet = (int)fieldInfo.multiple;
            }
            cutScene.SetEnterRoom(roomType, roomName, roomTag, bet);
        }

        private void ShowCutScene(Action onShown, RoomType roomType, string roomName, string roomTag, int bet)
        {
            var cutScene = CutScene.Show(onShown);
            cutScene.SetEnterRoom(roomType, roomName, roomTag, bet);
        }

        /// <summary>
        /// 登陆成功后
        /// </summary>
        [Obsolete("已废弃，使用 Database.LoginUserChanged 订阅用户变化", false)]
        public event Action<bool, bool> onLoginEntrance;

        /// <summary>
        /// 设置登陆成功后的通知（检查登陆账号是否发生改变，并重载多账户数据）
        /// </summary>
        /// <param name="user"></param>
        /// <param name="isUserChanged"></param>
        public async Task SyncDataAfterLogin(string user, bool isUserChanged)
        {
            // Two waiting messages show in turn while the database syncs and signInCompletion
            // runs, and finally clears them on either outcome. Exceptions thrown by login
            // subscribers also land in the catch. There the user gets a prompt whose confirm
            // starts the whole sync again with the same arguments, and the error goes to TextLog
            // and UniReport.
            try
            {
                Waiting.CreateInstance("正在同步数据……");

                await App.dataUpdater.SyncUserDatabase(true);

                Waiting.CreateInstance("正在呈现界面，请稍等……");
                signInCompletion(isUserChanged);
            }
            catch (Exception ex)
            {
                ConfirmationBox.ShowMessage("抱歉，数据异常，请重新登录！",
                    (retry, a) => { if (retry) { a = SyncDataAfterLogin(user, isUserChanged); } }, ConfirmationBoxButtons.Yes);
                var err = $"登录成功，但后续处理流程发生异常！User:{user}, Exception：{ex}";
                TextLog.writeLine(TLogType.ltException, err);

                App.uniReport.Log(err, Nornerio.Bamboo.UniReport.Severity.Error);
            }
            finally
            {
                Waiting.ClearInstance();
            }
        }

        public void signInCompletion(bool isChangeUser)
        {
            var loginInfo = App.database.LoginUser;
            // Captured before the flag is cleared, so subscribers learn whether this was the first
            // login entrance since launch.
            bool prevFE = FirstLoginEntrance;
            // 升级后第一次登入
            if (FirstLoginEntrance)
            {
                FirstLoginEntrance = false;
                try
                {
                    DeviceInfoReporter.ReportMEID(loginInfo.userName);
                }
                catch (Exception e)
                {
                    DebugWrapper.LogErrorFormat(nameof(DeviceInfoReporter.ReportMEID) + " Error:{0}", e.Message);
                }

                try
                {
                    // First throws when no CloudWatch reporter is registered; the catch logs it,
                    // and the MEID report above is not affected.
                    var reporter =
                        App.uniReport.GetReporters().First(r => r is Components.UniReport.Reporter.ReporterCloudWatch) as
                            Components.UniReport.Reporter.ReporterCloudWatch;
                    DeviceInfoReporter.ReportDeviceInfo(loginInfo.userName,
                         str =>
                        {
                            reporter.Log("ClientDeviceInfo", "DeviceInfo", str);
                        });
                }
                catch (Exception e)
                {
                    DebugWrapper.LogErrorFormat(nameof(DeviceInfoReporter.ReportDeviceInfo) + " Error:{0}", e.Message);
                }
            }
            // Every subscriber runs even if an earlier one throws. The failures are joined into
            // one exception after the loop, and in that case LoginSuccessTopic is not published.
            if (onLoginEntrance != null)
            {
                var errors = new System.Collections.Generic.List<Exception>();

                foreach (Action<bool, bool> m in onLoginEntrance.GetInvocationList())
                {
                    try
                    {
                        m(isChangeUser, prevFE);
                    }
                    catch (Exception e)
                    {
                        errors.Add(e);
                    }
                }

                if (errors.Count > 0)
                {
                    string msg = errors
                        .Select(
                            e =>
                            {
                                var target = e.TargetSite;
                                // Each line reads like "NullReferenceException in
                                // Some.Type.Method: message"; the type and method parts are empty
                                // when TargetSite is null.
                                return e.GetType().Name + " in " + target?.ReflectedType?.FullName + "." + target?.Name + ": " + e.Message;
                            })
                        .Format("\n");
                    throw new Exception("Invoke onLoginEntrance event error!\n" + msg);
                }
            }

            App.Topics.Publish(new LoginSuccessTopic());
        }

        /// <summary>
        /// 活动交互中，回到房间
        /// </summary>
        public void LoadRoomSceneFromBalance()
        {
            // The room scene loads only once the cut scene has been shown.
            CutScene.Show(() =>
            {
                SceneLoader.Instance.Load(SceneType.RoomScene, false);
            });
        }

        public TLoginInfo getUserLoginInfo()
        {
            return App.database.LoginUser;
        }

        /// <summary>
        /// 取消登陆
        /// </summary>
        public void RequestCancelLogin()
        {
            TextLog.writeLine(TLogType.ltLog, "RequestCancelLogin");
            // Cancelling quits only before the first sign-in completes; after that it just logs.
            if (FirstLoginEntrance)
                genericQuit();
        }

        public void ExitHallToHome()
        {
            // Clears the replay flag, then loads Home synchronously through LoadServerScene.
            IsReplay = false;
            LoadServerScene();
        }

        /// <summary>
        /// 用于测试标识设置
        /// </summary>
        /// <param name="gameSign">游戏标识</param>
        public static void SetGameSignForTest(string gameSign)
        {
            // Skips SetGameSign, so there is no log line and no online info sync, though the
            // property setter's analytics calls still run.
            GameSign = gameSign;
        }

        // 监听应用程序前后台切换
        public Action<bool> onResume;

        /// <summary>
        /// Launch parameters are checked again only on resume (pause false). onResume gets true on
        /// resume and false on pause.
        /// </summary>
        void OnApplicationPause(bool pause)
        {
            if (!pause)
            {
                HandleLaunchParms();
            }
            if (onResume != null)
                onResume(!pause);
        }

        /// <summary>
        /// The last handled URL and clipboard text, kept so the same value is not queued again on
        /// later resumes.
        /// </summary>
        private string launch_url;
        private string clipboard;

        /// <summary>
        /// 检查url scheme 和 clipboard中的任务
        /// </summary>
        void HandleLaunchParms()
        {
            string url = SystemAPI.getLaunchUrl();
            Uri uri = null;

            if (!url.Equals(launch_url) && !string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                launch_url = url;
                if (uri.Scheme.Equals("hjdpokergames", StringComparison.OrdinalIgnoreCase))
                {
                    var task_type = uri.Host;
                    var segs = uri.Segments;
                    var param1 = getValidSegment(segs, 1, segs.Length);
                    var param2 = getValidSegment(segs, 2, segs.Length);
                    var query = uri.Query;
                    if (query.Length > 0)
                    {
                        // Drops the leading '?' that Uri.Query includes.
                        query = query.Substring(1);
                    }
                    TaskPool.Instance.Add(task_type, param1, param2, query);
                }
            }

            string clip = SystemAPI.getClipBoard();

            // Only text starting with the prefix is handled, and the clipboard is then emptied so
            // the command cannot run twice.
            if (!clip.Equals(clipboard) && !string.IsNullOrEmpty(clip))
            {
                clipboard = clip;
                // 通用命令口令格式为 #NORNERIO#[A.B.C]#[Message]
                if (clipboard.StartsWith("#NORNERIO#", StringComparison.CurrentCultureIgnoreCase))
                {
                    SystemAPI.setClipBoard(string.Empty);
                    // "#NORNERIO#A.B.C#Msg" gives parts ["A.B.C", "Msg"]. Empty pieces are dropped, so
                    // "#NORNERIO##Msg" makes "Msg" the task config.
                    var parts = clipboard.Substring("#NORNERIO#".Length).Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length > 0)
                    {
                        // "A.B.C" gives task type A, param1 B and param2 C; missing pieces are
                        // null and the message defaults to empty. A task already in the pool with
                        // the same type and params is not added again.
                        var task_config = parts[0].Split('.');
                        string task_type = task_config.Length > 0 ? task_config[0] : null;
                        string param1 = task_config.Length > 1 ? task_config[1] : null;
                        string param2 = task_config.Length > 2 ? task_config[2] : null;
                        if (task_type != null && !TaskPool.Instance.Contains(task_type, param1, param2))
                        {
                            TaskPool.Instance.Add(task_type, param1, param2, parts.Length > 1 ? parts[1] : string.Empty);
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Returns the segment at index without its last character (the trailing '/'), except the
        /// final segment, which is returned whole; an index past the end gives an empty string.
        /// </summary>
        string getValidSegment(string[] raw, int index, int totalLength)
        {
            if (index > totalLength - 1)
            {
                return string.Empty;
            }
            if (index == totalLength - 1)
            {
                return raw[index];
            }
            return raw[index].Remove(raw[index].Length - 1);
        }
    }
}
