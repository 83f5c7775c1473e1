/*
 * Turns the room server's text messages into typed events for the game, and turns game requests
 * into outgoing messages. Each incoming message is a list of strings with the header at index 0.
 * registerMsgProcs maps each header to a handler, which reads fields by position and pushes a
 * typed message onto the receiver queue set by setCommEventReceiver. update drains the dispatcher
 * every frame, and each message it delivers also resets the heartbeat and the delay test. Outgoing
 * lists go through sendData, which records the request header so the delay counter can time the
 * reply. initCommData must run first when m_IsNeedNet is set, because it creates the heartbeat and
 * the delay counter that processErr, restart and update rely on.
 */
using Components.GameLib.GameEngine.Network;
using System;
using System.Collections.Generic;
using System.Reflection;
using UniRx;
using UnityEngine;

namespace GameBase
{
    public class RoomCommBase : CommBase
    {
        /// <summary>
        /// The receiver can be replaced or set to null at any time. Every push checks for null, so
        /// with no receiver the handlers simply drop their output.
        /// </summary>
        public virtual void setCommEventReceiver(IWritableEventQueue receiver)
        {
            m_receiverQueue = receiver;
        }

        /// <summary>
        /// Unregisters from the previous source before registering with the new one, so this object
        /// is never registered with two sources at once. Passing null only detaches it.
        /// </summary>
        public virtual void setClientEventSource(IReadableEventQueue eventQueue)
        {
            if (m_clientRequestQueue != null) {
                m_clientRequestQueue.Unregister(this);
            }

            m_clientRequestQueue = eventQueue;

            if (m_clientRequestQueue != null) {
                m_clientRequestQueue.Register(this);
            }
        }

        #region MesagegQueue/Msg
        /// <summary>
        /// Returns false both when no receiver is set and when the queue rejects the message. The
        /// handlers that call this ignore the result.
        /// </summary>
        protected bool PushMsg(System.Object msg) {
            return (m_receiverQueue != null) && (m_receiverQueue.PushMsg(msg));
        }
        #endregion

        #region message process
        /// <summary>
        /// Besides reporting the error, this puts the heartbeat to sleep, and it stays asleep until
        /// restart clears isSleep. Timeouts and failed network states pass canReconnect as true;
        /// the server's s_Error passes the default false.
        /// </summary>
        protected void processErr(string err, bool canReconnect = false) {
            if (m_receiverQueue != null) {
                TRoomErrorMsg msg = new TRoomErrorMsg() { Error = err, IsReconnectable = canReconnect };
                m_receiverQueue.PushMsg<TRoomErrorMsg>(msg);
            }
            if (m_heartBeat != null) {
                m_heartBeat.isSleep = true;
            }
        }

        protected void updatePlayerInfo(GameUserInfoMsg baseChr) {
            if (m_receiverQueue != null) {
                TUpdatePlayerBaseInfoMsg msg = new TUpdatePlayerBaseInfoMsg() { Character = baseChr };
                m_receiverQueue.PushMsg<TUpdatePlayerBaseInfoMsg>(msg);
            }
        }

        /// <summary>
        /// Only index 1 is read, as the guide text, so a list with fewer than two entries throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected void didReceiveNotEnoughMoney(List<string> strList, long receivedTimeTicks) {
            TGuideMessage msg = new TGuideMessage();
            msg.reset();
            msg.type = TGuideMessageType.gmRechargeGuide;
            msg.message = strList[1];
            PushMsg(msg);
        }

        protected void didReceiveGameID(List<string> strList, long receivedTimeTicks) {
            //sh_Qiju_ID_Msg <房间名字，0为大厅>，<局id>，
            TGameIdMsg msg = new TGameIdMsg();
            // Index 1, the room name, is skipped; only the game id at index 2 is forwarded.
            msg.gameId = strList[2];
            PushMsg(msg);
        }

        protected void didReceiveChangeRoom(List<string> strList, long receivedTimeTicks) {
            //g_Swap_Room_Msg //<房间名字>，<座位ID 0-3,4为围观> ，<二级权限>，<可带入比赛币上限>，
            //<带入比赛币下限>，<大盲注>，<前注>，<可投保险比赛币上限>，<可投缴金比赛币上限>，
            //<场上比赛币下限>，<场上比赛币上限>，<是不是踢人房>，<房间称号>，<转大小盲注概率>，
            //<转大小盲注倍数>，<，转前注概率>，<转前注倍数>，<桌面皮肤>，<提供保险比赛币上限>，<提供缴金比赛币上限>
            TChangeRoomMsg msg = new TChangeRoomMsg();
            // Of the many fields listed above, only the room name at index 2 and the seat at index
            // 3 are read. A seat that is not numeric makes int.Parse throw FormatException.
            msg.RoomName = strList[2];
            msg.SeatIndex = int.Parse(strList[3]);
            PushMsg(msg);
        }

