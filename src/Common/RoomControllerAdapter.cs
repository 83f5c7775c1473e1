/*
 * Runs one game-server session behind the room scene. In live play it opens a hall connection,
 * signs in and asks to queue. When a room is joined it hands the hall's network client and
 * dispatcher to a new room comm and room controller. In replay it drives a stored record through a
 * record hall comm instead. Two event queues link the parts: qCtrlerToComm carries requests to the
 * room comm, and qCommToCtrler carries comm events and model messages to the room controller, the
 * sub model controllers and this adapter. WorkLoop, hooked to the app update, pumps the comms and
 * both queues each tick.
 */
using Components;
using static Components.App;
using Components.Card;
using Components.Cinematics;
using static Components.ConfirmationBox;
using Components.GameRecord;
using Components.GamePropsStore.Scripts.View;
using Components.GlobalScene;
using Components.Queue;
using Components.Sound;
using GameBase;
using GameBase.Http;
using Nornerio.Bamboo;
using PHZ;
using System;
using System.Collections;
using System.Collections.Generic;
using SITUAN.Comm.Msg;
using SITUAN.Comm.Def;
using SITUAN.Comm.Helper;
using SITUAN.Comm.Model;
using SITUAN.Comm.Resp;
using UnityEngine;
using UniRx;
using Common.GameModel;
using Common.GameModel.Flag;
using Components.Room.Model;
using Home2;
using Components.Cute;
using Nornerio.Bamboo.Prop.Data;
using Components.Avatar;
using DataCenter = Components.DataCenter;

