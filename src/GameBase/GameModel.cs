/*
 * Message structs passed through the event queue for a card-game room, and the enums they share.
 * Every top-level struct carries EventQueueMessage except PlayerVoiceInfo. WinInfoModel uses
 * channel game.pdk and all the others use game.base. Several come in model and view pairs with
 * near-identical fields, such as TPlayerReadyMsg and TPlayerReadyViewCmd, or TPlayerRunawayMsg and
 * TPlayerStateChangeViewCmd. Seats are plain int indices, and players are named by user-name
 * strings.
 */
using System;
using System.Collections.Generic;
using Components.Avatar;
using UnityEngine;
using Components;

namespace GameBase
{
    /// <summary>
    /// 改变场次
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TRequestLogoutRoomMsg
    {
        /// <summary>
        /// 哪个房间
        /// </summary>
        public string RoomName;
        /// <summary>
        /// 哪个玩家
        /// </summary>
        public string UserName;
        /// <summary>
        /// 哪个座位
        /// </summary>
        public int SeatIndex;
        /// <summary>
        /// 退出操作
        /// </summary>
        public ExitHallAction Action;
    }

    /// <summary>
    /// View command carrying room name, an unsigned 64-bit multiplier and server name; unlike
    /// TChangeRoomMsg it has no seat.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TChangeRoomViewCmd
    {
        /// <summary>
        /// 房间名字
        /// </summary>
        public string RoomName;

        /// <summary>
        /// 底分
        /// </summary>
        public ulong Multiply;

        /// <summary>
        /// 服务器名字
        /// </summary>
        public string ServerName;
    }

    /// <summary>
    /// 请求换房
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TChangeRoomMsg
    {
        /// <summary>
        /// 房间Id
        /// </summary>
        public string RoomName;
        /// <summary>
        /// 座位ID
        /// </summary>
        public int SeatIndex;
    }

    /// <summary>
    /// A seat move given as two indices, the old one first and then the new one.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TChangeSeatMsg
    {
        /// <summary>
        /// 老的座位ID
        /// </summary>
        public int oldSeatIndex;
        /// <summary>
        /// 新的座位ID
        /// </summary>
        public int newSeatIndex;
    }

    /// <summary>
    /// 心跳消息
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct THeartBeatMsg
    {
        /// <summary>
        /// Status uses the nested HeartBeat.Status type.
        /// </summary>
        public HeartBeat.Status Status;
    }

    /// <summary>
    /// Carries one flag about network delay and nothing else.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdateNetDelyMsg
    {
        /// <summary>
        /// 网络是否延时异常
        /// </summary>
        public bool IsOverTime;
    } 

    /// <summary>
    /// 玩家进来
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerJoinRoomMsg
    {
        /// <summary>
        /// 房间名字
        /// </summary>
        public string roomName;
        /// <summary>
        /// 玩家名字
        /// </summary>
        public string userName;

        /// <summary>
        /// 加入已有房间的位置
        /// </summary>
        public int seatIndex;

        /// <summary>
        /// 是否准备了
        /// </summary>
        public bool isReady;
    }

    /// <summary>
    /// 玩家离开
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerExitRoomMsg 
    {
        /// <summary>
        /// 退出房间玩家所在的方位
        /// </summary>
        public int SeatIndex;
    }

    /// <summary>
    /// 通知界面，剔除某个玩家
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerExitRoomViewCmd 
    {
        /// <summary>
        /// 退出房间玩家所在的方位
        /// </summary>
        public int SeatIndex;
        
        /// <summary>
        /// 是否自己退出
        /// </summary>
        public bool IsSelf;

        /// <summary>
        /// 是否被踢出
        /// </summary>
        public bool IsKickOut;
    }

    /// <summary>
    /// Model-side ready notice holding only a seat; TPlayerReadyViewCmd adds the IsReady state for
    /// the view.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerReadyMsg
    {
        /// <summary>
        /// 准备玩家所在的方位
        /// </summary>
        public int SeatIndex;
    }

    /// <summary>
    /// Because IsReady is carried explicitly, the same command can show a seat becoming ready or
    /// not ready.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerReadyViewCmd 
    {
        /// <summary>
        /// 准备玩家所在的方位
        /// </summary>
        public int SeatIndex;
        /// <summary>
        /// 状态
        /// </summary>
        public bool IsReady;
    }

