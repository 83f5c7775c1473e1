/*
 * Runs the client side of the hall connection and routes events to a delegate. On connect it
 * fetches a token, sends the logon and starts a 20-second logon timeout. A successful logon reply
 * cancels that timeout and starts the heartbeat. Incoming messages are routed by tag to handlers
 * that update the shared HallCommDataBase and forward events to the delegate. HallMsgListener
 * adapts those delegate calls to Action fields. update must be called regularly, because it drives
 * the timer, the heartbeat and the draining of the dispatcher queue.
 * initCustomInfosWithEntranceDataBase must run before signIn and before any handler that touches
 * m_CommDataBase.
 */
using System;
using System.Collections.Generic;
using UniRx;


namespace GameBase
{
	/// <summary>
	/// Each method forwards its arguments unchanged to the matching Action. Every Action must be
	/// assigned before its event can arrive, because Invoke is called on it directly.
	/// </summary>
	public class HallMsgListener : IHallCommBaseDelegate
	{
		public Action<string,bool> OnError;
		public Action<bool,string> OnExitHall;
		public Action<TGuideMessage> OnGuideMsg;
		public Action<THeartBeatMsg> OnHeartBeat;
		public Action OnInitCompletion;
		public Action<TJoinedGameRoomInfo> OnJoinedRoom;
		public Action<TChatInfo> OnChatInfo;
		public Action<TQueueInfo> OnQueueInfo;
		public void didReceiveErrInHall(string err,bool canReconnect)
		{
			OnError.Invoke(err,canReconnect);
		}
		public void didReceiveExitHall(bool isSelfExit,string userName)
		{
			OnExitHall.Invoke(isSelfExit,userName);
		}
		public void didReceiveGuideMessageInHall(TGuideMessage msg)
		{
			OnGuideMsg.Invoke(msg);
		}
		public void didReceiveHeartTimeout(THeartBeatMsg msg)
		{
			OnHeartBeat.Invoke(msg);
		}
		public void didReceiveInitCompletion()
		{
			OnInitCompletion.Invoke();
		}
		public void didReceiveJoinedRoom(TJoinedGameRoomInfo roomInfo)
		{
			OnJoinedRoom.Invoke(roomInfo);
		}
		public void didReceivePlayerChat(TChatInfo info)
		{
			OnChatInfo.Invoke(info);
		}
		public void updateQueueInfo(TQueueInfo info)
		{
			OnQueueInfo.Invoke(info);
		}
	}
	public class HallCommBase : CommBase,IHallComm
	{
		protected IHallCommBaseDelegate m_DelegateBase;
		protected HeartBeat m_heartBeat;
		protected HallCommDataBase m_CommDataBase;
		/// <summary>
		/// registerMsgProcs and initCustomInfosWithEntranceDataBase only reach listeners that were
		/// already added when they run.
		/// </summary>
		protected List<IHallComListener> m_Listeners = new List<IHallComListener>();

		/// <summary>
		/// Every error path funnels through here. It notifies the delegate, then puts the heartbeat
		/// to sleep so heartbeat timeouts stop being reported after a failure.
		/// </summary>
		protected void processErr(string err,bool canReconnect=false)
		{
			if(m_DelegateBase != null)
			{
				m_DelegateBase.didReceiveErrInHall(err,canReconnect);
			}
			if(m_heartBeat != null)
			{
				m_heartBeat.isSleep = true;
			}
		}

