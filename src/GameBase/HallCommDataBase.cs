/*
 * Holds the hall state that HallCommBase fills from server messages: login, current server, user
 * and chat lists, queue and room status, and operation times. initWithEntranceDataBase must run
 * before getSelfName, curServer or curMoneyType are used, since they read the objects it stores.
 */
namespace GameBase
{
	public class HallCommDataBase
	{
		public TLoginInfo loginInfo;
		public TCharacterList m_UserList = new TCharacterList();
		public TChatInfoList m_ChatList = new TChatInfoList();
		public TGameServerBase curServer { get; private set; }
		public int m_CurRoomPageIx = -1;
		public TQueueInfo m_QueueInfo;
		public TJoinedGameRoomInfo m_JoinedRoom;
		public int m_Ms_TotalOperationTime;
		public int m_Ms_RemainOperationTime;

		public void initWithEntranceDataBase(TLoginInfo loginInfo,TGameServerBase gameServer)
		{
			this.loginInfo = loginInfo;
			curServer = gameServer;
			m_QueueInfo.reset();
			m_JoinedRoom.reset();
		}
		public string getSelfName()
		{
			return loginInfo.userName;
		}

		public virtual HallCommDataBase deepCopy()
		{
			// The server and login info are shared by reference with the copy.
			var ret = new HallCommDataBase()
			{
				loginInfo = loginInfo,
				curServer = curServer,
				m_UserList = { m_List = m_UserList.deepCopyCharacters },
				m_ChatList = { m_InfoList = m_ChatList.deepCopyInfos },
				m_JoinedRoom = m_JoinedRoom,
				m_CurRoomPageIx = m_CurRoomPageIx,
				m_QueueInfo = m_QueueInfo,
				m_Ms_TotalOperationTime = m_Ms_TotalOperationTime,
				m_Ms_RemainOperationTime = m_Ms_RemainOperationTime
			};
			return ret;
		}

		/// <summary>
		/// Returns the live list entry, not a copy, so changes to it show up in the list. Returns
		/// null for an unknown name.
		/// </summary>
		public TCharacterBase getRefChrByUserName(string userName)
		{
			int ind = m_UserList.indexOf(userName);
			if(ind != -1)
			{
				return m_UserList[ind];
			}
			return null;
		}

		/// <summary>
		/// Virtual, so a subclass can supply its own character type. Placeholder users for unknown
		/// names are made here.
		/// </summary>
		public virtual TCharacterBase createUser()
		{
			var ret = new TCharacterBase();
			ret.reset();
			return ret;
		}

		public TMoneyType curMoneyType => curServer.m_MoneyType;
	}
}