    /// <summary>
    /// Pairs a seat with a TUserState, the same pair that TPlayerStateChangeViewCmd carries to the
    /// view.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerRunawayMsg
    {
        /// <summary>
        /// 退出房间玩家所在的方位
        /// </summary>
        public int SeatIndex;
        
        /// <summary>
        /// One of dtForceClosed, dtNetErr, dtUserLeaved or dtNormal; an unset field reads as
        /// dtForceClosed (0).
        /// </summary>
        public TUserState State;
    }

    /// <summary>
    /// View counterpart of TPlayerRunawayMsg with the same two fields.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerStateChangeViewCmd
    {
        /// <summary>
        /// 退出房间玩家所在的方位
        /// </summary>
        public int SeatIndex;

        public TUserState State;
    }

    /// <summary>
    /// Keyed by user name, not seat; newValue is the whole new amount, so the receiver replaces the
    /// value instead of adding to it.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerMoneyChangeMsg
    {
        /// <summary>
        /// 玩家名
        /// </summary>
        public string userName;
        /// <summary>
        /// 新的金钱值
        /// </summary>
        public long newValue;
    }

    /// <summary>
    /// Keyed by user name and carries the player's new TGrade.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerUpgradeMsg
    {
        /// <summary>
        /// 玩家名
        /// </summary>
        public string userName;
        /// <summary>
        /// 新的等级
        /// </summary>
        public TGrade newGrade;
    }

    /// <summary>
    /// Broadcast form of a delegate change: seat plus flag, with no room name, unlike
    /// TRequestDelegateMsg.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerDelegateMsg
    {
        /// <summary>
        /// 哪个座位
        /// </summary>
        public int SeatIndex;
        /// <summary>
        /// 是否托管
        /// </summary>
        public bool IsDelegate;
    }

    /// <summary>
    /// 请求托管
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TRequestDelegateMsg
    {
        /// <summary>
        /// 哪个房间
        /// </summary>
        public string RoomName;
        /// <summary>
        /// 哪个座位
        /// </summary>
        public int SeatIndex;
        /// <summary>
        /// 是否托管
        /// </summary>
        public bool IsDelegate;
    }
    /// <summary>
    /// Names the returning player by both seat and user name.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TPlayerComebackMsg
    {
        /// <summary>
        /// 哪个座位
        /// </summary>
        public int SeatIndex;

        /// <summary>
        /// 玩家名
        /// </summary>
        public string UserName;
    }

    /// <summary>
    /// Carries the full character list in one message; a struct created without setting it holds
    /// null.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdateAllPlayerInfoMsg
    {
        /// <summary>
        /// 所有玩家信息
        /// </summary>
        public List<TGameRoomCharacter> Characters;
    }

    /// <summary>
    /// Base info for a single player as a GameUserInfoMsg.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdatePlayerBaseInfoMsg
    {
        /// <summary>
        /// 玩家的基本信息
        /// </summary>
        public GameUserInfoMsg Character;
    }

    /// <summary>
    /// Consortia info for one player, matched by user name.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdatePlayerConsortiaMsg
    {
        /// <summary>
        /// 玩家名字
        /// </summary>
        public string userName;

        /// <summary>
        /// 玩家的公会信息
        /// </summary>
        public TConsortiaInfo ConsortiaInfo;
    }

    /// <summary>
    /// The avatar Start, Item and End messages share the player's name as their key.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdatePlayerAvatarStartMsg
    {
        /// <summary>
        /// Spelled userName in lower camel case, while the Item message uses UserName.
        /// </summary>
        public string userName;
    }

    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdatePlayerAvatarItemMsg
    {
        public string UserName;
        /// <summary>
        /// A single AvatarItem, so several items take several messages.
        /// </summary>
        public AvatarItem Item;
    }

    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdatePlayerAvatarEndMsg
    {
        public string userName;
    }