		/// <summary>
		/// Field 1 is the result and is compared case-insensitively. For example, "SUCCESS" starts
		/// the heartbeat, and any other text is reported as an unknown error. The logon timeout is
		/// cancelled first either way, so the timeout cannot also fire.
		/// </summary>
		protected void didReceiveLogonMsg(List<string> strList,long receivedTimeTicks)
		{
			if(m_Timer != null)
			{
				m_Timer.unregisterMsg(HallClientMsgFormat.ch_User_Logon);
			}
			var str = strList[1].ToLower();
			if(str == "success")
			{
				createHeartBeat();
			}
			else
			{
				processErr(GameMsgBase.csUnknownError);
			}
		}
		protected void didReceiveRefreshServerInfo(List<string> strList,long receivedTimeTicks)
		{
			m_CommDataBase.curServer.m_ServerName = strList[1];
			m_CommDataBase.curServer.m_Multiple = ulong.Parse(strList[2]);
		}
		/// <summary>
		/// Always appends a new entry. It does not check whether a user with the same name is
		/// already in the list.
		/// </summary>
		protected virtual void didReceiveUserInfo(List<string> strList,long receivedTimeTicks)
		{
			var newChairUser = new TCharacterBase();
			var msg = new GameUserInfoMsg();
			analyzePlayerBaseInfo(ref msg,strList);

			newChairUser.UpdateByGameUserInfoMsg(msg);
			m_CommDataBase.m_UserList.add(newChairUser);
		}

		protected void didReceiveUsersNames(List<string> strList,long receivedTimeTicks)
		{
			// Field 0 is the tag, so names start at index 1. A name that is already listed is
			// skipped, so repeating a name adds no duplicate. An unknown name gets a fresh user
			// that holds only the name.
			for(int i = 1;i < strList.Count;i++)
			{
				var uName = strList[i];
				var chUser = m_CommDataBase.m_UserList.findByName(uName);
				if(chUser == null)
				{
					chUser = m_CommDataBase.createUser();
					chUser.m_Name = uName;
					m_CommDataBase.m_UserList.add(chUser);
				}
			}
		}

		/// <summary>
		/// The local user's entry is kept through the clear as a deep copy, so afterwards the list
		/// holds either just the local user or nothing.
		/// </summary>
		protected void didReceiveClearUsers(List<string> strList,long receivedTimeTicks)
		{
			var selfChUser = m_CommDataBase.m_UserList.findByName(m_CommDataBase.getSelfName());
			if(selfChUser != null)
			{
				var selfChUserCopy = selfChUser.deepCopy();
				m_CommDataBase.m_UserList.clear();
				m_CommDataBase.m_UserList.add(selfChUserCopy);
			}
			else
			{
				m_CommDataBase.m_UserList.clear();
			}
		}

		protected void didReceiveInitCompletion(List<string> strList,long receivedTimeTicks)
		{
			PrettyLog.Log("<conn> hall init complete");
			if(m_DelegateBase != null)
			{
				m_DelegateBase.didReceiveInitCompletion();
			}
		}

		protected void didReceiveUserLeave(List<string> strList,long receivedTimeTicks)
		{
			// The name comparison ignores case. For the local user the whole connection is closed
			// instead of removing a list entry.
			bool isSelf = SysImport.strIsEqualIgnoreCase(strList[1],m_CommDataBase.getSelfName());
			if(isSelf)
			{
				closeComm();
			}
			else
			{
				m_CommDataBase.m_UserList.deleteUserByName(strList[1]);
			}
			// closeComm here sets the delegate to null, so in the self case this check finds no
			// delegate. Only departures of other users reach it.
			if(m_DelegateBase != null)
			{
				m_DelegateBase.didReceiveExitHall(isSelf,strList[1]);
			}
		}

		/// <summary>
		/// Fields are room name at 1, user name at 2, seat index at 3 and game-started flag at 4.
		/// The message is ignored unless field 2 names the local user, ignoring case.
		/// </summary>
		protected void didReceiveSelfJoinRoom(List<string> strList,long receivedTimeTicks)
		{
			if(SysImport.strIsEqualIgnoreCase(m_CommDataBase.getSelfName(),strList[2]))
			{
				m_CommDataBase.m_JoinedRoom.roomName = strList[1];
				m_CommDataBase.m_JoinedRoom.seatIdx = int.Parse(strList[3]);
				m_CommDataBase.m_JoinedRoom.gameStarted = SysImport.strToBool(strList[4]);
				if(m_DelegateBase != null)
				{
					m_DelegateBase.didReceiveJoinedRoom(m_CommDataBase.m_JoinedRoom);
				}
				// Once in a room, the hall heartbeat is put to sleep.
				if(m_heartBeat != null)
				{
					m_heartBeat.isSleep = true;
				}
			}
		}

