/*
 * Turns incoming room messages into updates of a shared RoomCommDataBase and into models for the
 * view, and fills outgoing requests with the current room name, seat and user before passing them
 * on. The owner wires the class through delegate fields: pushToView must be set before any
 * PushToView call. PushMsgToSendQueue forwards a message only when both pushToView and PushToComm
 * are set, and then sends it to the view first and to the communication side second. initCommData
 * must run before the handlers, because most of them read m_CommDataBase without a null check. A
 * derived class can change behaviour through the virtual handlers and hooks such as IsOldServer
 * and DontQuitOnExitMsg. A rate-limited urge feature sends a trash-talk item and sometimes plays a
 * delayed simulated reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.GameModel;
using Common.GameModel.Flag;
using Common.GameModel.View;
using Components;
using Components.Avatar;
using Components.Cinematics;
using static Components.ConfirmationBox;
using Components.Game.View;
using Components.HurryUp;
using Components.UserStoreInfo;
using GameBase;
using PokerGames.SDH.Room.View.SwitchByGameType;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace GameBase
{
    /// <summary>
    /// Holds no rules of its own beyond bookkeeping: most handlers either edit m_CommDataBase,
    /// forward a message, or both, and the view and comm sides are reached only through the
    /// delegate fields below.
    /// </summary>
    public class RoomControllerBase //以后所有都是这个类
    {
        //首先是和chatContri对应的
        protected RoomCommDataBase m_CommDataBase;
        /// <summary>
        /// Time.time at the last game start; RecordGameTime subtracts it from the time at balance,
        /// so a start at 120.0 and a balance at 305.5 record 185.5 seconds.
        /// </summary>
        protected float m_gameStartTime;
        //View
        public Action<ViewModel> pushToView;

        /// <summary>
        /// Invoked only through ?., so it may stay unset.
        /// </summary>
        public Action<object> PushToModel;

        /// <summary>
        /// Called here only by PushMsgToSendQueue, which skips the whole message, view push
        /// included, when this or pushToView is null.
        /// </summary>
        public Action<object> PushToComm;

        public Func<List<string>, bool> PushToCommRaw;
        
        public Action OnBalanceFinish;

        public Action ReturnToHome;

        public Action StartNextGame;

        /// <summary>
        /// Where the own seat goes on exit; starts as ToHome and is replaced by
        /// requireExitGameRoom, by didReceiveRequestExitRoom when the message asks to override, and
        /// by the low-balance check in didReceivePlayerExitRoom.
        /// </summary>
        protected ExitHallAction m_exitAction = ExitHallAction.ToHome;

        /// <summary>
        /// Invoked by ExitRoom without a null check, so it must be set before the own player can
        /// leave.
        /// </summary>
        public Action<ExitHallAction> OnExitHall;

        /// <summary>
        /// When set and returning true, the own-seat exit handler returns early and shows no
        /// dialog.
        /// </summary>
        public Func<bool> IsExistRechargeGuide;
        
        /// <summary>
        /// Enabled when the own seat plays or passes and disabled by restartGame; its Wait and
        /// Reset calls return a model to push, or null.
        /// </summary>
        readonly CameraGameWaitOtherPlay _waitOtherPlayCamera = new CameraGameWaitOtherPlay();

        /// <summary>
        /// When true, each countdown entry is adjusted by ProcessOldCountdownMsg before the local
        /// delay is subtracted.
        /// </summary>
        protected virtual bool IsOldServer => false;

        /// <summary>
        /// Time.realtimeSinceStartup of the last urge that was sent; starting at -1, the first urge
        /// passes once more than 8.65 seconds have gone by since startup.
        /// </summary>
        private float lastSendTime = -1;
        /// <summary>
        /// Urges closer together than this are refused: with lastSendTime at 100.0, a try at 109.0
        /// is refused and one at 109.7 is sent.
        /// </summary>
        private const float MinSendIntervalInSecond = 9.65f;
        /// <summary>
        /// Compared against Random.value in [0,1), so about this share of sent urges start a
        /// simulated reply.
        /// </summary>
        private const float ReplyProbability = 0.3f;
        /// <summary>
        /// Seconds SimulateReplyCO waits before playing the reply.
        /// </summary>
        private const float ReplyDelayInSecond = 4.28f;
        
        public virtual void ReInitScene()
        {
        }

        /// <summary>
        /// This overload always uses block mode; the two-argument one lets chat and trash talk pass
        /// false.
        /// </summary>
        public void PushToView(object msg)
        {
            pushToView(new ViewModel { modelData = msg, isBlockMode = true });
        }
        
        public void PushToView(object msg, bool isBlockMode)
        {
            pushToView(new ViewModel { modelData = msg, isBlockMode = isBlockMode });
        }

        [Obsolete("选择使用 PushToView 或 PushToComm")]
        protected void PushMsgToSendQueue(object Msg)
        {
            if (pushToView != null && PushToComm != null)
            {
                PushToView(Msg);
                PushToComm(Msg);
            }
        }

        public virtual void init(bool isSingleGame)
        {
            var evt = new SwitchByGameTypeModel
                {GameType = Common.GameSigns.Parse(AppController.GameSign)};
            PushToView(evt);
        }

        public virtual void onGameStarted(TGameStartMsg msg)
        {
        }

        /// <summary>
        /// Seeds the room data from the hall data only when both are non-null; a null data is still
        /// stored as is.
        /// </summary>
        public void initCommData(RoomCommDataBase data, HallCommDataBase refHallData = null)
        {
            if (data != null && refHallData != null)
            {
                data.initWithHallDataBase(refHallData);
            }

            m_CommDataBase = data;
        }

        public void didReceiveGameId(TGameIdMsg msg, long receiveTimeTicks)
        {
            m_CommDataBase.m_GameID = msg.gameId;
        }

        /// <summary>
        /// Unknown user names are ignored. Only chip rooms store the new value and reset m_WonChip
        /// to zero, but coin rooms also get the seat's view refreshed as Playing.
        /// </summary>
        public void didReceivePlayerMoneyChange(TPlayerMoneyChangeMsg msg, long receiveTimeTicks)
        {
            var toUpate = m_CommDataBase.getPlayerInfoByName(msg.userName);
            if (toUpate != null)
            {
                switch (m_CommDataBase.moneyType)
                {
                    case TMoneyType.mtCoins:
                        break;
                    case TMoneyType.mtChip:
                        toUpate.SetWuxingInGame(msg.newValue);
                        toUpate.m_WonChip = 0;

                        break;
                }

                var seatIdx = m_CommDataBase.getSeatIdx(toUpate.m_Name);
                var evt = m_CommDataBase.GetPlayerModel(seatIdx, PlayerModel.Status.Playing);
                PushToView(evt);
            }
        }

        public void didReceiveUpdatePlayerBaseInfo(TUpdatePlayerBaseInfoMsg msg, long receiveTimeTicks)
        {
            m_CommDataBase.updatePlayerBaseInfo(msg.Character);
            RefreshUserViewOnReceiveMsg(msg);
        }

        /// <summary>
        /// The -1 check and the viewer check keep absent players and viewers out of the view.
        /// </summary>
        public virtual void RefreshUserViewOnReceiveMsg(TUpdatePlayerBaseInfoMsg msg)
        {
            var srcSeatIdx = m_CommDataBase.getSeatIdx(msg.Character.username);
            if (srcSeatIdx != -1 && !m_CommDataBase.getIsViewer(srcSeatIdx))
            {
                PushToView(m_CommDataBase.GetPlayerModel(srcSeatIdx));
            }
        }

        public virtual void didReceiveDressExpired(TDressExpiredMessage msg, long receiveTimeTicks)
        {
        }

        /// <summary>
        /// Refreshes a seat's view after an avatar change, only for a player found by name who is
        /// not a viewer.
        /// </summary>
        public void didReceivePlayerAvatarEnd(TUpdatePlayerAvatarEndMsg msg, long receiveTimeTicks)
        {
            var comingPlayer = m_CommDataBase.getPlayerInfoByName(msg.userName);
            if (comingPlayer != null)
            {
                var srcSeatIdx = m_CommDataBase.getSeatIdx(comingPlayer.m_Name);
                if (!m_CommDataBase.getIsViewer(srcSeatIdx))
                    PushToView(m_CommDataBase.GetPlayerModel(srcSeatIdx));
            }
        }

        public void didReceivePlayerConsortiaInfo(TUpdatePlayerConsortiaMsg msg, long receiveTimeTicks)
        {
            var toUpate = m_CommDataBase.getPlayerInfoByName(msg.userName);
            toUpate?.SetConsortiaInfoInGame(msg.ConsortiaInfo);
        }

        public void didReceiveTotalOperationTime(TUpdateTotalOperationTimeMsg msg, long receiveTimeTicks)
        {
            m_CommDataBase.m_Ms_TotalOperationTime = msg.TotalOperationTime;
        }

        /// <summary>
        /// The own seat index is moved before playerChangeSeatIdx, so the room data and the full
        /// rebuild below already use the new value.
        /// </summary>
        public void didReceiveChangeSeat(TChangeSeatMsg msg, long receiveTimeTicks)
        {
            if (msg.oldSeatIndex == m_CommDataBase.m_SeatIdx)
            {
                m_CommDataBase.m_SeatIdx = msg.newSeatIndex;
            }

            m_CommDataBase.playerChangeSeatIdx(msg.oldSeatIndex, msg.newSeatIndex);
            processUpdateAllUserInfos();
        }

        /// <summary>
        /// Walks seats 0 to minPlayerCount-1, sends the deepCopy results of occupied seats together
        /// in one TUpdateAllPlayerInfoMsg, then pushes a model for every seat in that range, empty
        /// ones included.
        /// </summary>
        protected virtual void processUpdateAllUserInfos()
        {
            var chList = new List<TGameRoomCharacter>();
            for (var i = 0; i < TOnlineGameInfos.instance().minPlayerCount; i++)
            {
                var pinfo = m_CommDataBase.getPlayerInfoBySeatIdx(i);
                if (pinfo != null)
                    chList.Add(pinfo.deepCopy() as TGameRoomCharacter);
            }

            PushMsgToSendQueue(new TUpdateAllPlayerInfoMsg {Characters = chList});
            for (int i = 0; i < TOnlineGameInfos.instance().minPlayerCount; i++)
            {
                PushToView(m_CommDataBase.GetPlayerModel(i));
            }
        }

        /// <summary>
        /// Seat indexes outside 0..minPlayerCount-1 and empty seats are dropped; otherwise the
        /// remaining time is stored and the message forwarded unchanged.
        /// </summary>
        public void updateRemainOperationTimeInfo(TUpdateRemainOperationTimeMsg msg, long receiveTimeTicks)
        {
            if (msg.SeatIndex >= 0 && msg.SeatIndex < TOnlineGameInfos.instance().minPlayerCount)
            {
                var pinfo = m_CommDataBase.getPlayerInfoBySeatIdx(msg.SeatIndex);
                if (pinfo != null)
                {
                    pinfo.m_RemainOperationTime = msg.RemainTimeMs;
                    PushMsgToSendQueue(msg);
                }
            }
        }

        public virtual void didReceiveUpdateAllPlayerCountdown(TUpdateAllPlayerCountdownMsg msg,
            long receiveTimeTicks)
        {
            // Milliseconds since the message arrived, subtracted from each countdown so the shown
            // time matches the local clock.
            var passedTimeMs = (int) SysImport.ticksRoundToMilliseconds(DateTime.Now.Ticks - receiveTimeTicks);
            for (var i = 0; i < msg.Countdowns.Length; i++)
            {
                var cdMsg = msg.Countdowns[i];
                if ((cdMsg.SeatIndex >= 0) &&
                    (cdMsg.SeatIndex < TOnlineGameInfos.instance().minPlayerCount))
                {
                    if (IsOldServer)
                    {
                        ProcessOldCountdownMsg(ref cdMsg);
                    }

                    // Bank-use entries are not forwarded. Others lose the local delay and are
                    // clamped at zero: received 300 ms ago, a 15000 ms countdown becomes 14700 and
                    // a 200 ms one becomes 0.
                    if (!cdMsg.UsedBank)
                    {
                        cdMsg.CountdownTimeMs -= passedTimeMs;
                        if (cdMsg.CountdownTimeMs < 0)
                            cdMsg.CountdownTimeMs = 0;
                        // Writes the adjusted cdMsg back into msg.Countdowns so the array holds
                        // the same values that were sent.
                        msg.Countdowns[i] = cdMsg;
                        PushMsgToSendQueue(cdMsg);
                    }
                }
            }
        }

        /// <summary>
        /// A bank-use entry subtracts its time from the player's remaining bank, clamped at zero. A
        /// positive normal countdown gets the remaining bank added, capped at msTimeBankSpan: a
        /// 10000 ms countdown with 25000 ms remaining and a 20000 ms span becomes 30000 ms. Zero or
        /// negative countdowns and empty seats are left as they are.
        /// </summary>
        protected void ProcessOldCountdownMsg(ref TUpdatePlayerCountdownMsg msg)
        {
            var pinfo = m_CommDataBase.getPlayerInfoBySeatIdx(msg.SeatIndex);
            if (pinfo != null)
            {
                if (msg.UsedBank)
                {
                    pinfo.m_RemainOperationTime -= msg.CountdownTimeMs;
                    if (pinfo.m_RemainOperationTime < 0)
                        pinfo.m_RemainOperationTime = 0;
                }
                else
                {
                    if (msg.CountdownTimeMs > 0)
                    {
                        var newTime = TOnlineGameInfos.instance().msTimeBankSpan;
                        var remainTime = pinfo.m_RemainOperationTime;
                        if (remainTime > newTime)
                            remainTime = newTime;
                        msg.CountdownTimeMs += remainTime;
                    }
                }
            }
        }

        public void didReceiveChat(Components.Chat.Responses.ChatInRoom info, long receiveTimeTicks)
        {
            processChat(info.info);
        }

        /// <summary>
        /// Resolves source and destination names to server seat and view indexes when present, then
        /// splits trash-talk items from plain chat.
        /// </summary>
        protected void processChat(TChatInfo info)
        {
            if (!string.IsNullOrEmpty(info.m_SrcName))
            {
                info.m_SrcSeatIndex = m_CommDataBase.getSeatIdx(info.m_SrcName);
                info.m_SrcViewIndex = (int) m_CommDataBase.SeatIndexToSeatType(info.m_SrcSeatIndex);
            }

            if (!string.IsNullOrEmpty(info.m_DestName))
            {
                info.m_DestSeatIndex = m_CommDataBase.getSeatIdx(info.m_DestName);
                info.m_DestViewIndex = (int) m_CommDataBase.SeatIndexToSeatType(info.m_DestSeatIndex);
            }

            //增值道具：玩家打字变成不停的切换表情
            if (TGameChat.TryParseTrashTalk(info, out TTrashTalkInfo talkInfo))
            {
                // Trash talk carries its own server seat; for an empty seat getSex and getRegion
                // fall back to female and a new TRegion.
                int serverSeatIdx = talkInfo.serverSeatIndex;
                talkInfo.viewSeat = m_CommDataBase.SeatIndexToSeatType(serverSeatIdx);
                talkInfo.sex = getSex(serverSeatIdx);
                talkInfo.regionId = getRegion(serverSeatIdx).regionID;
                PushToView(talkInfo, isBlockMode:false);
                PushToModel?.Invoke(talkInfo);
                // When the item equals the urge id, a HurryUpModel is also sent, aimed at the seat
                // whose countdown is running.
                if (talkInfo.content.Equals(UrgeTrashTalkId()))
                {
                    var model = new HurryUpModel();
                    model.seat = talkInfo.viewSeat;
                    model.isFromTrashTalk = true;
                    model.beUrgedSeat = m_CommDataBase.CurrentPokerCountdownSeatType;
                    model.lastPlayerViewIndex = m_CommDataBase.PlayerCount - 1;
                    PushMsgToSendQueue(model);
                }
            }
            else
            {
                // Every plain chat is stored, even one that is not shown.
                m_CommDataBase.m_ChatList.add(info);
                bool pushToView = true;
                // Common chat from a viewer seat is hidden; system and other chat types always
                // show.
                if (info.m_Type == TChatType.ctCommon)
                {
                    pushToView = !m_CommDataBase.getIsViewer(info.m_SrcSeatIndex);
                }

                if (pushToView)
                {
                    PushToView(info, false);
                    PushToModel?.Invoke(info);
                }

                // A sender-less message with exactly this text also pushes a ban marker to the
                // view.
                if (string.IsNullOrEmpty(info.m_SrcName) &&
                    info.m_Content == "对不起，游戏过程中聊天功能关闭")
                {
                    PushToView(new TTrashTalkInfo() {isBan = true }, isBlockMode: false);
                }
            }
        }

        public virtual void didReceiveGameTax(TGameTaxMsg msg, long receiveTimeTicks)
        {
            m_CommDataBase.serverInfo.m_Tax = msg.Tax;

            // Analytics are skipped during replay.
            if (!AppController.Instance.IsReplay)
            {
                GAImportBase.GameTax(m_CommDataBase.serverInfo.safeId, msg.Tax);
            }
        }
        
        /// <summary>
        /// When the join names another room or seat than the stored ones and it is the own user,
        /// the own room and seat are switched first, which clears other players. The joining player
        /// is then recorded and its ready flag, normal state and Joined model are pushed.
        /// getPlayerInfoByName is dereferenced directly, so playerJoined must make the name
        /// findable.
        /// </summary>
        public virtual void didReceivePlayerJoinRoom(TPlayerJoinRoomMsg msg, long receiveTimeTicks)
        {
            var selfInfo = m_CommDataBase.getPlayerInfoBySeatIdx(m_CommDataBase.m_SeatIdx);
            if (!SysImport.strIsEqualIgnoreCase(msg.roomName, m_CommDataBase.m_RoomName) || (msg.seatIndex != selfSeatIdx))
            {
                if (SysImport.strIsEqualIgnoreCase(msg.userName, m_CommDataBase.selfName))
                {
                    //keep all the player's info.
                    changePlayerRoomInfo(msg.roomName, msg.seatIndex, receiveTimeTicks);
                }
            }

            m_CommDataBase.playerJoined(msg.seatIndex, msg.userName);
            m_CommDataBase.getPlayerInfoByName(msg.userName).m_Ready = msg.isReady;

            PushMsgToSendQueue(new TPlayerReadyViewCmd {SeatIndex = msg.seatIndex, IsReady = msg.isReady});
            PushMsgToSendQueue(new TPlayerStateChangeViewCmd {SeatIndex = msg.seatIndex, State = TUserState.dtNormal});
            PushToView(m_CommDataBase.GetPlayerModel(msg.seatIndex, PlayerModel.Status.Joined));
        }

        /// <summary>
        /// Clears other players and restarts before moving the own seat; the assignment inside the
        /// call sets m_SeatIdx before playerChangeSeatIdx runs with old and new index. The view
        /// hears of the move only when the room name changed, compared ignoring case.
        /// </summary>
        protected void changePlayerRoomInfo(string newRoomName, int seatIdx, long receivedTimeTicks)
        {
            // update data.
            m_CommDataBase.clearOtherPlayersInRoom();
            m_CommDataBase.restartGame();
            var oldserName = m_CommDataBase.m_RoomName;
            var oldSeatIdx = m_CommDataBase.m_SeatIdx;
            m_CommDataBase.m_RoomName = newRoomName;
            m_CommDataBase.playerChangeSeatIdx(oldSeatIdx, m_CommDataBase.m_SeatIdx = seatIdx);

            // update view.
            if (!SysImport.strIsEqualIgnoreCase(oldserName, newRoomName))
            {
                var msg = new TChangeRoomViewCmd
                {
                    ServerName = m_CommDataBase.serverInfo.m_ServerName,
                    Multiply = m_CommDataBase.serverInfo.m_Multiple,
                    RoomName = newRoomName
                };
                PushMsgToSendQueue(msg);
                PushToModel?.Invoke(msg);
            }
        }

        /// <summary>
        /// For the own seat, the exit can be suppressed by DontQuitOnExitMsg or an open recharge
        /// guide. Other seats get a Quitted model before their data is removed, so the model is
        /// built while their info still exists.
        /// </summary>
        public virtual void didReceivePlayerExitRoom(TPlayerExitRoomMsg msg, long receiveTimeTicks)
        {
            if (msg.SeatIndex == m_CommDataBase.m_SeatIdx)
            {
                //case game from wo say opreation vs
                if (DontQuitOnExitMsg())
                    return;
                //场合禁止 弹框
                if (IsExistRechargeGuide != null && IsExistRechargeGuide())
                {
                    return;
                }
                
                var isToWuxCenter = false;
                var isSingle = AppController.Instance.EnterRoomType == RoomType.NORMAL;
                // Strict test in NORMAL rooms only: m_LeastMoney 500 with 300 chips opens the box,
                // 500 chips does not.
                if (m_CommDataBase.serverInfo.m_LeastMoney > m_CommDataBase.self.m_Chip && isSingle)
                {
                    isToWuxCenter = true;
                    m_exitAction = ExitHallAction.ToWuxingStore;
                }
                
                if (isToWuxCenter)
                {
                    // The least-money figure shown in the box comes from the server copy.
                    var cpserver = requireCloneCurServer();
                    var description = string.Format("您的悟性值已不足,你至少需要{0}悟性值继续游戏,请使用悟性道具或选择低难度区域游戏。", cpserver.m_LeastMoney);
                    ConfirmationBox.ShowMessage(description, (yes, obj) =>
                    {
                        ExitRoom(yes ? ExitHallAction.ToWuxingStore : ExitHallAction.ToHome);
                    }, ConfirmationBoxButtons.YesNo, "加悟性", "退出",
                        buttonLayoutType: ButtonLayoutType.OKButtonOnRight);
                }
                else
                {
                    ExitRoom(m_exitAction);
                }
            }

            else
            {
                PushToView(m_CommDataBase.GetPlayerModel(msg.SeatIndex, PlayerModel.Status.Quitted));
                m_CommDataBase.playerExit(msg.SeatIndex);
            }
        }

        /// <summary>
        /// Analytics sign-out happens only for NORMAL rooms; the room avatar is removed before
        /// OnExitHall hands control away.
        /// </summary>
        void ExitRoom(ExitHallAction exitAction)
        {
            if (AppController.Instance.EnterRoomType == RoomType.NORMAL)
            {
                GAImportBase.SignOut(m_CommDataBase.serverInfo.safeId);
            }

            RoomPlayerAvatar.Remove();
            OnExitHall(exitAction);
        }

        
        protected virtual bool DontQuitOnExitMsg()
        {
            return false;
        }

        /// <summary>
        /// Only stores the action when asked; the exit itself waits for didReceivePlayerExitRoom.
        /// </summary>
        public void didReceiveRequestExitRoom(TRequestExitRoomMsg msg, long receiveTimeTicks)
        {
            if(msg.OverrideExitAction)
            { 
                m_exitAction = msg.Action;
            }
        }

        public void didReceiveBindingReturnGoldInfo(TBindingReturnGoldInfo returnInfo, long receiveTimeTicks)
        {
            PushMsgToSendQueue(returnInfo);
        }

        public void didReceiveWaitingToStartGame(TWaitingGameStartMsg msg, long receiveTimeTicks)
        {
            PushMsgToSendQueue(msg);
        }

        /// <summary>
        /// Follows changePlayerRoomInfo but always notifies, and the old room name is read before
        /// it is overwritten so the system chat can name both rooms.
        /// </summary>
        public virtual void didReceiveChangeRoom(TChangeRoomMsg msg, long receiveTimeTicks)
        {
            m_CommDataBase.clearOtherPlayersInRoom();
            m_CommDataBase.restartGame();
            var oldRoomName = m_CommDataBase.m_RoomName;

            var newRoomName = msg.RoomName;
            m_CommDataBase.m_RoomName = newRoomName;
            var oldSeatIndex = m_CommDataBase.m_SeatIdx;
            var newSeatIndex = msg.SeatIndex;
            m_CommDataBase.m_SeatIdx = newSeatIndex;
            m_CommDataBase.playerChangeSeatIdx(oldSeatIndex, newSeatIndex);
            // Goes through processChat, so the line is stored in m_ChatList and shown; without
            // sender or destination names no seat lookup happens.
            processChat(new TChatInfo
                {m_Content = string.Format(GameMsgBase.csChangeRoomDesc, oldRoomName, newRoomName),
                    m_Type = TChatType.ctSystem, m_ReceivedTimeTicks = receiveTimeTicks});
            var eventMsg = new TChangeRoomViewCmd
            {
                ServerName = m_CommDataBase.serverInfo.m_ServerName,
                Multiply = m_CommDataBase.serverInfo.m_Multiple, RoomName = newRoomName
            };
            PushMsgToSendQueue(eventMsg);
            PushToModel?.Invoke(eventMsg);
        }

        public virtual void didReceiveGameHistory(TGameHistoryMsg msg, long receiveTimeTicks)
        {
            // This flag is later sent with TGameStartViewCmd and to the start and game-time
            // analytics.
            m_CommDataBase.m_IsInGameHistroy = msg.IsInHistory;
            PushMsgToSendQueue(msg);
        }

        public void pushDataList(List<string> dataLst, long timeTicks)
        {
        }

        public virtual void updateActivePlayer(TUpdateActivePlayerMsg msg, long receiveTimeTicks)
        {
            WaitOtherUser(msg);
        }

        /// <summary>
        /// Skipped for the own seat, and for view seat sit2 when GameSign is "3DSITUAN"; otherwise
        /// the camera may return a model to push.
        /// </summary>
        protected void WaitOtherUser(TUpdateActivePlayerMsg msg)
        {
            if (msg.SeatIndex == selfSeatIdx)
            {
                return;
            }

            var viewIdx = ServerSeatIdxToViewIdx(msg.SeatIndex);

            if (viewIdx == TSeatType.sit2 && AppController.GameSign == "3DSITUAN")
                return;
            var model = _waitOtherPlayCamera.Wait((int) viewIdx);
            if (model != null)
                PushToView(model);
        }

        /// <summary>
        /// A play on the own seat re-enables waiting for others, and a play on any seat resets the
        /// current wait.
        /// </summary>
        protected void OutCardHook(int serverSeatIndex)
        {
            if (serverSeatIndex == selfSeatIdx)
            {
                _waitOtherPlayCamera.SetEnable(true);
            }

            ResetWaitOtherUser();
        }

        /// <summary>
        /// Matches OutCardHook step for step, for passes.
        /// </summary>
        protected void PassCardHook(int serverSeatIndex)
        {
            if (serverSeatIndex == selfSeatIdx)
            {
                _waitOtherPlayCamera.SetEnable(true);
            }

            ResetWaitOtherUser();
        }

        /// <summary>
        /// Reset runs before the optional disable, so a running wait is closed in the view even
        /// when waiting is then turned off.
        /// </summary>
        protected void ResetWaitOtherUser(bool disableWaitOtherUserNext = false)
        {
            var model = _waitOtherPlayCamera.Reset();
            if (model != null)
                PushToView(model);
            if (disableWaitOtherUserNext)
                _waitOtherPlayCamera.SetEnable(false);
        }

        public virtual void didReceiveGuideMessage(TGuideMessage guideMessage, long receiveTimeTicks)
        {
            PushMsgToSendQueue(guideMessage);
        }

        /// <summary>
        /// Marks the seat ready and clears its countdown to 0; for an empty seat the view is told
        /// IsReady false.
        /// </summary>
        public virtual void didReceivePlayerReady(TPlayerReadyMsg msg, long receiveTimeTicks)
        {
            var info = m_CommDataBase.getPlayerInfoBySeatIdx(msg.SeatIndex);
            if (info != null)
                info.m_Ready = true;

            PushMsgToSendQueue(new TPlayerReadyViewCmd
                {SeatIndex = msg.SeatIndex, IsReady = (info != null) && info.m_Ready});
            PushMsgToSendQueue(new TUpdatePlayerCountdownMsg
                {SeatIndex = msg.SeatIndex, CountdownTimeMs = 0, UsedBank = false});
        }

        public virtual void didReceivePlayerUpgrade(TPlayerUpgradeMsg msg, long receiveTimeTicks)
        {
            var info = m_CommDataBase.getPlayerInfoByName(msg.userName);
            if (info != null)
                info.m_UpgradeInfo = msg.newGrade;
        }

        /// <summary>
        /// The own player's state is not changed here, but an OfflineFlag is sent for any seat,
        /// marked forced when State is dtForceClosed.
        /// </summary>
        public virtual void didReceivePlayerRunaway(TPlayerRunawayMsg msg, long receiveTimeTicks)
        {
            var info = m_CommDataBase.getPlayerInfoBySeatIdx(msg.SeatIndex);
            if ((info != null) && !SysImport.strIsEqualIgnoreCase(info.m_Name, m_CommDataBase.selfName))
            {
                info.m_State = msg.State;
                PushMsgToSendQueue(new TPlayerStateChangeViewCmd {SeatIndex = msg.SeatIndex, State = msg.State});
            }

            var seat = m_CommDataBase.SeatIndexToSeatType(msg.SeatIndex);

            var forceClose = msg.State == TUserState.dtForceClosed;
            PushMsgToSendQueue(new OfflineFlag((int) seat, true, forceClose));
        }

        /// <summary>
        /// Viewers get only the cleared OfflineFlag; others also get a normal state and a Joined
        /// model.
        /// </summary>
        public virtual void didReceivePlayerComeback(TPlayerComebackMsg msg, long receiveTimeTicks)
        {
            m_CommDataBase.playerJoined(msg.SeatIndex, msg.UserName);
            if (!m_CommDataBase.getIsViewer(msg.SeatIndex))
            {
                TGameRoomCharacter info = (TGameRoomCharacter) m_CommDataBase.getPlayerInfoBySeatIdx(msg.SeatIndex)
                    .deepCopy();
                PushMsgToSendQueue(new TPlayerStateChangeViewCmd {SeatIndex = msg.SeatIndex, State = TUserState.dtNormal});
                PushToView(m_CommDataBase.GetPlayerModel(msg.SeatIndex, PlayerModel.Status.Joined));
            }

            var seat = m_CommDataBase.SeatIndexToSeatType(msg.SeatIndex);
            PushMsgToSendQueue(new OfflineFlag((int) seat, false, false));
        }

        /// <summary>
        /// Stores the start seat and timing limits, and records Time.time for RecordGameTime at
        /// balance.
        /// </summary>
        public virtual void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            m_CommDataBase.m_GameStarted = true;
            m_CommDataBase.m_MakerSeatIdx = msg.MakerSeatIdx;
            m_CommDataBase.m_MsMaxBetTime = msg.MsMaxBetTime;
            m_CommDataBase.m_MsMaxPlayingCardTime = msg.MsMaxPlayingCardTime;
            m_CommDataBase.m_MsOverTime = msg.MsOverTime;

            PushMsgToSendQueue(new TGameStartViewCmd
            {
                DealerSeatIndex = msg.MakerSeatIdx,
                ServerId = m_CommDataBase.serverInfo.m_ServerId,
                IsInHistory = m_CommDataBase.m_IsInGameHistroy
            });
            
            if (!AppController.Instance.IsReplay)
            {
                GAImportRoom.StartGame(m_CommDataBase.serverInfo.safeId, m_CommDataBase.m_IsInGameHistroy);
            }

            m_gameStartTime = Time.time;
        }

        public virtual void didReceiveGameBalance(TGameBalanceMsg msg, long receiveTimeTicks)
        {
            // Game time is recorded before the balance is forwarded.
            RecordGameTime();

            PushMsgToSendQueue(msg);
        }

        public virtual void didReceiveWinMoneyInfos(TGameWinMoneyInfoMsg msg, long receiveTimeTicks)
        {
            // Index i of moneyInfos is the server seat; only chip rooms store it, coin rooms leave
            // m_WonChip alone.
            for (var i = 0; i < msg.moneyInfos.Length; i++)
            {
                var info = m_CommDataBase.getPlayerInfoBySeatIdx(i);
                if (info != null)
                {
                    switch (m_CommDataBase.moneyType)
                    {
                        case TMoneyType.mtChip:
                            info.m_WonChip = msg.moneyInfos[i];
                            break;
                        case TMoneyType.mtCoins:
                            break;
                    }
                }
            }
        }


        public virtual void didReceiveServerDelegate(TPlayerDelegateMsg msg, long receiveTimeTicks)
        {
            var info = m_CommDataBase.getPlayerInfoBySeatIdx(msg.SeatIndex);
            if (info != null)
            {
                info.m_IsInSvrDelegate = msg.IsDelegate;
                PushMsgToSendQueue(msg);
            }
        }

        public virtual void didReceiveSelfIsQueueing(TUpdateSelfQueueMsg msg, long receiveTimeTicks)
        {
            // Queue updates are dropped once a game has started.
            if (m_CommDataBase.m_GameStarted)
                return;
            PushMsgToSendQueue(msg);
        }

        public virtual void didReceiveHeartTimeout(THeartBeatMsg msg, long receiveTimeTicks)
        {
            // The view always gets the status; a Dead status also starts a reconnect.
            var view = NetworkWeakView.Model.BuildUsingHeartBeatStatus(msg.Status);
            PushMsgToSendQueue(view);
            if (msg.Status == HeartBeat.Status.Dead)
                AppController.Instance.ReconnectGameRoom();
        }

        public void requireQueueJoinRoom(TRequestQueueMsg msg, long receiveTimeTicks)
        {
            PushMsgToSendQueue(msg);
        }

        public void updateNetDelayState(TUpdateNetDelyMsg msg, long receiveTimeTicks)
        {
            PushMsgToSendQueue(msg);
        }

        public virtual void requireCancelDelegate(TRequestDelegateMsg msg, long receiveTimeTicks)
        {
            // Sent only when the wanted delegate state differs from the current one, with room and
            // seat filled in.
            if (msg.IsDelegate != m_CommDataBase.isInDelegate)
            {
                msg.RoomName = m_CommDataBase.m_RoomName;
                msg.SeatIndex = m_CommDataBase.m_SeatIdx;
                PushMsgToSendQueue(msg);
            }
        }

        /// <summary>
        /// In replay no request leaves: an exit for the own seat runs at once through
        /// didReceivePlayerExitRoom, using the action just stored.
        /// </summary>
        public virtual void requireExitGameRoom(TRequestLogoutRoomMsg msg, long receiveTimeTicks)
        {
            m_exitAction = msg.Action;
            if (AppController.Instance.IsReplay)
            {
                didReceivePlayerExitRoom(new TPlayerExitRoomMsg {SeatIndex = m_CommDataBase.m_SeatIdx},
                    DateTime.Now.Ticks);
            }
            else
            {
                msg.RoomName = m_CommDataBase.m_RoomName;
                msg.UserName = m_CommDataBase.selfName;
                msg.SeatIndex = m_CommDataBase.m_SeatIdx;
                PushMsgToSendQueue(msg);
            }
            
        }

        public virtual void requestToStart(TRequestStartGameMsg msg, long receiveTimeTicks)
        {
            msg.RoomName = m_CommDataBase.m_RoomName;
            msg.SeatIndex = m_CommDataBase.m_SeatIdx;
            PushMsgToSendQueue(msg);
        }

        /// <summary>
        /// Disables the wait camera until the own seat next plays or passes, then resends all
        /// seats.
        /// </summary>
        public virtual void restartGame()
        {
            m_CommDataBase.restartGame();
            _waitOtherPlayCamera.SetEnable(false);
            processUpdateAllUserInfos();
        }

        public virtual void requestChat(TRequestChatMsg msg, long receiveTimeTicks)
        {
            msg.RoomName = m_CommDataBase.m_RoomName;
            PushMsgToSendQueue(msg);
        }

        public TSeatType ServerSeatIdxToViewIdx(int serverSeatIdx)
        {
            return m_CommDataBase.SeatIndexToSeatType(serverSeatIdx);
        }

        /// <summary>
        /// Returns null before initCommData; otherwise the deepCopy of the current server info.
        /// </summary>
        public TGameServerBase requireCloneCurServer()
        {
            if (m_CommDataBase != null)
            {
                return m_CommDataBase.serverInfo.deepCopy();
            }

            return null;
        }

        //以下为从TGameRoomContri继承而来
        public string roomName
        {
            get
            {
                if (m_CommDataBase != null)
                    return m_CommDataBase.m_RoomName;
                return "";
            }
        }

        public bool isInGameHistroy
        {
            get { return ((m_CommDataBase != null) && m_CommDataBase.m_IsInGameHistroy); }
        }

        public virtual long GetSelfWinWuxing()
        {
            return m_CommDataBase.self.m_WonChip;
        }

        /// <summary>
        /// Falls back to female when there is no room data or the seat is empty.
        /// </summary>
        public TSex getSex(int seatIndex)
        {
            if (m_CommDataBase != null)
            {
                var info = m_CommDataBase.getPlayerInfoBySeatIdx(seatIndex);
                if (info != null)
                    return info.AvatarSex;
            }

            return TSex.sxFemale;
        }

        /// <summary>
        /// Falls back to a new TRegion when there is no room data or the seat is empty.
        /// </summary>
        public TRegion getRegion(int seatIndex)
        {
            if (m_CommDataBase != null)
            {
                var info = m_CommDataBase.getPlayerInfoBySeatIdx(seatIndex);
                if (info != null)
                    return info.m_Region;
            }

            return new TRegion();
        }

        protected bool isInDelegate
        {
            get { return (m_CommDataBase != null) && m_CommDataBase.isInDelegate; }
        }

        protected bool isGameStarted
        {
            get { return (m_CommDataBase != null) && m_CommDataBase.m_GameStarted; }
        }

        /// <summary>
        /// -1 before initCommData; WaitOtherUser and the card hooks compare server seat indexes
        /// against it.
        /// </summary>
        public int selfSeatIdx
        {
            get
            {
                if (m_CommDataBase != null)
                {
                    return m_CommDataBase.m_SeatIdx;
                }

                return -1;
            }
        }

        protected void ResetCountdown()
        {
            // Sends four expire times of -1 together with the current tip, game type and seat
            // model.
            var model = new CountdownModel();
            model.expireTimeList = new float[] {-1, -1, -1, -1};
            model.tip = m_CommDataBase.CountdownTip;
            model.gameType = AppController.GameType;
            model.SeatModel = RoomCommDataBase.GetRoomSeatModel();
            PushToView(model);
        }

        #region 玩牌相关统计
        /// <summary>
        /// Uses m_gameStartTime from didReceiveGameStarted; skipped during replay.
        /// </summary>
        protected void RecordGameTime()
        {
            if (AppController.Instance.IsReplay)
            {
                return;
            }
            
            GAImportRoom.TimeOfOneGame((Time.time - m_gameStartTime), isInGameHistroy);
        }
        #endregion

        #region 催促对方
        
        /// <summary>
        /// Compared with incoming trash talk in processChat and looked up when urging; derived
        /// classes can override it.
        /// </summary>
        protected virtual string UrgeTrashTalkId()
        {
            return "6";
        }

        /// <summary>
        /// Id of the item played as the simulated reply.
        /// </summary>
        protected virtual string ReplayTrashTalkId()
        {
            return "7";
        }
        /// <summary>
        /// Hands UrgePlayerTrashTalk to the view as the action it calls.
        /// </summary>
        protected void InitUrgePlayerTrashTalkView()
        {
            PushMsgToSendQueue(new UrgePlayerTrashTalkView.Model()
            {
                isShow = true,
                urgePlayerAction = UrgePlayerTrashTalk
            });
        }

        protected void CloseUrgePlayerTrashTalkView()
        {
            PushMsgToSendQueue(new UrgePlayerTrashTalkView.Model()
            {
                isShow =  false,
            });
        }

        protected void ResetUrgeTrashTalkLastSendTime()
        {
            // With lastSendTime at -9.65, the interval test passes at any time after startup.
            lastSendTime = -MinSendIntervalInSecond;
        }
        
        /// <summary>
        /// 催促玩家发送表情
        /// </summary>
        /// <param name="playerViewIndex">玩家方位</param>
        protected void UrgePlayerTrashTalk(int playerViewIndex)
        {
            // Analytics get one of three outcomes: not urgeable (false,false), too soon
            // (true,false) or sent (true,true).
            if (CouldUrgePlayer(playerViewIndex))
            {
                if (Time.realtimeSinceStartup - lastSendTime > MinSendIntervalInSecond)
                {
                    GAImportRoom.CheckUrgePlayerTranshTalk(true, true);
                    var talkMsg = TrashTalkManager.Instance.FindById(UrgeTrashTalkId());
                    TrashTalkManager.Instance.Send(talkMsg);
                    SimulateReply(playerViewIndex);
                    // lastSendTime moves only after a send, so refused attempts do not extend the
                    // wait.
                    lastSendTime = Time.realtimeSinceStartup;
                }
                else
                {
                    GAImportRoom.CheckUrgePlayerTranshTalk(true, false);
                }
            }
            else
            {
                GAImportRoom.CheckUrgePlayerTranshTalk(false, false);
            }
        }

        private bool CouldUrgePlayer(int playerViewIndex)
        {
            // Only the seat whose countdown is running can be urged, and view index 0 never.
            return playerViewIndex == (int)m_CommDataBase.CurrentPokerCountdownSeatType && playerViewIndex != 0;
        }

        private void SimulateReply(int playerViewIndex)
        {
            // The random draw happens first; a reply then also needs the player present with state
            // dtNormal.
            if (Random.value < ReplyProbability && !IsPlayerOffline(playerViewIndex))
            {
                AppController.Instance.StartCoroutine(SimulateReplyCO(playerViewIndex));
            }
        }

        private bool IsPlayerOffline(int playerViewIndex)
        {
            var playerInfo = getPlayerInfoBySeatType((TSeatType)playerViewIndex);
            return playerInfo == null || playerInfo.m_State != TUserState.dtNormal;
        }

        /// <summary>
        /// Seat data is read again after the wait; only a null check guards it, not the online
        /// state.
        /// </summary>
        private IEnumerator SimulateReplyCO(int playerViewIndex)
        {
            yield return new WaitForSeconds(ReplyDelayInSecond);
            var viewSeat = (TSeatType) playerViewIndex;
            var playerInfo = getPlayerInfoBySeatType(viewSeat);
            if (playerInfo != null)
            {
                var replyMsg = TrashTalkManager.Instance.FindById(ReplayTrashTalkId());
                TrashTalkManager.Instance.PlayTalk(replyMsg, playerViewIndex, playerInfo.AvatarSex,
                    playerInfo.m_Region.regionID);
            }
        }

        private TGameRoomCharacter getPlayerInfoBySeatType(TSeatType seatType)
        {
            return m_CommDataBase.getPlayerInfoByTSeatType(seatType);
        }

        #endregion

        
        public virtual void SetToPlayCard(bool isHistory)
        {
            // Pushes the intro in Play state, then enables avatar close-ups.
            PushToView(new GameIntroModel(GameIntroModel.State.Play, isHistory));
            PushToView(new AvatarCloseupModel() { canSeeCloseup = true });
        }
    }
}