        protected void didReceivePlayerMoney(List<string> strList, long receivedTimeTicks) {
            // 比赛币变化推送 	<sg_Player_Money>，<玩家ID>，<比赛币变动后的最终数值>，
            TPlayerMoneyChangeMsg msg = new TPlayerMoneyChangeMsg();
            msg.userName = strList[2];
            // The value is the player's final balance after the change, not a delta, so the
            // receiver should overwrite the amount rather than add to it.
            msg.newValue = long.Parse(strList[3]);
            PushMsg(msg);
        }

        /// <summary>
        /// Unlike the other seat handlers, this reads the room name from index 1, so every field
        /// here sits one position earlier than in the exit or ready messages.
        /// </summary>
        protected virtual void didReceivePlayerJoinedRoom(List<string> strList, long receivedTimeTicks) {
            TPlayerJoinRoomMsg msg = new TPlayerJoinRoomMsg();
            msg.roomName = strList[1];
            msg.userName = strList[2];
            msg.seatIndex = int.Parse(strList[3]);
            msg.isReady = SysImport.strToBool(strList[4]);
            PushMsg(msg);
        }

        protected void didReceivePlayerExitRoom(List<string> strList, long receivedTimeTicks) {
            //sg_Qiju_PlayerOut<房间名>，<座位ID 0-3>，
            int seatIdx = int.Parse(strList[2]);
            TPlayerExitRoomMsg msg = new TPlayerExitRoomMsg();
            msg.SeatIndex = seatIdx;
            PushMsg(msg);
        }

        protected void didReceivePlayerChat(List<string> strList, long receivedTimeTicks) {
            PushMsg(CommHelper.Parse<Components.Chat.Responses.ChatInRoom>(strList, receivedTimeTicks));
        }

        /// <summary>
        /// Without a receiver it returns before parsing anything. The server countdown is reduced
        /// by the time the message waited between receipt and handling.
        /// </summary>
        protected void didReceiveWaitingToStartGame(List<string> strList, long receivedTimeTicks) {
            if (m_receiverQueue == null) {
                return;
            }

            bool mustCountdown = SysImport.strToBool(strList[2]);
            int serverCountdownMs = int.Parse(strList[3]);
            int restTimeMs;
            // DateTime ticks are 100 ns units, converted to milliseconds here. For example, a
            // server value of 10000 ms for a message received 1200 ms earlier gives 8800 ms; a
            // wait longer than the countdown is clamped to 0 below.
            restTimeMs = serverCountdownMs - (int)SysImport.ticksRoundToMilliseconds(DateTime.Now.Ticks - receivedTimeTicks);
            if (restTimeMs < 0) {
                restTimeMs = 0;
            }

            PushMsg(new TWaitingGameStartMsg() { MustCountdown = mustCountdown, CountdownTimeMs = restTimeMs });
        }

        protected void didReceivePlayerReady(List<string> strList, long receivedTimeTicks) {
            PushMsg(new TPlayerReadyMsg() { SeatIndex = int.Parse(strList[2]) });
        }

