/*
 * Holds the client-side state of one game room: game id, maker, timers, the local seat, a user
 * list and a map from server seat index to position in that list. initWithHallDataBase copies hall
 * data in and registers the local player, after which the join, exit and seat-change calls edit
 * the shared seat map that every seat lookup reads. getPlayerInfoBySeatIdx inserts a blank user
 * for any unmapped table seat, so getters that scan seats can grow the user list. Subclasses
 * customize user creation, restart and seat-type conversion through the virtual members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Components.UI.PlayerInfo;
using Components;
using Components.Game;
using Components.PlayerInfo;
using UnityEngine;
using Common;
using Common.GameModel;

namespace GameBase
{
	public class RoomCommDataBase
	{
		public string m_GameID = "";
		public bool m_IsSingleGame;
		public bool m_IsInGameHistroy;
		public int m_MakerSeatIdx = -1;
		public int m_MakerTimes;
		public int m_MsMaxBetTime;
		public int m_MsMaxPlayingCardTime;
		public int m_MsOverTime;

		public bool m_GameStarted;
		public int m_Ms_TotalOperationTime;
		public int m_Ms_RemainOperationTime;

		public int m_SeatIdx = -1;
		public string m_RoomName = "";

		public TCharacterList m_UserList = new TCharacterList();
		/// <summary>
		/// Key is the server seat index, value is an index into m_UserList; removing a key never
		/// removes the user from the list.
		/// </summary>
		protected Dictionary<int, int> m_JoinedPlayerIdxsDic = new Dictionary<int, int>();
		public TChatInfoList m_ChatList = new TChatInfoList();

		//碰卡未处理事件
		public TSeatType currentHitTurnSeatType = TSeatType.None;

		/// <summary>
		/// 当前出牌倒计时位置，-1代表没有该倒计时
		/// </summary>
		TSeatType _currentPokerCountdownSeatType = TSeatType.None;
		public TSeatType CurrentPokerCountdownSeatType
		{
			get { return _currentPokerCountdownSeatType; }
			set { _currentPokerCountdownSeatType = value; }
		}

		public BalanceSimpleModel m_BalanceSimpleModel = null;

		/// <summary>
		/// Builds a fresh list with one room character per entry; a null source yields an empty
		/// list.
		/// </summary>
		private TCharacterList createUsers(TCharacterList lst)
		{
			var ret = new TCharacterList();
			if (lst != null)
			{
				for (int i = 0; i < lst.count; i++)
				{
					ret.add(createUserWithBaseInfo(lst[i]));
				}
			}
			return ret;
		}

		/// <summary>
		/// reset runs before assign so fields absent from the base info start from defaults; a null
		/// base gives a blank character. Callers cast list entries to TGameRoomCharacter, so
		/// overrides must return that type or a subclass.
		/// </summary>
		protected virtual TGameRoomCharacter createUserWithBaseInfo(TCharacterBase baseUser)
		{
			var tmp = new TGameRoomCharacter();
			tmp.reset();
			if (baseUser != null)
			{
				tmp.assign(baseUser);
			}
			return tmp;
		}

		/// <summary>
		/// selfName must be set before playerJoined, which maps the local player to m_SeatIdx; the
		/// following seat lookup then finds that same entry.
		/// </summary>
		public void initWithHallDataBase(HallCommDataBase refCommDataBase)
		{
			selfName = refCommDataBase.getSelfName();
			serverInfo = refCommDataBase.curServer;
			m_UserList = createUsers(refCommDataBase.m_UserList);
			m_ChatList.m_InfoList = refCommDataBase.m_ChatList.deepCopyInfos;
			m_SeatIdx = refCommDataBase.m_JoinedRoom.seatIdx;
			m_RoomName = refCommDataBase.m_JoinedRoom.roomName;
			m_GameStarted = refCommDataBase.m_JoinedRoom.gameStarted;
			m_Ms_TotalOperationTime = refCommDataBase.m_Ms_TotalOperationTime;
			m_Ms_RemainOperationTime = refCommDataBase.m_Ms_RemainOperationTime;

			playerJoined(m_SeatIdx, selfName);

			TGameRoomCharacter tmp = getPlayerInfoBySeatIdx(m_SeatIdx);
			if (tmp != null)
			{
				tmp.m_RemainOperationTime = refCommDataBase.m_Ms_RemainOperationTime;
				// A seated player entering a game already in progress is marked ready; viewers are
				// not.
				if (m_GameStarted && !isViewer)
				{
					tmp.m_Ready = true;
				}
			}
		}

		/// <summary>
		/// Clears per-game fields and lets each user correct its own state, but keeps the user list
		/// and seat map intact.
		/// </summary>
		public virtual void restartGame()
		{
			m_GameID = "";
			m_GameStarted = false;
			m_MakerSeatIdx = -1;
			m_MakerTimes = 0;
			m_IsInGameHistroy = false;

			for (int i = 0; i < m_UserList.count; ++i)
			{
				((TGameRoomCharacter)m_UserList[i]).correctInfo();
			}
			m_BalanceSimpleModel = null;
		}

		public TGameRoomCharacter getPlayerInfoByName(string userName)
		{
			return (TGameRoomCharacter)m_UserList.findByName(userName);
		}

		/// <summary>
		/// For seat 2 unmapped with PlayerCount 4, a blank is appended via forceAdd and mapped to
		/// 2, so later calls return that same object. For seat -1 or 4, a new blank that is never
		/// stored is returned on every call.
		/// </summary>
		public TGameRoomCharacter getPlayerInfoBySeatIdx(int seatIdx)
		{

			if (m_JoinedPlayerIdxsDic.ContainsKey(seatIdx))
			{
				return getPlayerInfoByIdx(m_JoinedPlayerIdxsDic[seatIdx]);
			}
			else
			{
				TGameRoomCharacter tmp = createUserWithBaseInfo(null);
				if (seatIdx > -1 && seatIdx < PlayerCount)
				{
					int key = m_UserList.forceAdd(tmp);
					m_JoinedPlayerIdxsDic[seatIdx] = key;
				}
				return tmp;
			}
		}

		/// <summary>
		/// Scans table seats, converting each to a seat type, and returns null if none matches.
		/// </summary>
		public TGameRoomCharacter getPlayerInfoByTSeatType(TSeatType seatType)
		{
			for (int i = 0; i < PlayerCount; ++i)
			{
				TSeatType type = SeatIndexToSeatType(i);
				if (type == seatType)
				{
					return getPlayerInfoBySeatIdx(i);
				}
			}
			return null;
		}

		public TGameRoomCharacter getPlayerInfoByIdx(int idx)
		{
			if (idx >= 0 && idx < m_UserList.count)
			{
				return (TGameRoomCharacter)m_UserList[idx];
			}
			return null;
		}

		/// <summary>
		/// 通过用户名获取用户座位
		/// </summary>
		/// <param name="userName"></param>
		/// <returns></returns>
		public int getSeatIdx(string userName)
		{
			int index = m_UserList.indexOf(userName);
			foreach (var item in m_JoinedPlayerIdxsDic)
			{
				if (item.Value == index)
				{
					return item.Key;
				}
			}
			return -1;
		}

		/// <summary>
		/// 添加一个新的玩家，如果玩家已经存在就替换.
		/// </summary>
		/// <param name="seatIdx"></param>
		/// <param name="userName"></param>
		/// <returns></returns>
		public bool playerJoined(int seatIdx, string userName)
		{
			if (seatIdx < 0 || userName == null || userName == "")
			{
				return false;
			}

			int idx = m_UserList.indexOf(userName);

			//玩家不存在则新建一个玩家
			if (idx == -1)
			{
				TGameRoomCharacter roomUser = createUserWithBaseInfo(null);
				roomUser.m_Name = userName;
				idx = m_UserList.add(roomUser);
			}

			((TGameRoomCharacter)m_UserList[idx]).m_State = TUserState.dtNormal;
			m_JoinedPlayerIdxsDic[seatIdx] = idx;

			return true;
		}

		/// <summary>
		/// Mode All is chosen when another seat shares the nickname, so the user name can tell them
		/// apart; otherwise AliasFirst. A null user-info lookup falls back to UnknownUser.
		/// </summary>
		public Common.GameModel.PlayerModel GetPlayerModel(int serverSeatIdx, PlayerModel.Status status=PlayerModel.Status.Joined)
		{
			var aliasMode = hasSameAliasName(serverSeatIdx) ? UserAndAliasNameView.Mode.All : UserAndAliasNameView.Mode.AliasFirst;
			var nnnn = getPlayerInfoBySeatIdx(serverSeatIdx).m_Name;
			var gameSeatType = SeatIndexToSeatType(serverSeatIdx);
			var userData = Components.App.database.UserInfos[nnnn] ?? Components.User.UserData.UnknownUser;
			var model = new PlayerModel(
				(int) gameSeatType,
				userData,
				status: status,
				mode: aliasMode
			);
			model.gameType = AppController.GameType;
			return model;
		}

		/// <summary>
		/// An empty nickname never counts as shared. Checking the other table seats may create
		/// blank entries for empty ones.
		/// </summary>
		public bool hasSameAliasName(int serverSeatIdx)
		{
			var myaliasname = getPlayerInfoBySeatIdx(serverSeatIdx).m_Nickname;
			if (string.IsNullOrEmpty(myaliasname))
				return false;

			for (var i = 0; i < PlayerCount; i++)
			{
				if (i == serverSeatIdx) continue;
				var othername = getPlayerInfoBySeatIdx(i).m_Nickname;
				if (myaliasname == othername)
					return true;
			}

			return false;
		}

		public NextGameModel GetNextGameModel(bool show, Action onNextGame = null, bool skipBalance = false)
		{
			if (!show)
				return new NextGameModel()
				{
					show = false
				};

			var gameEvent = App.GameHyperlinkOpener.CurrentJumpGameEvent;
			if (gameEvent != null && gameEvent.Status == DoStatus.Todo)
				return new NextGameModel()
				{
					show = true,
					onClick = onNextGame,
					txtBtn = "立刻去",
                    txtTips = "正在传送至",
                    txtHighlightTips = "\""+gameEvent.GameName+gameEvent.GameHyperlink.serverName+"\"",
				};
			else
				return new NextGameModel()
				{
					show = true,
					onClick = onNextGame,
					txtBtn = "下一局",
					txtTips = skipBalance ? "跳过结算，再来一局" : null,
				};
		}

		/// <summary>
		/// 玩家退出
		/// </summary>
		/// <param name="seatIdx"></param>
		public bool playerExit(int seatIdx)
		{
			// Only unmaps the seat; the user stays in m_UserList, so name lookups still find them.
			return m_JoinedPlayerIdxsDic.Remove(seatIdx);
		}

		/// <summary>
		/// 玩家改变座位
		/// </summary>
		/// <param name="oldSeatIdx"></param>
		/// <param name="newSeatIdx"></param>
		public bool playerChangeSeatIdx(int oldSeatIdx, int newSeatIdx)
		{
			if (m_JoinedPlayerIdxsDic.ContainsKey(oldSeatIdx))
			{
				if (m_JoinedPlayerIdxsDic.ContainsKey(newSeatIdx))
				{
					int oldsv = m_JoinedPlayerIdxsDic[oldSeatIdx];
					int newsv = m_JoinedPlayerIdxsDic[newSeatIdx];
					m_JoinedPlayerIdxsDic[oldSeatIdx] = newsv;
					m_JoinedPlayerIdxsDic[newSeatIdx] = oldsv;
				}
				else
				{
					int v = m_JoinedPlayerIdxsDic[oldSeatIdx];
					m_JoinedPlayerIdxsDic.Remove(oldSeatIdx);
					m_JoinedPlayerIdxsDic[newSeatIdx] = v;
				}
			}
			return false;
		}

		/// <summary>
		/// 清除与自己无关的所有房间玩家为自己作为初始状态.
		/// </summary>
		public void clearOtherPlayersInRoom()
		{
			m_JoinedPlayerIdxsDic.Clear();
			int selfIndex = m_UserList.indexOf(selfName);
			m_JoinedPlayerIdxsDic.Add(m_SeatIdx, selfIndex);
		}

		/// <summary>
		/// Returns the list index of the updated or newly added user.
		/// </summary>
		public int updatePlayerBaseInfo(GameUserInfoMsg msg)
		{
			int index = m_UserList.indexOf(msg.username);

			//玩家不存在则新建一个玩家
			if (index == -1)
			{
				var userInfo = new TCharacterBase()
				{
					m_Name = msg.username
				};
				var roomUser = createUserWithBaseInfo(userInfo);

				roomUser.UpdateByGameUserInfoMsg(msg);
				return m_UserList.add(roomUser);
			}

			m_UserList[index].UpdateByGameUserInfoMsg(msg);
			return index;
		}

		#region 约定俗成

		/// <summary>
		/// Any seat outside 0 to PlayerCount-1, including -1, counts as a viewer.
		/// </summary>
		public bool getIsViewer(int seatIndex)
		{
			return !getIsOnTableSeat(seatIndex);
		}

		public bool getIsOnTableSeat(int seatIndex)
		{
			return seatIndex >= 0 && seatIndex < PlayerCount;
		}

		public bool isViewer
		{
			get { return getIsViewer(m_SeatIdx); }
		}
		/// <summary>
		/// True only for a seated player in a started game whose server-delegate flag is set; a
		/// null self gives false.
		/// </summary>
		public bool isInDelegate
		{
			get
			{
				if (!isViewer && m_GameStarted)
				{
					return self?.m_IsInSvrDelegate == true;
				}
				return false;
			}
		}

		public string selfName { get; private set; }
		public TGameServerBase serverInfo { get; private set; }

		public TMoneyType moneyType { get { return serverInfo.m_MoneyType; } }

		/// <summary>
		/// Counts mapped seats whose character reports IsValid, so blank placeholders do not count.
		/// </summary>
		public int joinedPlayerCount
		{
			get
			{
				int ret = 0;
				foreach (int userIdx in m_JoinedPlayerIdxsDic.Values)
				{
					TGameRoomCharacter gUser = getPlayerInfoByIdx(userIdx);
					if (gUser.IsValid)
						ret++;
				}
				return ret;
			}
		}

		/// <summary>
		/// One name per table seat; empty seats get placeholder entries, so names there may be
		/// empty.
		/// </summary>
		public string[] GetAllPlayersName
		{
			get
			{
				var count = PlayerCount;
				var result = new string[count];
				for (var i = 0; i < count; i++)
				{
					result[i] = getPlayerInfoBySeatIdx(i).m_Name;
				}
				return result;
			}
		}
		/// <summary>
		/// Draws on the whole user list, so viewers and exited users are included; only self and
		/// empty names are dropped.
		/// </summary>
		public string[] otherUsersName
		{
			get
			{
				return Array.FindAll(
					Array.ConvertAll(
						m_UserList.m_List.ToArray(),
						new Converter<TCharacterBase, string>((TCharacterBase user) => { return user.m_Name; })),
					new Predicate<string>((name) => { return name != selfName && !string.IsNullOrEmpty(name); })
				);
			}
		}
		/// <summary>
		/// Unlike otherUsersName, this is limited to table seats.
		/// </summary>
		public string[] otherNotViewerUserNames
		{
			get
			{
				return Array.FindAll(GetAllPlayersName, new Predicate<string>((name) =>
				{
					return name != selfName && !string.IsNullOrEmpty(name);
				}));
			}
		}

		/// <summary>
		/// For a viewer seat this returns a new, unstored blank on each access.
		/// </summary>
		public TGameRoomCharacter self { get { return getPlayerInfoBySeatIdx(m_SeatIdx); } }

		public virtual string CountdownTip
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// seatIndex转换到比Seat值
		/// </summary>
		/// <param name="seatIndex"></param>
		/// <returns></returns>
		public virtual TSeatType SeatIndexToSeatType(int seatIndex)
		{
            return GameImport.getSeatTypeBySeatIdx(seatIndex, m_SeatIdx);
		}

		/// <summary>
		/// 获得指定位置的语音信息
		/// </summary>
		/// <returns>The voice info.</returns>
		/// <param name="seatIndex">Seat index.</param>
		public PlayerVoiceInfo GetVoiceInfo(int seatIndex)
		{
			return getPlayerInfoBySeatIdx(seatIndex).VoiceInfo;
		}

		/// <summary>
		/// Sets the table-seat range used by every seat scan and viewer check in this class.
		/// </summary>
		public int PlayerCount
		{
			get { return TOnlineGameInfos.instance().minPlayerCount; }
		}
		#endregion 约定俗成

		#region 位置类型相关
		/// <summary>
		/// 获取房间的座位模型，默认是4人牌桌。麻将为3人
		/// </summary>
		/// <returns>The room seat model.</returns>
		public static PlayerSeatModel GetRoomSeatModel()
		{
			var model = new PlayerSeatModel()
			{
				seatType = Common.GameSigns.IsMahjoneGame(AppController.GameSign) ? PlayerSeatType.Anticlockwise : PlayerSeatType.Clockwis,
				playerCount = TOnlineGameInfos.instance().minPlayerCount,
			};
			return model;
		}

		/// <summary>
		/// Clears the delegate flag on each table seat; empty seats get blank entries created along
		/// the way.
		/// </summary>
		public void ResetDelegatePlaying()
		{
			for (int i = 0; i < PlayerCount; i++)
			{
				var character = getPlayerInfoBySeatIdx(i);
				if (character != null)
				{
					character.m_IsInSvrDelegate = false;
				}
			}
		}

		#endregion 位置类型 结束
	}
}