		protected void didRefreshQueuePlayerCount(List<string> strList,long receivedTimeTicks)
		{
		}

		protected void didRefreshMyQueueInfo(List<string> strList,long receivedTimeTicks)
		{
			m_CommDataBase.m_QueueInfo.selfIsQueue = SysImport.strToBool(strList[1]);
			// The room level is optional. With only two fields the previous level is kept.
			if(strList.Count >= 3)
			{
				m_CommDataBase.m_QueueInfo.roomLevel = uint.Parse(strList[2]);
			}
			if(m_DelegateBase != null)
			{
				m_DelegateBase.updateQueueInfo(m_CommDataBase.m_QueueInfo);
			}
		}
		protected void didReceiveQueueMatchCompletion(List<string> strList,long receivedTimeTicks)
		{
			m_CommDataBase.m_QueueInfo.isMatchCompletion = true;
			if(m_DelegateBase != null)
			{
				m_DelegateBase.updateQueueInfo(m_CommDataBase.m_QueueInfo);
			}
		}

		protected void didReceiveGameTax(List<string> strList,long receivedTimeTicks)
		{
			m_CommDataBase.curServer.m_Tax = int.Parse(strList[1]);
		}

		//解析延时
		protected void didReceiveApplyTestDelay(List<string> strList,long receivedTimeTicks)
		{
		}

		//获取服务器上面的总操作时间
		protected void didReceiveTotalOperationTime(List<string> strList,long receivedTimeTicks)
		{
			m_CommDataBase.m_Ms_TotalOperationTime = int.Parse(strList[1]);
		}
		//获取服务器上剩余操作时间
		protected void didReceiveRemainOperationTime(List<string> strList,long receivedTimeTicks)
		{
			// The time the message waited locally is subtracted from the server's value in field
			// 2. For example, 15000 ms reported after a 200 ms wait gives 14800. A result below
			// zero is clamped to 0.
			int localTimeMs = (int)SysImport.ticksRoundToMilliseconds(DateTime.Now.Ticks - receivedTimeTicks);
			m_CommDataBase.m_Ms_RemainOperationTime = int.Parse(strList[2]) - localTimeMs;
			if(m_CommDataBase.m_Ms_RemainOperationTime < 0)
			{
				m_CommDataBase.m_Ms_RemainOperationTime = 0;
			}
		}

		protected void didReceiveGuideMessage(List<string> strList,long receivedTimeTicks)
		{
			TGuideMessage msg = parseGuideMessage(strList);
			if(m_DelegateBase != null)
			{
				m_DelegateBase.didReceiveGuideMessageInHall(msg);
			}
		}

		protected void didReceiveErrorFromServer(List<string> strList,long receivedTimeTicks)
		{
			processErr(GameBaseFuncs.strListToString(strList,1,""));
		}