    /// <summary>
    /// Trash-talk chat entry with the sender's name, seat, text, relative view seat, sex, region
    /// and ban flag.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TTrashTalkInfo
    {
        /// <summary>
        /// The sender's name.
        /// </summary>
        public string srcName;
        /// <summary>
        /// 聊天发送者座位号(本地)
        /// </summary>
        public int serverSeatIndex;
        /// <summary>
        /// The chat text.
        /// </summary>
        public string content;
        /// <summary>
        /// 聊天发送者(相对于己方的位置, 西对面)
        /// </summary>
        public TSeatType viewSeat;
        /// <summary>
        /// 发送者性别，区分男女声
        /// </summary>
        public TSex sex;
        /// <summary>
        /// The sender's region id as a string.
        /// </summary>
        public string regionId;
        public bool isBan;//禁言
    }

    /// <summary>
    /// 更新游戏记录
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TGameHistoryMsg
    {
        /// <summary>
        /// 开局作为历史或行局显示
        /// </summary>
        public bool IsInHistory;
    }

    /// <summary>
    /// 游戏开始消息
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TGameStartMsg
    {
        /// <summary>
        /// 本局庄家
        /// </summary>
        public int MakerSeatIdx;

        /// <summary>
        /// 抢庄比赛滴BOSS时间长度(毫秒)
        /// </summary>
        public int MsMaxBetTime;

        /// <summary>
        /// The Ms prefix matches MsMaxBetTime, which is documented in milliseconds.
        /// </summary>
        public int MsMaxPlayingCardTime;
        /// <summary>
        /// 游戏定死了的结束时间
        /// </summary>
        public int MsOverTime;
    }

    /// <summary>
    /// View command for game start: server room id, history-or-live flag and dealer seat.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TGameStartViewCmd
    {
        /// <summary>
        /// 服务器的房间ID
        /// </summary>
        public string ServerId;

        /// <summary>
        /// 开局作为历史或行局显示
        /// </summary>
        public bool IsInHistory;

        /// <summary>
        /// 庄家位置
        /// </summary>
        public int DealerSeatIndex;
    }

    /// <summary>
    /// Tax for this round as an int.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TGameTaxMsg
    {
        /// <summary>
        /// 本局抽水
        /// </summary>
        public int Tax;
    }

    /// <summary>
    /// Winnings as an array of long values; null unless assigned.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TGameWinMoneyInfoMsg
    {
        public long[] moneyInfos;
    }

    /// <summary>
    /// 请求退出房间
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TRequestExitRoomMsg
    {
        public bool OverrideExitAction; // 忽略该游戏的默认退出行为，使用Action指定的退出方式
        public ExitHallAction Action;
    }

    /// <summary>
    /// 请求开始游戏
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TRequestStartGameMsg
    {
        /// <summary>
        /// 房间ID
        /// </summary>
        public string RoomName;

        /// <summary>
        /// 是哪个座位请求开始游戏
        /// </summary>
        public int SeatIndex;
    }

    /// <summary>
    /// 请求聊天
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TRequestChatMsg
    {
        /// <summary>
        /// 房间Id
        /// </summary>
        public string RoomName;

        /// <summary>
        /// The chat recipient's user name.
        /// </summary>
        public string DestUserName;

        /// <summary>
        /// 聊天内容
        /// </summary>
        public string Content;
    }

    /// <summary>
    /// Room error text with a flag that says whether a reconnect is possible.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TRoomErrorMsg
    {
        public string Error;

        /// <summary>
        /// When true, the receiver may reconnect after this error.
        /// </summary>
        public bool IsReconnectable;
    }

    /// <summary>
    /// Countdown for one seat in milliseconds, with the flags UsedBank and Peace.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdatePlayerCountdownMsg
    {
        /// <summary>
        /// 哪个座位
        /// </summary>
        public int SeatIndex;
        /// <summary>
        /// 要显示的时间(毫秒)
        /// </summary>
        public int CountdownTimeMs;
        
        public bool UsedBank;
        public bool Peace;
    }
    /// <summary>
    /// Remaining time for one seat in milliseconds; NeedEffect asks for an extra visual effect.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdateRemainOperationTimeMsg
    {
        /// <summary>
        /// 哪个座位
        /// </summary>
        public int SeatIndex;
        /// <summary>
        /// 剩余时间(毫秒)
        /// </summary>
        public int RemainTimeMs;
        
        public bool NeedEffect;
    }