        protected void didReceiveGuideMessage(List<string> strList, long receivedTimeTicks) {
            TGuideMessage guideMsg = parseGuideMessage(strList);
            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg<TGuideMessage>(guideMsg);
            }
        }

        protected void didReceivePlayerChangeSeat(List<string> strList, long receivedTimeTicks) {
            // The old seat is read from index 2 and the new seat from index 3.
            PushMsg(new TChangeSeatMsg() {
                oldSeatIndex = int.Parse(strList[2]), newSeatIndex = int.Parse(strList[3])
            });
        }

        /// <summary>
        /// TGrade is a value type filled field by field without new, so all of its fields must be
        /// assigned here before it is used. Index 2 is the user name, and the experience values at
        /// indexes 3 and 4 must fit in ulong.
        /// </summary>
        protected virtual void didReceivePlayerUpgrade(List<string> strList, long receivedTimeTicks) {
            TGrade grade;
            grade.curExp = ulong.Parse(strList[3]);
            grade.upgradeExp = ulong.Parse(strList[4]);
            grade.grade = int.Parse(strList[5]);
            PushMsg(new TPlayerUpgradeMsg() { userName = strList[2], newGrade = grade });
        }

        protected void didReceiveGameHistory(List<string> strList, long receivedTimeTicks) {
            // Only a case-insensitive "Start" at index 1 sets IsInHistory; any other value,
            // including a missing one past index 1, does not. A missing one throws instead.
            bool isInHistory = SysImport.strIsEqualIgnoreCase(strList[1], "Start");
            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg(new TGameHistoryMsg() { IsInHistory = isInHistory });
            }
        }

        protected void didReceiveActivePlayer(List<string> strList, long receivedTimeTicks) {
            // s_Hit_ActivePlayer_Msg_Ticket3，<提示时间，毫秒>，<提示位置>，
            if (m_receiverQueue != null) {
                // The hint time at index 1 is not used; only the seat at index 2 is forwarded.
                m_receiverQueue.PushMsg(new TUpdateActivePlayerMsg() { SeatIndex = int.Parse(strList[2]) });
            }
        }

        protected void didReceivePlayerRunaway(List<string> strList, long receivedTimeTicks) {
            int seatIdx = int.Parse(strList[2]);
            // The integer is cast to TUserState without a range check, so any number becomes a
            // TUserState value, even one with no named member.
            TUserState state = (TUserState)int.Parse(strList[3]);
            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg(new TPlayerRunawayMsg() { SeatIndex = seatIdx, State = state });
            }
        }

        protected void didReceivePlayerComeback(List<string> strList, long receivedTimeTicks) {
            // sg_Return_Msg <玩家ID>，<座位ID>，<比赛币>，<掉线时间戳 毫秒>，<别名>，<标志>
            if (m_receiverQueue != null) {
                // The user name is at index 2 and the seat at index 3. The coins, the timestamp,
                // the alias and the flag are ignored.
                m_receiverQueue.PushMsg(new TPlayerComebackMsg() { SeatIndex = int.Parse(strList[3]), UserName = strList[2] });
            }
        }

        protected virtual void didReceiveGameStarted(List<string> strList, long receivedTimeTicks) {
            // <sg_Begin_Play_Msg><庄家座位ID>，<押注时间 毫秒>，<摸牌时间 毫秒>，<下注结束时间 毫秒>
            if (m_receiverQueue != null) {
                // The dealer seat and the three millisecond limits are read from indexes 2 through
                // 5. Unlike the waiting countdown, these are forwarded without subtracting the
                // time spent in the queue.
                m_receiverQueue.PushMsg(new TGameStartMsg() {
                    MakerSeatIdx = int.Parse(strList[2]),
                    MsMaxBetTime = int.Parse(strList[3]),
                    MsMaxPlayingCardTime = int.Parse(strList[4]),
                    MsOverTime = int.Parse(strList[5])
                });
            }
        }

        protected virtual void didReceiveWinMoneyInfos(List<string> strList, long receivedTimeTicks) {
            //<sg_Win_MoneyChange_Msg><玩家1ID>，<下注差值> <玩家2ID> <下注差值>…<玩家6ID> <下注差值>
            long[] infos = new long[strList.Count - 2];
            for (int i = 2; i < strList.Count; i++) {
                infos[i - 2] = long.Parse(strList[i]);
            }

            TGameWinMoneyInfoMsg info = new TGameWinMoneyInfoMsg() { moneyInfos = infos };
            PushMsg(info);
        }

        /// <summary>
        /// Marks the end of a hand. It retains the block count, puts the heartbeat to sleep until
        /// restart, pushes an empty balance message and resets the delay counter. It also hides the
        /// trash-talk popup, and it does all of this even when no receiver is set.
        /// </summary>
        protected void didReceiveGameBalance(List<string> strList, long receivedTimeTicks) {
            retainSuperBlockCount();
            if (m_heartBeat != null) {
                m_heartBeat.isSleep = true;
            }

            TGameBalanceMsg balanceMsg = new TGameBalanceMsg();
            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg(balanceMsg);
            }
            // Any exception from resetting the delay counter is swallowed, so the popup is still
            // hidden afterwards.
            try {
                m_DelayCounter?.Reset();
            } catch (Exception) {

            }
            PopupConfig.Instance.Hide<Common.TrashTalkCanvas>(null);
        }

        /// <summary>
        /// The layout is the count at index 2, followed by count triples of seat, milliseconds and
        /// bank flag starting at index 3. A count of 2 needs at least 9 entries: indexes 3–5 and
        /// 6–8. A list that is too short is logged and dropped instead of throwing.
        /// </summary>
        protected virtual void didReceiveCountdown(List<string> strList, long receivedTimeTicks) {
            int strCount = strList.Count;
            if (strCount < 3) {
                LogInvalidMsg(strList);
                return;
            }

            int count = int.Parse(strList[2]);
            if (strCount < 3 + 3 * count) {
                LogInvalidMsg(strList);
                return;
            }

            TUpdatePlayerCountdownMsg[] msgs = new TUpdatePlayerCountdownMsg[count];
            for (int i = 0; i < count; ++i) {
                // Each triple starts three entries after the previous one, so the i-th seat is at
                // 3 + 3i.
                int offset = i * 3;
                msgs[i] = new TUpdatePlayerCountdownMsg() {
                    SeatIndex = int.Parse(strList[3 + offset]),
                    CountdownTimeMs = int.Parse(strList[4 + offset]),
                    UsedBank = SysImport.strToBool(strList[5 + offset])
                };
            }
            PushMsg(new TUpdateAllPlayerCountdownMsg() { Countdowns = msgs });
        }

        protected void LogInvalidMsg(List<string> strList) {
            // Joins the fields with commas and tags the line with the current game sign, so that
            // malformed messages can be traced to a game.
            Debug.LogErrorFormat("Invalid msg [{0}] in {1}", SysImport.printArray(strList, ","), TOnlineGameInfos.instance().gameSign);
        }

        protected void didReceiveDelegate(List<string> strList, long receivedTimeTicks) {
            // <sg_Svr_Replace_Msg><房间名字>，<位置ID>，<代打状态>
            int seatIndex = int.Parse(strList[2]);
            bool isDelegate = SysImport.strToBool(strList[3]);
            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg(new TPlayerDelegateMsg() { SeatIndex = seatIndex, IsDelegate = isDelegate });
            }
        }

        protected void didReceiveBindingReturnGoldInfo(List<string> strList, long receivedTimeTicks) {
            // < sg_Chest_Info><当前金币开箱数>，<目前金币开箱描述消息>
            if (m_receiverQueue != null) {
                // The message is cleared first. long.TryParse then writes 0 when index 2 is not a
                // number, so a bad count becomes 0 instead of throwing.
                TBindingReturnGoldInfo info = new TBindingReturnGoldInfo();
                info.Clear();
                long.TryParse(strList[2], out info.currentReturnGold);
                info.message = strList[3];
                m_receiverQueue.PushMsg(info);
            }
        }

        protected void didReceiveApplyDelay(List<string> strList, long receivedTimeTicks) {
            // <c_Delay><延时秒数>
        }

        /// <summary>
        /// Builds a fresh info object from the fields and sends it through updatePlayerInfo, the
        /// same path any other base-info refresh takes.
        /// </summary>
        protected virtual void didReceiveRefreshUserBaseInfo(List<string> strList, long receivedTimeTicks) {
            GameUserInfoMsg info = new GameUserInfoMsg();
            analyzePlayerBaseInfo(ref info, strList);
            updatePlayerInfo(info);
        }

        protected void didReceiveDressExpired(List<string> strList, long receivedTimeTicks) {
            TDressExpiredMessage msg = TDressExpiredMessage.Parse(strList);
            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg(msg);
            }
        }

        protected void didReceiveAvatarStart(List<string> strList, long receivedTimeTicks) {
            if (m_receiverQueue != null) {
                // The avatar start, item and end messages all carry the user name at index 1,
                // which lets the receiver match an item sequence to a player.
                m_receiverQueue.PushMsg<TUpdatePlayerAvatarStartMsg>(new TUpdatePlayerAvatarStartMsg() { userName = strList[1] });
            }
        }

        protected void didReceiveAvatarItem(List<string> strList, long receivedTimeTicks) {
            // The item is parsed before the receiver check, so a malformed item can throw even
            // when there is no receiver.
            Components.Avatar.AvatarItem item = parseAvatarItem(strList);
            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg<TUpdatePlayerAvatarItemMsg>(new TUpdatePlayerAvatarItemMsg() { UserName = strList[1], Item = item });
            }
        }

        protected void didReceiveAvatarEnd(List<string> strList, long receivedTimeTicks) {
            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg(new TUpdatePlayerAvatarEndMsg() { userName = strList[1] });
            }
        }

        protected void didReceiveConsortiaInfo(List<string> strList, long receiveTimeTicks) {
            // sh_Consortia_Info_Msg,玩家名,家族名，家族等级，家族声望
            if (m_receiverQueue != null) {
                // The user name is at index 1, followed by the family name, level and prestige at
                // indexes 2–4. The two numbers must parse as int.
                m_receiverQueue.PushMsg<TUpdatePlayerConsortiaMsg>(new TUpdatePlayerConsortiaMsg()
                {
                    userName = strList[1],
                    ConsortiaInfo = new TConsortiaInfo()
                    {
                        Name = strList[2],
                        Level = int.Parse(strList[3]),
                        Prestige = int.Parse(strList[4]),
                    }
                });
            }
        }

        protected void didReceiveErrorFromServer(List<string> strList, long receivedTimeTicks) {
            // All fields from index 1 on are joined with an empty separator to form the error
            // text, and the error is reported as not reconnectable.
            processErr(GameBaseFuncs.strListToString(strList, 1, ""));
        }

        protected void didReceiveTotalOperationTime(List<string> strList, long receivedTimeTicks) {
            //sg_TimeBank_Total_Ticket3，<总时间 毫秒>
            PushMsg(new TUpdateTotalOperationTimeMsg() { TotalOperationTime = int.Parse(strList[1]) });	//< 玩家操作时间更新>
        }

        protected void didReceiveRemainOperationTime(List<string> strList, long receivedTimeTicks) {
            //sg_TimeBank_Cur_Ticket3，<位置ID>，<剩余时间 毫秒>，<是否需要特效>
            int remainTime = int.Parse(strList[2]) - (int)SysImport.ticksRoundToMilliseconds(DateTime.Now.Ticks - receivedTimeTicks);
            if (remainTime < 0) {
                remainTime = 0;
            }
            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg(new TUpdateRemainOperationTimeMsg() {
                    SeatIndex = int.Parse(strList[1]),
                    RemainTimeMs = remainTime,
                    NeedEffect = SysImport.strToBool(strList[3])
                });
            }
        }

        protected void didRefreshMyQueueInfo(List<string> strList, long receivedTimeTicks) {
            // 排队信息
            if (m_receiverQueue != null) {
                var msg = new TUpdateSelfQueueMsg();
                msg.IsQueue = SysImport.strToBool(strList[1]);
                // An old-format message with no index 2 still works, because RoomLevel falls back
                // to 0.
                msg.RoomLevel = (strList.Count >= 3) ? uint.Parse(strList[2]) : 0;
                m_receiverQueue.PushMsg(msg);
            }
        }

        protected void didReceiveGameTax(List<string> strList, long receivedTimeTicks) {
            // 玩家服务器费用通知
            PushMsg(new TGameTaxMsg() { Tax = int.Parse(strList[1]) });
        }

        /// <summary>
        /// The message id is ignored; every timeout is reported as a reconnectable error.
        /// </summary>
        protected void didReceiveTimeOut(string msgId) {
            processErr(GameMsgBase.csTimeOut, true);
        }

        protected void didReceiveTestDelayState(TestNetDelay.TDelayState ds) {
            // The release state sends a probe and stops there. Every other state tells the
            // receiver that the delay test ran over time.
            if (ds == TestNetDelay.TDelayState.dsSendReleaseMsg) {
                var testNetDelayMsg = HallClientMsgFormat.formatTestDelay();
                sendData(testNetDelayMsg);
                return;
            }

            if (m_receiverQueue != null) {
                m_receiverQueue.PushMsg(new TUpdateNetDelyMsg() { IsOverTime = true });
            }
        }

        public override void didReceiveNetState(TNetStateInfo netStateInfo) {
            TextLog.writeLine(TLogType.ltWarning, "RoomCommBase.didReceiveNetState:" + netStateInfo.state);
            // nsNone and nsConnected count as healthy. Every other state is logged and turned into
            // a reconnectable error carrying the state's info text.
            if (netStateInfo.state != TNetState.nsNone && netStateInfo.state != TNetState.nsConnected) {
                processErr(netStateInfo.info, true);
            }
        }
        #endregion

        /// <summary>
        /// Does nothing without a dispatcher. Listeners get the dispatcher first, then the base
        /// room headers are bound.
        /// </summary>
        protected override void registerMsgProcs() {
            if (m_Dispatcher == null) {
                return;
            }

            //注册ROOM的协议
            DispatchMessage.TChannel chRoom = DispatchMessage.TChannel.ch1;
            foreach (var listener in m_Listeners) {
                listener.registerMsgProcs(m_Dispatcher);
            }
            m_Dispatcher.registerMsgProc("<sh_Guide_Msg>", didReceiveGuideMessage);
            m_Dispatcher.registerMsgProc("<sh_Avatar_Overdue_Msg>", didReceiveDressExpired);
            m_Dispatcher.registerMsgProc("<sh_Avatar_Start>", didReceiveAvatarStart);
            m_Dispatcher.registerMsgProc("<sh_Avatar_Item>", didReceiveAvatarItem);
            m_Dispatcher.registerMsgProc("<sh_Avatar_End>", didReceiveAvatarEnd);
            m_Dispatcher.registerMsgProc("<sh_Consortia_Info>", didReceiveConsortiaInfo);
            m_Dispatcher.registerMsgProc("<sh_NotEnough_Money>", didReceiveNotEnoughMoney);
            m_Dispatcher.registerMsgProc("<sh_UI>", didReceiveRefreshUserBaseInfo);
            m_Dispatcher.registerMsgProc("<s_Delay>", didReceiveApplyDelay, chRoom);
            m_Dispatcher.registerMsgProc("<sg_TimeBank_Total>", didReceiveTotalOperationTime);
            m_Dispatcher.registerMsgProc("<sg_TimeBank_Cur>", didReceiveRemainOperationTime);
            m_Dispatcher.registerMsgProc("<s_Error>", didReceiveErrorFromServer);
            m_Dispatcher.registerMsgProc("<sg_QiJu_ID>", didReceiveGameID);
            m_Dispatcher.registerMsgProc("<sg_Swap_Room>", didReceiveChangeRoom);
            m_Dispatcher.registerMsgProc("<sg_Player_Money>", didReceivePlayerMoney);
            m_Dispatcher.registerMsgProc("<sg_Qiju_Join>", didReceivePlayerJoinedRoom);
            m_Dispatcher.registerMsgProc("<sg_Qiju_PlayerOut>", didReceivePlayerExitRoom);
            m_Dispatcher.registerMsgProc("<sg_Chat>", didReceivePlayerChat, chRoom);
            m_Dispatcher.registerMsgProc("<sg_Qiju_WaitStart>", didReceiveWaitingToStartGame);
            m_Dispatcher.registerMsgProc("<sg_Qiju_Start>", didReceivePlayerReady);
            m_Dispatcher.registerMsgProc("<sg_Exch_Seat>", didReceivePlayerChangeSeat);
            m_Dispatcher.registerMsgProc("<sg_GradeChange>", didReceivePlayerUpgrade);
            m_Dispatcher.registerMsgProc("<sg_Pai_Pu>", didReceiveGameHistory);
            m_Dispatcher.registerMsgProc("<sg_Hit_ActivePlayer>", didReceiveActivePlayer);
            m_Dispatcher.registerMsgProc("<sg_Runaway>", didReceivePlayerRunaway);
            m_Dispatcher.registerMsgProc("<sg_Return>", didReceivePlayerComeback);
            m_Dispatcher.registerMsgProc("<sg_Begin_Play>", didReceiveGameStarted);
            m_Dispatcher.registerMsgProc("<sg_Win_MoneyChange>", didReceiveWinMoneyInfos);
            m_Dispatcher.registerMsgProc("<sg_Win_Balance>", didReceiveGameBalance);
            m_Dispatcher.registerMsgProc("<sg_CountDown>", didReceiveCountdown);
            m_Dispatcher.registerMsgProc("<sg_Svr_Replace>", didReceiveDelegate, chRoom);
            m_Dispatcher.registerMsgProc("<sg_Chest_Info>", didReceiveBindingReturnGoldInfo);
            m_Dispatcher.registerMsgProc("<sh_Queue_Self>", didRefreshMyQueueInfo);
            m_Dispatcher.registerMsgProc("<sh_PaiJu_SvMoney>", didReceiveGameTax);
        }

        #region Listener
        /// <summary>
        /// Every listener gets the data whether or not networking is on. The server info, heartbeat
        /// and delay counter are built only in networked mode.
        /// </summary>
        public void initCommData(RoomCommDataBase data) {
            foreach (var listener in m_Listeners) {
                listener.setCommData(data);
            }

            if (this.m_IsNeedNet) {
                // 创建心跳
                m_serverInfo = data.serverInfo;
                m_heartBeat = new HeartBeat(sendHeart, heartResponseTimeout, "Room", 5000L, 3000L);
                //初始化delay detector
                m_DelayCounter = new RequestDelayCounter();
                AddDelayCounterProtocols(m_DelayCounter);
                HandleDelayCounter(m_DelayCounter);
            }
        }

        /// <summary>
        /// Subclasses override this to time more request and reply pairs. The base version times
        /// only the exit request against its exit notice.
        /// </summary>
        protected virtual void AddDelayCounterProtocols(RequestDelayCounter delayCounter) {
            delayCounter.Count("<cg_Qiju_PlayerOut>", "<sg_Qiju_PlayerOut>", 5000, true);
        }

        // 发送延时统计
        void HandleDelayCounter(RequestDelayCounter delayCounter) {
            try {
                delayCounter.RespStream
                    .Where(r => r.Timeout)
                    .Subscribe(
                        resp => GAImportRoom.RequestTimeout(m_serverInfo.safeId, resp.ReqHead, resp.DelayMs),
                        GAImportRoom.DelayCounterError);

                delayCounter.RespStream
                    .Where(r => !r.Timeout)
                    .Subscribe(
                        data => GAImportRoom.RequestDelay(m_serverInfo.safeId, data.ReqHead, data.DelayMs),
                        GAImportRoom.DelayCounterError);
            } catch (Exception e) {
                GAImportRoom.DelayCounterError(e);
            }
        }

        /// <summary>
        /// Recreates a heartbeat that closeComm disposed, if networking is on, and wakes it. This
        /// undoes the sleep set by processErr and by the end of a hand.
        /// </summary>
        public void restart() {
            if (m_heartBeat == null && m_IsNeedNet) {
                m_heartBeat = new HeartBeat(sendHeart, heartResponseTimeout, "Room", 5000L, 3000L);
            }
            if (m_heartBeat != null) {
                m_heartBeat.isSleep = false;
            }
        }

        /// <summary>
        /// In networked mode it advances the delay test and the heartbeat, then drains every queued
        /// message, and it stops as soon as the client is null. Any message it delivers counts as
        /// proof the link is alive: the heartbeat and delay test restart and the receiver is told
        /// the delay is not over time.
        /// </summary>
        public override void update(long msElapsed) {
            if (m_IsNeedNet) {
                if (m_TestNetDelay != null) {
                    m_TestNetDelay.update(msElapsed);
                }
                if (m_heartBeat != null) {
                    m_heartBeat.Update(msElapsed);
                }

                List<string> msg;
                while ((m_Dispatcher != null) && (m_Client != null) && (m_Dispatcher.dispatchMessage(true, out msg))) {
                    if (m_TestNetDelay != null) {
                        m_TestNetDelay.reset();
                    }
                    if (m_heartBeat != null) {
                        m_heartBeat.Reset();
                    }
                    if (m_receiverQueue != null) {
                        m_receiverQueue.PushMsg(new TUpdateNetDelyMsg() { IsOverTime = false });
                    }

                    try {
                        if (msg.Count > 0) {
                            // Passing the header lets the counter close the timing of a matching
                            // pending request. Exceptions are swallowed so that the drain loop
                            // keeps going.
                            m_DelayCounter?.Response(msg[0]);
                        }
                    } catch {
                    }
                }
            } else {
                // With networking off, queued messages are still dispatched, so pushDataList can
                // drive the handlers; the out value is discarded.
                while ((m_Dispatcher != null) && m_Dispatcher.dispatchMessage(false, out var msg)) { ; }
            }
        }

        /// <summary>
        /// The header is recorded before sending, so the reply seen in update can be matched. A
        /// counter failure never blocks the send.
        /// </summary>
        public override bool sendData(List<string> strList) {
            try {
                if (strList.Count > 0) {
                    m_DelayCounter?.Request(strList[0]);
                }
            } catch {
            }
            return base.sendData(strList);
        }

        public override void closeComm() {
            // The base connection closes first. Then the heartbeat is disposed and nulled, which
            // lets restart build a new one.
            base.closeComm();
            if (m_heartBeat != null) {
                m_heartBeat.Dispose();
                m_heartBeat = null;
            }
        }

        /// <summary>
        /// Rejects null and duplicates found by IndexOf. The return value is true only when the
        /// listener was actually added.
        /// </summary>
        public bool addListener(IRoomComListener listener) {
            if ((listener != null) && (m_Listeners.IndexOf(listener) < 0)) {
                m_Listeners.Add(listener);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Feeds a message in as if it had arrived, using its own receive ticks so the countdown
        /// compensation still applies. Without a dispatcher it is dropped.
        /// </summary>
        public void pushDataList(List<string> dataLst, long timeTicks) {
            if (m_Dispatcher != null) {
                m_Dispatcher.pushMessage(dataLst, timeTicks);
            }
        }
        #endregion

        #region this is for BaseConfig
        protected void testConnectionAlive(string msgId, out bool mustRemove) {
            // The alive test never asks to be removed; each call just sends one probe.
            mustRemove = false;
            List<string> testLstMsg = HallClientMsgFormat.formatTestConnectionAlive();
            sendData(testLstMsg);
        }

        /// <summary>
        /// Called by HeartBeat with its status; the status is passed straight to the receiver.
        /// </summary>
        protected void heartResponseTimeout(HeartBeat.Status status) {
            PushMsg(new THeartBeatMsg() { Status = status });
        }

        /// <summary>
        /// The heartbeat sends the same test-delay probe that the delay test uses.
        /// </summary>
        protected void sendHeart() {
            var testNetDelayMsg = HallClientMsgFormat.formatTestDelay();
            sendData(testNetDelayMsg);
        }

        public void requireReconnect(TRequestReconnectRoomMsg msg, long receiveTimeTicks) {
            m_Client.connect(msg.ip, msg.port); //重新开始连接，和长连接的产生方式是一样的，因为连接对象已经保存在m_client中了
        }

        public void requireChat(TRequestChatMsg msg, long receiveTimeTicks) {
            if (m_Client != null) {
                List<string> tmpLst = RoomClientMsgFormat.formatRequireChat(msg.RoomName, msg.DestUserName, msg.Content);
                sendData(tmpLst);
            }
        }

        /// <summary>
        /// Returns true when a client exists and the request has gone to sendData; the result of
        /// sendData itself is not checked.
        /// </summary>
        public bool requestToStart(TRequestStartGameMsg msg, long receiveTimeTicks) {
            if (m_Client != null) {
                List<string> lstData = RoomClientMsgFormat.formatRequestToStart(msg.RoomName, (int)msg.SeatIndex);
                sendData(lstData);
                return true;
            }
            return false;
        }
        public void requireQueueJoinRoom(TRequestQueueMsg msg, long receiveTimeTicks) {
            if (m_Client != null) {
                List<string> tmpLst = HallClientMsgFormat.formatRequireQueueJoinRoom(msg.IsQueue);
                sendData(tmpLst);
            }
        }
        /// <summary>
        /// Sends whatever IsDelegate flag the message carries, so the same call can switch
        /// substitute play either on or off.
        /// </summary>
        public bool cancelDelegate(TRequestDelegateMsg msg, long receiveTimeTicks) {
            if (m_Client != null) {
                List<string> lstData = RoomClientMsgFormat.formatRequireDelegate(msg.RoomName, msg.SeatIndex, msg.IsDelegate);
                sendData(lstData);
                return true;
            }
            return false;
        }

        public virtual bool requireExitRoom(TRequestLogoutRoomMsg msg, long receiveTimeTicks) {
            if (m_Client != null) {
                List<string> tmpLst = RoomClientMsgFormat.formatRequireExitRoom(msg.RoomName, msg.UserName);
                sendData(tmpLst);
                return true;
            }
            return false;
        }
        #endregion

        #region register header converter
        protected void RegisterResponseProc<T>() where T : IResponse {
            RegisterResponseProc(typeof(T));
        }

        /// <summary>
        /// A type is mapped only if CommHelper accepts it, a dispatcher exists and the type has a
        /// CommHeader header. Registering a second type for the same header replaces the first
        /// mapping.
        /// </summary>
        protected void RegisterResponseProc(Type type) {
            if (!CommHelper.CheckRespType(type)) {
                return;
            }
            if (m_Dispatcher == null) {
                return;
            }

            string header = CommHelper.FetchHeader(type);
            if (header == null) {
                DebugWrapper.LogErrorFormat("Response '{0}' doesn't have a CommHeader attribute", type.FullName);
                return;
            }

            _msgProcTypeMap[header] = type;
            m_Dispatcher.registerMsgProc(header, ParseAndDispatch);
        }

        /// <summary>
        /// The type is looked up by the header at index 0 and parsed together with the receive
        /// ticks. A failed parse is logged with the fields joined by spaces and nothing is pushed.
        /// </summary>
        protected void ParseAndDispatch(List<string> strList, long ticks) {
            string header = strList[0];
            Type type;
            if (!_msgProcTypeMap.TryGetValue(header, out type)) {
                PrettyLog.Error("Header '{0}' doesn't have a mapped message type. Check if it implements the IResponse or is registered by RegisterResponseProc()", header);
            }

            object msg = CommHelper.Parse(type, strList, ticks);
            if (msg == null) {
                PrettyLog.Error("Failed to parse message '{0}'({1}).\nData: {2}", header, type.FullName, SysImport.printArray(strList, " "));
                return;
            }

            PushMsg(msg);
        }

        /// <summary>
        /// Only public nested types of T are scanned. Interfaces are skipped, and every other type
        /// that implements IResponse is passed to RegisterResponseProc, which applies its own type
        /// check.
        /// </summary>
        protected void RegisterAllResponsesInType<T>() {
            var nestedTypes = typeof(T).GetNestedTypes(BindingFlags.Public);
            foreach (var type in nestedTypes) {
                if (type.IsInterface) {
                    continue;
                }

                if (typeof(IResponse).IsAssignableFrom(type)) {
                    RegisterResponseProc(type);
                }
            }
        }

        protected void AssembleAndSend(IRequest req, long ticks) {
            // Goes through sendData, not the base send, so the delay counter sees the request
            // header.
            sendData(req.Assemble(ticks));
        }
        #endregion

        #region test net delay
        /// <summary>
        /// Created with the object, but update advances it only in networked mode.
        /// </summary>
        protected TestNetDelay m_TestNetDelay = new TestNetDelay();
        #endregion

        #region members
        /// <summary>
        /// Null means every handler's output is dropped.
        /// </summary>
        protected IWritableEventQueue m_receiverQueue;
        protected IReadableEventQueue m_clientRequestQueue;
        /// <summary>
        /// Null until initCommData or restart runs in networked mode, and nulled again by
        /// closeComm; every use checks for null.
        /// </summary>
        protected HeartBeat m_heartBeat;
        protected List<IRoomComListener> m_Listeners = new List<IRoomComListener>();
        #endregion

        /// <summary>
        /// Stays null when networking is off; every use goes through ?. so that mode needs no
        /// checks.
        /// </summary>
        private RequestDelayCounter m_DelayCounter = null;
        private TGameServerBase m_serverInfo = null;
        /// <summary>
        /// Maps each header to its response type. RegisterResponseProc fills it and
        /// ParseAndDispatch reads it.
        /// </summary>
        private Dictionary<string, Type> _msgProcTypeMap = new Dictionary<string, Type>();
    }
}