namespace Common
{
    /// <summary>
    /// The new() constraints are needed because the adapter builds its own room data, room comm and
    /// room controller.
    /// </summary>
    public class RoomControllerAdapter<RoomController, RoomComm, RoomData> : QueuedModelingViewController
        where RoomController : RoomControllerBase, new()
        where RoomComm : RoomCommBase, new()
        where RoomData : RoomCommDataBase, new()
    {
        /// <summary>
        /// Set by Init and cleared by Dispose. It gates the room comm update in WorkLoop and the
        /// automatic queue request.
        /// </summary>
        bool isSceneAlive = false;
        /// <summary>
        /// Lets Dispose run its teardown only once.
        /// </summary>
        bool _isDisposing = false;
        CustomHallComm hallComm;
        /// <summary>
        /// Set when the hall login completes. Together with isSceneAlive it decides when the first
        /// queue request may go out.
        /// </summary>
        bool isServerLogined = false;
        GameRecordHallComm recordHallComm;
        GameRecorder gameRecorder;
        /// <summary>
        /// True while a recharge confirmation is open, so a second guide message does not open
        /// another one. It is cleared by the No answer, by cbq and by CloseRechargeGuide.
        /// </summary>
        bool existRechargeGuide = false;

        EventQueue qCtrlerToComm;
        EventQueue qCommToCtrler;

        RoomData roomData = new RoomData();
        RoomComm roomComm;
        RoomController roomController;

        List<GameModelControllerBase> subCtrlers;

        string GameSign { get { return AppController.GameSign; } }
        RoomType EnterRoomType { get { return AppController.Instance.EnterRoomType; } }
        TGameServerBase BetInfo { get { return AppController.Instance.JoinServerInfo; } }

        /// <summary>
        /// Stored by didReceiveJumpServerRequest. It runs at once or after the room logout comes
        /// back with ExitHallAction.ToRoom.
        /// </summary>
        Action m_jumpServerAction;
        GlobalSceneController globalScene => App.controllerHub.GetSceneController(SceneType.GlobalDefault) as GlobalSceneController;


        public RoomControllerAdapter(
            Nornerio.Bamboo.PubSub.PubSub pubSub,
            List<GameModelControllerBase> subModelCtrlers
            ) : base(pubSub)
        {
            // WorkLoop is hooked before connecting, so the hall comm is pumped from the first
            // tick.
            AppController.Instance.OnUpdate += WorkLoop;
            qCommToCtrler = new EventQueue();
            qCtrlerToComm = new EventQueue();
            subCtrlers = new List<GameModelControllerBase>();

            // In replay the passed sub model controllers are not added, so no sub controller
            // receives messages.
            if (AppController.Instance.IsReplay)
            {
                LoadRecordRoom();
            }
            else
            {
                // Controllers are added before ConnectToServer, because ConnectToServer registers
                // their message types on the new hall comm.
                AddModelControllers(subModelCtrlers);
                ConnectToServer();
            }
            App.Topics.Publish(new EnterGameServerTopic());
        }

        public void AddModelControllers(IEnumerable<GameModelControllerBase> modelControllers)
        {
            // Controllers are wired and registered on qCommToCtrler before they join the list.
            // Their comm message types are registered only when a comm is created afterwards.
            InitModelCtrlers(modelControllers);
            subCtrlers.AddRange(modelControllers);
        }

        #region QueuedModelingViewController

        public override void Init()
        {
            // The flag is set before InitView, whose queue request checks it.
            isSceneAlive = true;
            InitView();
            UpdateSceneData();
        }

        public override void Dispose()
        {
            if (_isDisposing)
            {
                return;
            }
            _isDisposing = true;

            base.Dispose();
            isSceneAlive = false;
            AppController.Instance.OnUpdate -= WorkLoop;
            CloseComm();

            // Comms close before the sub controllers are disposed, so no further comm traffic
            // reaches them.
            subCtrlers.ForEach(c => c.Dispose());
            // The exit topic carries whether a reconnect is in progress.
            App.Topics.Publish(new ExitGameServerTopic(ReconnectView.IsReconnecting));
        }
        #endregion

        void UpdateSceneData()
        {
            App.dataUpdater.UpdateNowSceneData(new DataCenter.UserScene
            {
                SceneType = SceneType.RoomScene,
                GameType = GameSigns.Parse(GameSign),
                ServerGameName = BetInfo.m_ServerName
            });
        }

        #region Record
        /// <summary>
        /// No server signs in during replay, so the hall login and room join callbacks are called
        /// directly, one after the other, with the record's data. A missing player or record sends
        /// the user home instead.
        /// </summary>
        void LoadRecordRoom()
        {
            if (GameRecordPlayer.Instance == null || GameRecordPlayer.Instance.Record == null)
            {
                DebugWrapper.LogErrorFormat("invalid record , back to login page..");
                LoadHomeScene();
                return;
            }

            recordHallComm = new GameRecordHallComm(AppController.Instance.JoinServerInfo, GameRecordPlayer.Instance.Record);
            GameRecordPlayer.Instance.SetDispatcher(recordHallComm.dispatcher);
            GameRecordPlayer.Instance.Play();
            OnHallLogined();

            OnJoinedRoom(recordHallComm.refDataBase.m_JoinedRoom);
        }

        #endregion

        #region Common

        void ConnectToServer()
        {
            // Connect
            hallComm = new CustomHallComm();
            hallComm.CommunicationEncoding = SysImport.getGameServerEncoding(GameSign);
            hallComm.initComm();
            // Registration goes through RegisterMsgAfterInitComm, so it must follow initComm.
            RegisterModelCtrlersToComm(MakeRegister(hallComm));

            hallComm.initCustomInfosWithEntranceDataBase(AppController.Instance.getUserLoginInfo(), AppController.Instance.JoinServerInfo);
            // The listener is set before signIn so every hall callback is in place when traffic
            // starts.
            hallComm.setDelegateBase(new HallMsgListener
            {
                OnError = OnHallError,
                OnExitHall = OnHallExited,
                OnGuideMsg = OnGuideMsg,
                OnHeartBeat = OnHeartBeatTimeout,
                OnInitCompletion = OnHallLogined,
                OnJoinedRoom = OnJoinedRoom,
                OnChatInfo = (TChatInfo msg) => this.PushToView(msg),
                OnQueueInfo = OnQueueInfo
            });

            hallComm.signIn();
        }

        void OnHallLogined()
        {
            isServerLogined = true;

            // Replay reads the record's hall data and live play reads the hall comm's.
            HallCommDataBase cur = AppController.Instance.IsReplay ? recordHallComm.refDataBase : hallComm.refDataBase;
            GAImportBase.SignIn(cur.curServer.safeId);

            // The last server is remembered only for normal rooms with a known player name.
            if (EnterRoomType == RoomType.NORMAL && !string.IsNullOrEmpty(cur.getSelfName()))
            {
                PlayerArchiveMgr.instance().SetLastLogonServer(cur.getSelfName(), AppController.GameSign, cur.curServer.m_ServerName);
            }

            // Runs after isServerLogined is set, so this is the call that passes the gate if Init
            // already ran.
            ReqAddToRoomIfCan();

            this.PushToView(new RoomInfoViewModel(cur.curServer.m_ServerName, cur.curServer.m_Multiple.ToString()));

            NotifyEnterHallModel(cur.curServer);

            if (ReconnectView.IsReconnecting)
                ReconnectView.Instance.ReconnectSuccess();

            if (!AppController.Instance.IsReplay)
            {
                if (EnterRoomType == RoomType.NORMAL)
                {
                    // Only live normal rooms are recorded. AutoSave is off, so games are written
                    // only by SaveGameRecord at balance or at a game with no winner.
                    gameRecorder = GameRecorder.Create(cur.getSelfName(), AppController.GameSign, EnterRoomType, cur.curServer.m_ServerName, cur.curServer.m_Multiple, hallComm.dispatcher);
                    gameRecorder.AutoSave = false;
                    gameRecorder.Start();
                }
            }
        }

        /// <summary>
        /// Leaving the queue in the hall shows the start button after tDelayShowStartButton. The
        /// delay is read before the cancel flag is reset: 2.5 s normally, 0 s right after the user
        /// cancelled.
        /// </summary>
        void OnQueueInfo(TQueueInfo info)
        {
            RefreshQueueView(info.selfIsQueue);
            if (info.selfIsQueue)
            {
                RefreshStartView(false);
            }
            else
            {
                if (hallComm != null)
                {
                    RefreshStartView(true, false, tDelayShowStartButton);
                }
            }
            IsUserWaitingForCancelQueue = false;
            // Queue state is also forwarded through qCommToCtrler to whatever is registered there.
            PushToCtrler(new TUpdateSelfQueueMsg()
            {
                IsQueue = info.selfIsQueue,
                RoomLevel = info.roomLevel
            });
        }

        /// <summary>
        /// While reconnecting, the error fails the reconnect. A reconnectable error starts one. Any
        /// other error shows a box that leads home.
        /// </summary>
        void OnHallError(string err, bool canReconnect)
        {
            if (ReconnectView.IsReconnecting)
            {
                ReconnectView.Instance.ReconnectFail();
            }
            else if (canReconnect)
            {
                ReconnectServer();
            }
            else
            {
                ConfirmationBox.ShowMessage(err, (bool yes, object obj) =>
                {
                    LoadHomeScene();
                }, ConfirmationBoxButtons.Yes);
            }
        }

        void OnGuideMsg(TGuideMessage msg)
        {

            // Only recharge guides are handled. The queue sprite is cleared, and nothing is shown
            // while a hyperlink jump is still to do.
            if (msg.type == TGuideMessageType.gmRechargeGuide)
            {
                RefreshQueueView(false);
                if (App.GameHyperlinkOpener.CurrentJumpGameEvent?.Status == DoStatus.Todo)
                {
                    return;
                }
                if (!existRechargeGuide)
                {
                    existRechargeGuide = true;

                    // Yes opens the WuXing store with cbq as its callback. No ends the guide and
                    // goes home.
                    ConfirmationBox.ShowMessage(msg.message + "\n<color=#FFF45C><size=42>您的当前悟性为" + App.database.UserInfo.wuxing + "</size></color>",(bool yes, object obj) =>
                    {
                        if (yes)
                        {
                            GAImportRoom.RechargeGuideOpenStore();
                            globalScene.PropStoreCtrler.Show(PropertyRewardType.WuXing, null, cbq).ForceRun();
                        }
                        else
                        {
                            GAImportRoom.RechargeGuideFinish("confirm_box");
                            existRechargeGuide = false;
                            LoadHomeScene();
                        }
                    }, ConfirmationBoxButtons.YesNo, "充值", "离开");

                    // While the guide is open, the start button runs cbq and closes the store
                    // instead of queuing.
                    PushToView(new StartModel(true, () => {
                        cbq();
                        globalScene.PropStoreCtrler.Close();
                    }));
                }
            }
        }

        bool ExistRechargeGuide() {
            // A guide message still waiting in qCommToCtrler also counts, so a guide not yet
            // handled still blocks a plain return.
            return existRechargeGuide || qCommToCtrler.ContainsCmd(typeof(TGuideMessage).ToString());
        }

        void CloseRechargeGuide() {
            existRechargeGuide = false;
            globalScene.PropStoreCtrler.Close();
        }

        /// <summary>
        /// Only the player's own exit acts. The recorder is disposed before the comm closes, and
        /// then the home scene loads.
        /// </summary>
        void OnHallExited(bool isSelfExit, string userName)
        {
            if (isSelfExit)
            {
                if (gameRecorder != null)
                {
                    gameRecorder.Dispose();
                    gameRecorder = null;
                }
                CloseComm();
                LoadHomeScene();
            }
        }

        void OnHeartBeatTimeout(THeartBeatMsg msg)
        {
            // The view gets every heartbeat status. Only Dead starts a reconnect.
            PushToView(Components.Game.View.NetworkWeakView.Model.BuildUsingHeartBeatStatus(msg.Status));
            if (msg.Status == HeartBeat.Status.Dead)
            {
                ReconnectServer();
            }
        }

        /// <summary>
        /// Moves the session from hall to room. The hall's network client, dispatcher and data pass
        /// to a new room comm, and the room controller is wired to the adapter's push methods.
        /// </summary>
        void OnJoinedRoom(TJoinedGameRoomInfo info)
        {
            RefreshQueueView(false);

            CardNetClient cardNet = null;
            DispatchMessage dispatcher = null;
            HallCommDataBase hallDataBase = null;
            if (AppController.Instance.IsReplay)
            {
                cardNet = recordHallComm.netCtrl;
                dispatcher = recordHallComm.dispatcher;
                hallDataBase = recordHallComm.refDataBase;
            }
            else
            {
                // The count retained here on the hall comm is released on the room comm only after
                // the room controller and this adapter are registered on qCommToCtrler.
                hallComm.retainSuperBlockCount();
                cardNet = hallComm.netCtrl;
                dispatcher = hallComm.dispatcher;
                hallDataBase = hallComm.refDataBase;

                hallComm.disableComm();
                // Nulling the hall comm switches WorkLoop, PushToCommRaw, ReqQueue and ReqReturn
                // to their in-room branches.
                hallComm = null;
            }

            // Room data is filled before the comm and the controller are given it.
            roomData.initWithHallDataBase(hallDataBase);
            roomComm = new RoomComm();
            roomComm.CommunicationEncoding = SysImport.getGameServerEncoding(GameSign);
            // The last argument is false in replay.
            roomComm.initComm(cardNet, dispatcher, !AppController.Instance.IsReplay);

            // Sub controllers register their message types again, this time on the room comm.
            RegisterModelCtrlersToComm(MakeRegister(roomComm));
            roomComm.initCommData(roomData);
            roomComm.setCommEventReceiver(qCommToCtrler);
            roomComm.setClientEventSource(qCtrlerToComm);

            roomController = new RoomController();
            roomController.initCommData(roomData, null);
            roomController.pushToView = PushViewModel;
            roomController.PushToModel = PushToModel;
            roomController.PushToComm = PushToComm;
            roomController.PushToCommRaw = PushToCommRaw;
            roomController.OnBalanceFinish = RestartGameNormal;
            roomController.StartNextGame = RestartGameAndAutoQueue;
            // If a hyperlink jump is waiting, the room restarts instead of going home.
            roomController.ReturnToHome = () =>
            {
                if (App.GameHyperlinkOpener.IsWaitingJump)
                {
                    this.RestartGame();
                }
                else
                {
                    LoadHomeScene();
                }
            };
            roomController.OnExitHall = ExitRoomWithAction;
            roomController.IsExistRechargeGuide = ExistRechargeGuide;
            roomController.init(false);

            // The room controller is registered before the adapter.
            qCommToCtrler.Register(roomController);
            qCommToCtrler.Register(this);

            roomComm.releaseSuperBlockCount();

            NotifyEnterRoomModel(false);
        }

        /// <summary>
        /// Handles the game start. Queue, return and start views are hidden and cards reset. The
        /// recorder gets the current room, seat and character. The controller is told of the start
        /// after the view command for the dealer seat is queued.
        /// </summary>
        public void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            App.database.CurrentGameStatus = DataCenter.GameStatus.PlayingGame;
            RefreshQueueView(false);
            RefreshReturnView(false);
            RefreshStartView(false, true);
            PushToView(new CardCmds { reset = true });
            // When trash talk is set to show at start for this game, one trash talk message is
            // also sent.
            RefreshTrashTalkView(TrashTalkManager.Model.IsInitShow(GameSign));
            if (TrashTalkManager.Model.IsInitShow(GameSign))
            {
                OnClickTrashTalk(new TrashTalk());
            }

            if (gameRecorder != null)
            {
                gameRecorder.SetRoomSeat(roomData.m_RoomName, roomData.m_SeatIdx);
                gameRecorder.SetCharacter(roomData.self);
            }

            NotifyStartGame(msg.MakerSeatIdx);
            roomController.onGameStarted(msg);
            if (Common.GameModel.Flag.DealerFlag.IsInitShow(AppController.GameSign))
            {
                PushToView(new DealerFlag((int)roomData.SeatIndexToSeatType(msg.MakerSeatIdx), true, roomData.m_MakerTimes));
            }


            App.Topics.Publish(new StartServerGameTopic());
        }