		/// <summary>
		/// Listener handlers are registered before this class's own handlers. Without a dispatcher
		/// nothing is registered.
		/// </summary>
		protected override void registerMsgProcs()
		{
			if(m_Dispatcher != null)
			{
				foreach(var it in m_Listeners)
				{
					it.registerMsgProcs(m_Dispatcher);
				}
				m_Dispatcher.registerMsgProc("<sh_Logon>",didReceiveLogonMsg);
				m_Dispatcher.registerMsgProc("<s_Error>",didReceiveErrorFromServer);
				m_Dispatcher.registerMsgProc("<sh_Guide_Msg>",didReceiveGuideMessage);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shRefreshServerInfo,didReceiveRefreshServerInfo);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shRefreshUser,didReceiveUserInfo);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shRefreshUserNames,didReceiveUsersNames);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shClearUsers,didReceiveClearUsers);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shInitCompletion,didReceiveInitCompletion);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shUserLeave,didReceiveUserLeave);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shSelfJoinRoom,didReceiveSelfJoinRoom);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shQueuePlayerCount,didRefreshQueuePlayerCount);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shSelfQueueInfo,didRefreshMyQueueInfo);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shQueueCompletion,didReceiveQueueMatchCompletion);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shGameTax,didReceiveGameTax);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shApplyDelay,didReceiveApplyTestDelay);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shTotalOperationTime,didReceiveTotalOperationTime);
				m_Dispatcher.registerMsgProc(HallServerMsgType.shRemainOperationTime,didReceiveRemainOperationTime);
                m_Dispatcher.registerMsgProc ("<sh_Consortia_Info>", didReceiveConsortiaInfo);
            }
		}

        /// <summary>
        /// Fields are player name, guild name, level and prestige. A name not in the user list is
        /// ignored. A non-numeric level or prestige makes int.Parse throw.
        /// </summary>
        protected void didReceiveConsortiaInfo(List<string> strList, long receiveTimeTicks)
        {
            var playerName = strList[1];
            var consortia = new TConsortiaInfo()
            {
                Name = strList[2],
                Level = int.Parse(strList[3]),
                Prestige = int.Parse(strList[4])
            };
            var playerData = m_CommDataBase.getRefChrByUserName(playerName);
            if(playerData != null)
            {
                playerData.SetConsortiaInfoInGame(consortia);
            }
        }

		/// <summary>
		/// Sends a keep-alive each time the timer fires. It sets mustRemove to false, whereas the
		/// logon timeout handler sets it to true.
		/// </summary>
		protected void testConnectionAlive(string msgId,out bool mustRemove)
		{
			mustRemove = false;
			var strList = HallClientMsgFormat.formatTestConnectionAlive();
			sendData(strList);
		}

		protected void didReceiveTimeOut(string msgId,out bool mustRemove)
		{
			mustRemove = true;
			processErr(GameMsgBase.csTimeOut);
		}

		public void setDelegateBase(IHallCommBaseDelegate delegateBase)
		{
			m_DelegateBase = delegateBase;
		}

		/// <summary>
		/// The delegate is cleared before the base close, so handlers in this class stop forwarding
		/// events from this point. The heartbeat is disposed and set to null, so update and
		/// processErr skip it afterwards.
		/// </summary>
		public override void closeComm()
		{
			setDelegateBase(null);
			base.closeComm();
			if(m_heartBeat != null)
			{
				m_heartBeat.Dispose();
				m_heartBeat = null;
			}
		}

		protected virtual List<string> formatLoginInfos(string token)
		{
			return HallClientMsgFormat.formatLoginInfos(TOnlineGameInfos.instance().gameSign,token);
		}

		/// <summary>
		/// Token fetching is asynchronous, so the logon is sent from the subscription callback. A
		/// token failure is reported as a reconnectable error that carries the connection state's
		/// info text.
		/// </summary>
		public override void didReceiveNetState(TNetStateInfo netStateInfo)
		{
			if(netStateInfo.state == TNetState.nsConnected)
			{
				Http.RootTokenComm.GetToken().Subscribe(t =>
				{
					sendData(formatLoginInfos(t));
					// The 20000 ms timeout is keyed by the logon tag. didReceiveLogonMsg
					// unregisters it under the same key.
					m_Timer.registerMsg(HallClientMsgFormat.ch_User_Logon,didReceiveTimeOut,20000);
				},exception =>
				{
					processErr(netStateInfo.info,true);
				});
			}

			// nsNone and nsConnected are not errors. Every other state is reported with
			// canReconnect set to true.
			if(netStateInfo.state != TNetState.nsNone && netStateInfo.state != TNetState.nsConnected)//内置状态不要处理
			{
				processErr(netStateInfo.info,true);
			}

		}
		/// <summary>
		/// Creates fresh hall data, shares it with the current listeners, and registers the
		/// repeating keep-alive at the configured interval.
		/// </summary>
		public void initCustomInfosWithEntranceDataBase(TLoginInfo loginInfo,TGameServerBase gameServer)
		{
			m_CommDataBase = new HallCommDataBase();
			m_CommDataBase.initWithEntranceDataBase(loginInfo,gameServer);
			foreach(var it in m_Listeners)
			{
				it.setCommData(m_CommDataBase);
			}
			if(m_Timer != null)
			{
				m_Timer.registerMsg(HallClientMsgFormat.ch_TestConnectionAlive,testConnectionAlive,TOnlineGameInfos.instance().msActivityConnectionTime);
			}
		}

		/// <summary>
		/// Uses the server host and port from the hall data, so the data must be initialised first.
		/// </summary>
		public void signIn()
		{
			if(m_Client != null)
			{
				m_Client.connect(m_CommDataBase.curServer.m_HostName,m_CommDataBase.curServer.m_Port);
			}
		}

		/// <summary>
		/// Returns a deep copy rather than the live data, or null before initialisation.
		/// refDataBase below gives the live object instead.
		/// </summary>
		public HallCommDataBase cloneDataBase()
		{
			if(m_CommDataBase != null)
			{
				return m_CommDataBase.deepCopy();
			}
			return null;
		}


		public HallCommDataBase refDataBase => m_CommDataBase;

		public void requireChat(string destUser,string chatContent)
		{
			if(m_Client != null)
			{
				var strList = HallClientMsgFormat.formatRequireChat(destUser,chatContent);
				sendData(strList);
			}
		}

		/// <summary>
		/// Rejects null and duplicate listeners. Returns true only when the listener was added.
		/// </summary>
		public bool addListener(IHallComListener listener)
		{
			if(listener != null && m_Listeners.IndexOf(listener) < 0)
			{
				m_Listeners.Add(listener);
				return true;
			}
			return false;
		}

		public void completeScenesAnimation()
		{
			if(m_Client != null)
			{
				var strList = HallClientMsgFormat.formatCompleteScenesAnimation();
				sendData(strList);
			}

		}
		public void requireAutoJoinRoom()
		{
			if(m_Client != null)
			{
				var strList = HallClientMsgFormat.formatRequireAutoJoinRoom();
				sendData(strList);
			}
		}
		public void requireQueueJoinRoom(bool isQuque)
		{
			if(m_Client != null)
			{
				var strList = HallClientMsgFormat.formatRequireQueueJoinRoom(isQuque);
				sendData(strList);
			}
		}

		/// <summary>
		/// Called only after a successful logon. Any earlier heartbeat is replaced without being
		/// disposed.
		/// </summary>
		protected void createHeartBeat()
		{
			m_heartBeat = new HeartBeat(sendHeart,heartResponseTimeout,"Hall",5000,3000);
		}

		protected void heartResponseTimeout(HeartBeat.Status status)
		{
			if(m_DelegateBase != null)
			{
				m_DelegateBase.didReceiveHeartTimeout(new THeartBeatMsg { Status = status });
			}
		}

		protected void sendHeart()
		{
			var strList = HallClientMsgFormat.formatTestDelay();
			sendData(strList);
		}

		/// <summary>
		/// With networking on, the timer and heartbeat advance first. Then every queued message is
		/// dispatched, and each one resets the heartbeat, since any traffic counts as a sign of
		/// life. With networking off, the queue is still drained, with false passed to
		/// dispatchMessage.
		/// </summary>
		public override void update(long msElapsed)
		{
			if(m_IsNeedNet)
			{
				if(m_Timer != null)
				{
					m_Timer.update(msElapsed);
				}
				if(m_heartBeat != null)
				{
					m_heartBeat.Update(msElapsed);
				}
				List<string> strList;
				while(m_Dispatcher != null && m_Client != null && m_Dispatcher.dispatchMessage(true,out strList))
				{
					if(m_heartBeat != null)
					{
						m_heartBeat.Reset();
					}
				}
			}
			else
			{
				List<string> strList;
				while(m_Dispatcher != null && m_Dispatcher.dispatchMessage(false,out strList))
				{

				}
			}
		}
	}
}