    /// <summary>
    /// Holds only the total operation time, with no seat field.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdateTotalOperationTimeMsg
    {
        public int TotalOperationTime;
    }

    /// <summary>
    /// 更新玩家排队状态，该玩家是自己时，显示排队界面
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdateSelfQueueMsg
    {
        /// <summary>
        /// True while the player is in the queue.
        /// </summary>
        public bool IsQueue;
        
        /// <summary>
        /// Level of the queued room, as an unsigned int.
        /// </summary>
        public uint RoomLevel;
    }

    /// <summary>
    /// Request form holding only the queue flag, with no room level.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TRequestQueueMsg
    {
        public bool IsQueue;
    }

    /// <summary>
    /// Seat index of the active player.
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TUpdateActivePlayerMsg
    {
        public int SeatIndex;
    }

    /// <summary>
    /// Serializable and carries no EventQueueMessage, so it is plain data rather than a queued
    /// message.
    /// </summary>
    [Serializable]
    public struct PlayerVoiceInfo
    {
        public TSex sex;
        public TRegion region;
    }

    /// <summary>
    /// 等待游戏开始消息
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TWaitingGameStartMsg
    {
        public bool MustCountdown;
        /// <summary>
        /// Countdown length in milliseconds, paired with MustCountdown.
        /// </summary>
        public int CountdownTimeMs;
    }

    /// <summary>
    /// 游戏ID
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TGameIdMsg
    {
        /// <summary>
        /// Game id as a string.
        /// </summary>
        public string gameId;
    }

    /// <summary>
    /// 请求重连房间
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.base")]
    public struct TRequestReconnectRoomMsg
    {
        /// <summary>
        /// Host address and port used to reconnect to the room.
        /// </summary>
        public string ip;
        public int port;
    }

    /// <summary>
    /// 结算信息
    /// </summary>
    [EventQueueMessage("", "game", Channel="game.pdk")]
    public struct WinInfoModel
    {
        /// <summary>
        /// Per-player result row inside WinInfoModel; the nested User itself has no queue
        /// attribute.
        /// </summary>
        public struct User
        {
            public string name;
            public TSex sex;
            public AvatarItemSet avatar;
            public long money;
            public int fan;
            public long win;
        }

        /// <summary>
        /// One User entry per player; null unless assigned.
        /// </summary>
        public User[] users;
        /// <summary>
        /// Tax for the round.
        /// </summary>
        public int tax;
        public bool selfWin;
        public bool trustOldMoney;
        public bool hideMoney;
    }

    /// <summary>
    /// 退出大厅后的去向
    /// </summary>
    public enum ExitHallAction
    {
        /// <summary>
        /// None is declared last, so the default value 0 is ToRoom, not None.
        /// </summary>
        ToRoom,
        ToHome,
        ToWuxingStore,
        None,
    }

    public enum TSex
    {
        /// <summary>
        /// sxFemale is 0, so an unset TSex field reads as female, not unknown.
        /// </summary>
        sxFemale,
        sxMale,
        sxUnknown,
    }

    public enum TUserState
    {
        /// <summary>
        /// Value 0 is dtForceClosed, so a default-initialised state reads as force-closed rather
        /// than dtNormal.
        /// </summary>
        dtForceClosed,
        dtNetErr,
        dtUserLeaved,
        dtNormal,
    }

    public enum TMoneyType
    {
        /// <summary>
        /// mtNone is 0, the default for an unset field.
        /// </summary>
        mtNone,
        mtSand,
        mtChip,
        mtCoins,
    }

    public enum TChatType
    {
        /// <summary>
        /// ctCommon is 0, the default for an unset field.
        /// </summary>
        ctCommon,
        ctSystem,
        ctConsortia,
        ctGroup,
        ctFans,
        ctFriend,
        ctTrashTalk,
    }

    public enum TGuideMessageType
    {
        /// <summary>
        /// gmNone is 0, the default for an unset field.
        /// </summary>
        gmNone,
        gmSand,
        gmChips,
        gmLock,
        gmInGame,
        gmNextScenes,
        gmRechargeGuide,
    }
}