        public void didReceiveSelfIsQueueing(TUpdateSelfQueueMsg msg, long receiveTimeTicks)
        {
            // The view follows queue changes only before a game starts. The start button reappears
            // when not queueing, after the same 2.5 s or 0 s delay.
            if (!roomData.m_GameStarted)
            {
                RefreshQueueView(msg.IsQueue);
                RefreshStartView(!msg.IsQueue, false, !msg.IsQueue ? tDelayShowStartButton : 0f);
            }
            IsUserWaitingForCancelQueue = false;
        }

        public void didReceiveGameHistory(TGameHistoryMsg msg, long receiveTimeTicks)
        {
            // Audio is muted and a cut scene shown while the game is replaying its history.
            App.audioPlayer.IsMuteAll = msg.IsInHistory;
            if (msg.IsInHistory)
            {
                CutScene.Show(null);
            }
            else
            {
                CutScene.Hide();
            }
        }

        public void didReceiveChangeRoom(TChangeRoomMsg msg, long receiveTimeTicks)
        {
            PushToView(new RoomInfoViewModel(roomData.serverInfo.m_ServerName, roomData.serverInfo.m_Multiple.ToString(), msg.RoomName));
        }

        public void didReceiveRoomError(TRoomErrorMsg msg, long receiveTimeTicks)
        {
            // Reconnectable room errors reconnect at once. Others show a message, then fail a
            // running reconnect or go home.
            if (msg.IsReconnectable)
            {
                ReconnectServer();
                return;
            }

            ConfirmationBox.ShowMessage(msg.Error, (bool _, object obj) =>
            {
                if (ReconnectView.IsReconnecting)
                {
                    ReconnectView.Instance.ReconnectFail();
                }
                else
                {
                    LoadHomeScene();
                }
            }, ConfirmationBoxButtons.Yes);
        }

        public void didReceiveGuideMessage(TGuideMessage guideMessage, long receiveTimeTicks)
        {
            OnGuideMsg(guideMessage);
        }

        /// <summary>
        /// Balance marks the game status, tells the models, hides trash talk and avatar closeups,
        /// and saves the record.
        /// </summary>
        public void didReceiveGameBalance(TGameBalanceMsg msg, long receiveTimeTicks)
        {
            App.database.CurrentGameStatus = DataCenter.GameStatus.ShowBalance;
            NotifyStartBalanceModel();
            RefreshTrashTalkView(false);
            PushToView(new AvatarCloseupModel
            {
                canSeeCloseup = false
            });
            SaveGameRecord();
        }

        public void didReceiveJumpServerRequest(JumpServerRequest req, long ticks)
        {
            m_jumpServerAction = () =>
            {
                AppController.Instance.JoinGameServer(req.GameSign, req.Server, req.RoomType, false);
            };
            // In the hall, or for the 3DNCGZ sign, the jump runs at once. Otherwise a room logout
            // with ToRoom is queued, and ExitRoomWithAction runs the jump when the controller
            // reports the exit.
            if (hallComm != null)
            {
                m_jumpServerAction();
            }
            else
            {
                if (GameSign == "3DNCGZ")
                {
                    m_jumpServerAction();
                }
                else
                {
                    PushToCtrler(new TRequestLogoutRoomMsg { Action = ExitHallAction.ToRoom });
                }
            }
        }

        void ExitRoomWithAction(ExitHallAction action)
        {
            switch (action)
            {
                case ExitHallAction.None:
                case ExitHallAction.ToHome:
                    LoadHomeScene();
                    break;
                // The store is opened before the home scene loads.
                case ExitHallAction.ToWuxingStore:
                    globalScene.PropStoreCtrler.Show(PropertyRewardType.WuXing, null, null).ForceRun();
                    LoadHomeScene();
                    break;
                case ExitHallAction.ToRoom:
                    m_jumpServerAction?.Invoke();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// This overload and the next handle two message types for a game with no winner the same
        /// way.
        /// </summary>
        public void didReceiveGameWinNone(TWinNone msg, long receiveTimeTicks)
        {
            SaveGameRecord();
            PushToModel(new GameModelEvents.GameOver { IsWinNone = true });
        }

        public void didReceiveGameWinNone(Mahjong.Messages.Resp.WinNone msg, long ticks)
        {
            SaveGameRecord();
            PushToModel(new GameModelEvents.GameOver { IsWinNone = true });
        }

        void SaveGameRecord()
        {
            if (gameRecorder != null)
            {
                // The recorder exists only for live normal rooms. Clear follows Save so the next
                // game starts a fresh record.
                gameRecorder.SetGameResult(roomController.GetSelfWinWuxing());
                gameRecorder.Save();
                gameRecorder.Clear();
            }
        }

        /// <summary>
        /// Requests go through qCtrlerToComm, which the room comm reads as its client event source.
        /// </summary>
        void PushToComm(object msg)
        {
            if (qCtrlerToComm != null)
                qCtrlerToComm.PushMsg(msg);
        }

        #endregion

        #region Work

        /// <summary>
        /// Comms update first, then the queue to the controllers, then the queue to the comm. The
        /// room comm is pumped only while the scene is alive, but the queues are pumped even before
        /// Init.
        /// </summary>
        void WorkLoop(long ms)
        {
            if (hallComm != null)
            {
                hallComm.update(ms);
            }

            if (roomComm != null && isSceneAlive)
            {
                roomComm.update(ms);
            }            

            if (qCommToCtrler != null)
            {
                qCommToCtrler.Update();
            }

            if (qCtrlerToComm != null)
            {
                qCtrlerToComm.Update();
            }
        }

        void CloseComm()
        {
            if (hallComm != null)
            {
                hallComm.closeComm();
                hallComm = null;
            }

            if (roomComm != null)
            {
                // The queues are detached before closing, so the closing comm neither pushes nor
                // reads events.
                roomComm.setCommEventReceiver(null);
                roomComm.setClientEventSource(null);
                roomComm.closeComm();
                roomComm = default(RoomComm);
            }
        }

        void ReconnectServer()
        {
            // Reloads the room scene and shows the reconnect view.
            SceneLoader.Instance.Load(SceneType.RoomScene, false);
            ReconnectView.Instance.ReconnectStart(10, 3);
        }

        #endregion

        #region Msg Post

        void InitModelCtrlers(IEnumerable<GameModelControllerBase> modelCtrlers)
        {
            foreach (var m in modelCtrlers)
            {
                // Sub controllers send raw data through PushToCommRaw, bypassing qCtrlerToComm.
                m.PushToView = PushViewModel;
                m.PushToCtrler = PushToCtrler;
                m.PushToComm = PushToCommRaw;
                // The lambda reads the field on each call.
                m.GetRoomData = () => roomData;

                qCommToCtrler.Register(m);
            }
        }

        void RegisterModelCtrlersToComm(Action<Type> reg)
        {
            foreach (var m in subCtrlers)
            {
                m.RegisterCommMsg(reg);
            }
        }

        /// <summary>
        /// For each message type, the header from CommHelper is registered on the comm. Incoming
        /// string lists are parsed into that type with their receive ticks and queued to the
        /// controllers through PushToModel.
        /// </summary>
        public Action<Type> MakeRegister(CommBase comm)
        {
            return (Type type) =>
            {
                comm.RegisterMsgAfterInitComm(
                    CommHelper.FetchHeader(type),
                    (List<string> strList, long ticks) =>
                    {
                        PushToModel(CommHelper.Parse(type, strList, ticks));
                    });
            };
        }

        void PushToCtrler(object msg)
        {
            if (qCommToCtrler != null)
                qCommToCtrler.PushMsg(msg);
        }

        /// <summary>
        /// The hall comm takes precedence while it exists. With no comm the send reports false.
        /// </summary>
        bool PushToCommRaw(List<string> data)
        {
            if (hallComm != null)
            {
                return hallComm.sendData(data);
            }
            if (roomComm != null)
            {
                return roomComm.sendData(data);
            }
            return false;
        }

        /// <summary>
        /// Model messages share qCommToCtrler with controller messages, so they keep their order
        /// with comm events.
        /// </summary>
        void PushToModel(object msg)
        {
            PushToCtrler(msg);
        }

        void NotifyEnterHallModel(TGameServerBase server)
        {
            PushToModel(new GameModelEvents.EnterHall { ServerInfo = server });
        }

        void NotifyEnterRoomModel(bool isBackFromBalance)
        {
            // Coming back from balance sends ExitBalance, and a first entry sends ExitHall.
            // EnterRoom follows in both cases.
            if (isBackFromBalance)
            {
                PushToModel(new GameModelEvents.ExitBalance());
            }
            else
            {
                PushToModel(new GameModelEvents.ExitHall());
            }
            PushToModel(new GameModelEvents.EnterRoom { IsBackFromBalance = isBackFromBalance, RoomName = roomData.m_RoomName });
        }

        void NotifyStartGame(int makerSeatIdx)
        {
            PushToModel(new TGameStartViewCmd { 
                DealerSeatIndex = makerSeatIdx, 
                ServerId = roomData.serverInfo.m_ServerId, 
                IsInHistory = roomData.m_IsInGameHistroy
            });
        }

        void NotifyStartBalanceModel()
        {
            // GameOver is queued before EnterBalance.
            PushToModel(new GameModelEvents.GameOver());
            PushToModel(new GameModelEvents.EnterBalance());
        }

        #endregion

        #region View

        void InitView()
        {
            CutScene.Hide();
            Components.Waiting.ClearInstance();
            // Runs after isSceneAlive is set, so this is the call that passes the gate if hall
            // login already finished.
            ReqAddToRoomIfCan();

            RefreshReturnView(true);
            RefreshStartView(true);

            PushToView(RoomCommDataBase.GetRoomSeatModel());
            RefreshGameIntroView(GameIntroModel.State.Ready);
            RefreshTrashTalkView(false);
            PushToView(new PlayerModel(App.database.UserData) { status = PlayerModel.Status.Joined });

            PushToView(HomePlayerEnterRoomView.Model.EnteredRoom);
            PushToView(new RechargeWuxingModel
            {
                onClick = () =>
                {
                    globalScene.userCtrler.ClickOpenStoreAndLoadingView(LoadingViewType.StoreEntryInGameWuxing, PropertyRewardType.WuXing);
                }
            });
        }

        /// <summary>
        /// Needs a joined room, since it uses roomComm and roomController. It resets status, props
        /// and tasks, restarts comm and controller, and clears the dealer and offline flags for
        /// seat indices 0 to PlayerCount-1.
        /// </summary>
        void RestartGame()
        {
            RefreshGameIntroView(GameIntroModel.State.Ready);

            App.database.CurrentGameStatus = DataCenter.GameStatus.Idle;
            App.dataUpdater.SyncUseableProps().Subscribe(props =>
            {
                globalScene.packageCtrler.RefreshFastPropPackage();
            });
            globalScene.taskListCtrler.PullPropTaskList();

            roomComm.releaseSuperBlockCount();
            roomComm.restart();
            roomController.restartGame();
            roomController.ReInitScene();

            RefreshReturnView(true);
            RefreshStartView(true);

            NotifyEnterRoomModel(true);

            for (int i = 0; i < roomData.PlayerCount; i++)
            {
                PushToView(new DealerFlag(i, false));
                PushToView(new OfflineFlag(i, false));
            }
            App.Topics.Publish(new EndServerGameTopic());
        }

        void RestartGameNormal()
        {
            RestartGame();
        }

        void RestartGameAndAutoQueue()
        {
            // The last game's simple balance is pushed without blocking before the restart, then
            // queuing starts again.
            ShowLastGameSimpleBalance();
            RestartGame();
            this.ReqQueue(true);
        }

        void ShowLastGameSimpleBalance()
        {
            if (roomData.m_BalanceSimpleModel != null)
            {
                PushToViewNoBlocking(roomData.m_BalanceSimpleModel);
            }
        }


        /// <summary>
        /// Called from both Init and hall login, and only the later of the two gets past this
        /// check. Only normal rooms queue automatically, and not during a reconnect.
        /// </summary>
        void ReqAddToRoomIfCan()
        {            
            if (!isSceneAlive || !isServerLogined)
            {
                return;
            }

            switch (EnterRoomType)
            {
                case RoomType.NORMAL:
                    {
                        if (!ReconnectView.IsReconnecting)
                        {
                            ReqQueue(true);
                        }
                        break;
                    }

                default: break;
            }

            
        }

        float tDelayShowStartButton {
            get {
                // 2.5 s normally, 0 s right after the user cancelled the queue, so the start
                // button comes back at once.
                return IsUserWaitingForCancelQueue == false ? 2.5f : 0f;
            }
        }

        /// <summary>
        /// Set when ReqQueue(false) runs, cleared when a queue update arrives.
        /// </summary>
        bool IsUserWaitingForCancelQueue = false;

        void ReqQueue(bool startQueue)
        {
            // Cancelling sets the flag, so the start button returns without delay.
            IsUserWaitingForCancelQueue = !startQueue;
            if (hallComm != null)
            {
                hallComm.requireQueueJoinRoom(startQueue);
            }
            else
            {
                // For the 3DDDZ sign, start is sent as a controller message, and the queue
                // sprite's cancel logs out to home. Cancelling goes home directly.
                if (GameSign == "3DDDZ")
                {
                    if (startQueue)
                    {
                        PushToCtrler(new TRequestStartGameMsg());
                        RefreshQueueView(true, () =>
                            {
                                PushToCtrler(new TRequestLogoutRoomMsg { Action = ExitHallAction.ToHome });
                            }
                        );
                    }
                    else
                    {
                        LoadHomeScene();
                    }
                }
                else
                {
                    // Other games send the queue request through qCtrlerToComm.
                    PushToComm(new TRequestQueueMsg { IsQueue = startQueue });
                }
            }

        }

        void ReqReturn()
        {
            
            // An open or pending recharge guide is closed and the home scene loaded before the
            // checks below.
            if (ExistRechargeGuide()) {
                GAImportRoom.RechargeGuideFinish("prop_store");
                CloseRechargeGuide();
                LoadHomeScene();
            }
            // In the hall, or for the 3DNCGZ sign, home loads directly. Otherwise a room logout
            // with ToHome is sent and the exit is handled when the controller reports it.
            if (hallComm != null)
            {
                LoadHomeScene();
            }
            else if (GameSign == "3DNCGZ")
            {
                LoadHomeScene();
            }
            else
            {
                PushToComm(new TRequestLogoutRoomMsg
                {
                    RoomName = roomData.m_RoomName,
                    UserName = roomData.selfName,
                    SeatIndex = roomData.m_SeatIdx,
                    Action = ExitHallAction.ToHome
                });
            }
        }

        void LoadHomeScene()
        {
            AppController.Instance.LoadServerScene();
            App.database.CurrentGameStatus = DataCenter.GameStatus.Idle;
        }

        #region RoomReturn View

        public void RefreshReturnView(bool canReturn)
        {
            PushToView(new ReturnModel(OnClickReturn, canReturn));
        }

        public void OnClickReturn()
        {
            GAImportRoom.ExitRoom();
            ReqReturn();
        }

        #endregion

        #region RoomStart View

        public void RefreshStartView(bool canShow, bool startAudio = false, float delay = 0)
        {
            // The game entrance list shows and hides together with the start button.
            PushToView(new StartModel(canShow, OnClickStart, startAudio, delay));

            if (canShow)
            {
                globalScene.gameEntranceCtrler.ShowGameEntranceListView(OnClickStart);
            }
            else
            {
                globalScene.gameEntranceCtrler.HideGameEntranceListView();
            }
        }

        public void OnClickStart()
        {
            GAImportRoom.StartButton();
            ReqQueue(true);
        }

        #endregion

        #region RoomQueue View

        void RefreshQueueView(bool isQueueing, Action onCancel = null)
        {
            // A queue sprite with no cancel handler cancels the queue by default.
            if (isQueueing && onCancel == null)
            {
                onCancel = () => { ReqQueue(false); };
            }

            if (isQueueing)
                QueueSprite.CreateInstance(() => onCancel());
            else QueueSprite.ClearInstance();
        }

        #endregion

        #region RoomGameIntro View

        void RefreshGameIntroView(GameIntroModel.State state, bool isHistory = false)
        {
            PushToView(new GameIntroModel(state, isHistory));
        }

        #endregion

        #region RoomTrashTalk View

        void RefreshTrashTalkView(bool canShow)
        {
            PushToViewNoBlocking(new TrashTalkManager.Model(canShow, OnClickTrashTalk));
        }

        void OnClickTrashTalk(TrashTalk trashTalk)
        {
            PushToCtrler(new TRequestChatMsg 
            { 
                DestUserName = "", 
                Content = TGameChat.BuildTrashTalkMsg(trashTalk.id) 
            });
        }

        #endregion

        #endregion

        #region helper
        /// <summary>
        /// Does nothing unless a recharge guide is open. Otherwise it ends the guide and rejoins
        /// the last server. It runs as the store callback and from the guide's start button.
        /// </summary>
        void cbq() {
            if (!existRechargeGuide) return;

            existRechargeGuide = false;
            AppController.Instance.RejoinLastServer();
        }

        #endregion
    }

    /// <summary>
    /// Carries the game sign, server and room type that didReceiveJumpServerRequest passes to
    /// JoinGameServer.
    /// </summary>
    [EventQueueMessage("", "game",
    Channel = "game.ctrl")]
    public class JumpServerRequest
    {
        public RoomType RoomType;
        public TGameServerBase Server;
        public string GameSign;
    }
}
