/*
 * Drives a mahjong room whose data object is of type DATA. Server events arrive through the did
 * and recv methods, update the shared room data and push view models to the UI, while player
 * requests go out through PushToComm. UpdateRoomPlayers rebuilds the seat models from the
 * characters after joins, exits, game start, info updates, runaways and comebacks. Countdown
 * messages are corrected for receive delay before they are shown. Exits clear seats differently
 * depending on whether the local player or someone else left.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Components.PlayerInfo;
using UnityEngine;
using GameBase;
using Mahjong.Messages;

namespace Mahjong
{
    public class MahjongRoomController<DATA> : RoomControllerBase where DATA : MahjongRoomData
    {
        protected DATA Data
        {
            // Casts the base data object on every read, so that object must be a DATA instance or
            // the cast throws.
            get { return (DATA)m_CommDataBase; }
        }

        /// <summary>
        /// Counts from the dealer. With dealer wind value 0 and dice of 3 and 4, the sum is 0 + 7 -
        /// 1 = 6, which wraps to 2. Mathf.Repeat also wraps negative values, so a zero dice total
        /// gives 3.
        /// </summary>
        protected WindDirection GetBeginDealWind(WindDirection dealerWind, int[] dicePoints)
        {
            var points = dicePoints.Sum();
            return (WindDirection)Mathf.Repeat((int)dealerWind + points - 1, 4f);
        }

        /// <summary>
        /// Each set flag adds the two codes that complete a run with the input. For input 15 with
        /// all flags set, Head gives 16,17, Middle gives 14,16 and Tail gives 13,14. The codes are
        /// not range-checked here.
        /// </summary>
        protected virtual List<int[]> GenerateEatTileCodes(int inputTileCode, EatFlag eatFlag)
        {
            var ret = new List<int[]>();
            if ((eatFlag & EatFlag.Head) == EatFlag.Head)
            {
                ret.Add(new int[] { inputTileCode + 1, inputTileCode + 2 });
            }
            if ((eatFlag & EatFlag.Middle) == EatFlag.Middle)
            {
                ret.Add(new int[] { inputTileCode - 1, inputTileCode + 1 });
            }
            if ((eatFlag & EatFlag.Tail) == EatFlag.Tail)
            {
                ret.Add(new int[] { inputTileCode - 2, inputTileCode - 1 });
            }
            return ret;
        }

        /// <summary>
        /// Logs an error and returns false when the action key is invalid. Nothing is blocked here,
        /// so callers must skip the send themselves.
        /// </summary>
        protected bool CheckActionKey(GameBase.IRequest msg)
        {
            if (!Data.IsActionKeyValid)
            {
                DebugWrapper.LogErrorFormat(
                    "客户端消息'{0}'未发送：无效的ActionKey",
                    GameBase.CommHelper.FetchHeader(msg.GetType())
                );
            }
            return Data.IsActionKeyValid;
        }

        /// <summary>
        /// Only valid, non-viewer characters get models, and the local seat is never shown faded.
        /// With a handler, empty non-viewer seats get a seat-only model, the handler runs once per
        /// non-viewer seat, and the full set is not pushed. Without a handler, the whole set is
        /// pushed at once.
        /// </summary>
        protected void UpdateRoomPlayers([CanBeNull] System.Action<int, PlayerInfoModel> playerDataHandler = null, bool populateChanges = false)
        {
            var roomPlayers = new RoomPlayersModel();

            for (var seatIndex = 0; seatIndex < Data.PlayerCount; seatIndex++)
            {
                var character = Data.GetCharacterBySeatIndex(seatIndex);
                if (character != null && character.IsValid && !Data.getIsViewer(seatIndex))
                {
                    var model = new PlayerInfoModel
                    {
                        seat = Data.SeatIndexToSeatType(seatIndex),
                        info = character.MakeInfoViewModel(),
                        changes = populateChanges ? character.MakeInfoChangesModel() : null
                    };

                    if (seatIndex == selfSeatIdx)
                    {
                        model.info.IsFadedOut = false;
                    }

                    roomPlayers.players[seatIndex] = model;
                }
            }

            if (playerDataHandler != null)
            {
                for (var seatIndex = 0; seatIndex < Data.PlayerCount; seatIndex++)
                {
                    if (!Data.getIsViewer(seatIndex))
                    {
                        if (roomPlayers.players[seatIndex] == null)
                        {
                            roomPlayers.players[seatIndex] = new PlayerInfoModel
                            {
                                seat = Data.SeatIndexToSeatType(seatIndex)
                            };
                        }

                        playerDataHandler(seatIndex, roomPlayers.players[seatIndex]);
                    }
                }
            }
            else
            {
                PushToView(roomPlayers);
            }
        }

        public override void init(bool isSingleGame)
        {
            base.init(isSingleGame);
            UpdateRoomPlayers();
        }

        public void didReceiveChat(Components.Chat.Responses.ConsortiaChat msg, long ticks)
        {
            PushToView(msg);
        }

        public void didReceiveChat(Components.Chat.Responses.ChatInHall msg, long ticks)
        {
            PushToView(msg);
        }

        public void didReceiveChat(Components.Chat.Responses.ChannelChat msg, long ticks)
        {
            PushToView(msg);
        }

        public override void didReceivePlayerExitRoom(TPlayerExitRoomMsg msg, long receiveTimeTicks)
        {
            // The local seat is not freed here; a local exit ends in leaving the hall instead.
            if (msg.SeatIndex != m_CommDataBase.m_SeatIdx)
            {
                // 离开后，该位置重新变为等待
                m_CommDataBase.playerExit(msg.SeatIndex);
            }

            var isSelf = msg.SeatIndex == m_CommDataBase.m_SeatIdx;

            //如果是匹配玩家未正常筹齐人数前手杀退出则不发送UI消息
            if (Data.isQueueing && isSelf) return;

            // When the local player leaves, every other non-viewer seat is blanked, one push per
            // seat. When someone else leaves, only their seat is blanked.
            UpdateRoomPlayers((seatIndex, player) =>
            {
                if (isSelf && seatIndex != msg.SeatIndex)
                {
                    player.info = PlayerInfoViewModel.Empty;

                    var update = new RoomPlayersModel(player);
                    PushToView(update);
                }

                if (!isSelf && seatIndex == msg.SeatIndex)
                {
                    player.info = PlayerInfoViewModel.Empty;

                    var update = new RoomPlayersModel(player);
                    PushToView(update);
                }
            });

            if (isSelf)
            {
                // If a recharge guide is present, the player stays instead of leaving the hall.
                if (IsExistRechargeGuide != null && IsExistRechargeGuide())
                {
                    return;
                }

                OnExitHall(m_exitAction);
            }
        }

        /// <summary>
        /// 接收服务器匹配房间准备OK信息
        /// </summary>
        public void recvQueueOk(Mahjong.Messages.Resp.QueueOk commMsg, long ticks)
        {
            Data.isQueueing = false;
        }

        public override void didReceivePlayerJoinRoom(TPlayerJoinRoomMsg msg, long receiveTimeTicks)
        {
            // Any join ends queueing, before the base handler and the seat refresh run.
            Data.isQueueing = false;

            base.didReceivePlayerJoinRoom(msg, receiveTimeTicks);
            UpdateRoomPlayers();

            // Only the local player's own join starts the waiting animation, whose delegate reads
            // m_GameStarted.
            if (msg.seatIndex == Data.m_SeatIdx)
            {
                PushToView(new Components.Avatar.AvatarAnimPlayer.Model
                {
                    anim = Components.Avatar.AvatarAnimPlayer.PreBuildAnim.WaitingToStart,
                    runningDelegate = () => Data.m_GameStarted
                });
            }
        }

        public override void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            Data.isGangPai = false;
            Data.selfInteractive = true;

            Data.isQueueing = false;//一局开始后修改匹配状态

            //设定庄家
            Data.m_MakerSeatIdx = msg.MakerSeatIdx;
            // The dealer flag is set before the base handler and the refresh, so both see it.
            Data.GetCharacterBySeatIndex(msg.MakerSeatIdx).isDealer = true;

            base.didReceiveGameStarted(msg, receiveTimeTicks);

            UpdateRoomPlayers();
        }

        public override void didReceiveUpdateAllPlayerCountdown(TUpdateAllPlayerCountdownMsg msg, long receiveTimeTicks)
        {
            // Milliseconds since the message arrived. This is subtracted from each countdown to
            // offset the processing delay.
            var deltaTimeMs = (int)SysImport.ticksRoundToMilliseconds(System.DateTime.Now.Ticks - receiveTimeTicks);

            var model = new Common.CountdownModel
            {
                expireTimeList = new float[Data.PlayerCount],
                peaceMode = !Data.hasDealedCards,

                gameType = Common.AppController.GameType,
                SeatModel = RoomCommDataBase.GetRoomSeatModel()
            };

            for (var i = 0; i < msg.Countdowns.Length; i++)
            {
                var countdown = msg.Countdowns[i];
                countdown.Peace = !Data.hasDealedCards;

                if (countdown.SeatIndex >= 0 && countdown.SeatIndex < Data.PlayerCount)
                {
                    var player = m_CommDataBase.getPlayerInfoBySeatIdx(countdown.SeatIndex);
                    // The bank is charged the full server countdown, before the delay correction,
                    // and clamped at 0.
                    if (player != null && countdown.UsedBank)
                    {
                        player.m_RemainOperationTime -= countdown.CountdownTimeMs;
                        if (player.m_RemainOperationTime < 0)
                        {
                            player.m_RemainOperationTime = 0;
                        }
                    }

                    // Example: 15000 ms received 200 ms ago becomes 14800 ms, so the seat expires
                    // at unscaledTime + 14.8 s. Seat indexes out of range are skipped and keep an
                    // expire time of 0.
                    countdown.CountdownTimeMs -= deltaTimeMs;
                    if (countdown.CountdownTimeMs < 0)
                    {
                        countdown.CountdownTimeMs = 0;
                    }

                    PushToView(countdown);

                    var seat = Data.SeatIndexToSeatType(countdown.SeatIndex);
                    float seconds = countdown.CountdownTimeMs / 1000f;
                    float expireTime = UnityEngine.Time.unscaledTime + seconds;
                    model.expireTimeList[(int)seat] = expireTime;
                }
            }

            // Read from the model only after every in-range seat has been filled in.
            Data.CurrentPokerCountdownSeatType = model.GetActiveSeatAndTime().seat;

            PushToView(model);
        }

        /// <summary>
        /// 收到服务器更新玩家头像、呢称等信息
        /// </summary>
        public override void RefreshUserViewOnReceiveMsg(GameBase.TUpdatePlayerBaseInfoMsg msg)
        {
            // Ignored once win money info has arrived, so the end-of-game views are not refreshed
            // over.
            if (Data.isGameEnding)
            {
                return;
            }

            base.RefreshUserViewOnReceiveMsg(msg);
            UpdateRoomPlayers();
        }

        protected override void processUpdateAllUserInfos()
        {
            base.processUpdateAllUserInfos();
            UpdateRoomPlayers();
        }

        public override void didReceivePlayerRunaway(TPlayerRunawayMsg msg, long receiveTimeTicks)
        {
            base.didReceivePlayerRunaway(msg, receiveTimeTicks);
            UpdateRoomPlayers();
        }

        public override void didReceivePlayerComeback(TPlayerComebackMsg msg, long receiveTimeTicks)
        {
            base.didReceivePlayerComeback(msg, receiveTimeTicks);
            UpdateRoomPlayers();
        }

        public virtual void recvEatPai(Mahjong.Messages.Resp.EatPai commMsg, long ticks) { }

        protected void requestHaiDi(bool isGet)
        {
            // Sends the local seat's isGet choice as a SelectHaiDi request through the comm layer.
            PushToComm(new Messages.Req.SelectHaiDi
            {
                roomName = Data.m_RoomName,
                seatIndex = Data.m_SeatIdx,
                isGet = isGet
            });
        }

        public virtual void recvHiddenPai(Messages.Resp.HiddenPai commMsg, long ticks)
        {
            // Copies the seat and tile codes and tags the message with isInGameHistroy.
            var msg = new g2vHiddenPai
            {
                seatIndex = commMsg.seatIndex,
                tileCodes = commMsg.tileCodes,
                isHistory = isInGameHistroy
            };

            PushToView(msg);
        }

        public override void didReceiveWinMoneyInfos(TGameWinMoneyInfoMsg msg, long receiveTimeTicks)
        {
            // Set before the base handler runs, so RefreshUserViewOnReceiveMsg stops refreshing
            // from this point on.
            Data.isGameEnding = true;
            base.didReceiveWinMoneyInfos(msg, receiveTimeTicks);
        }

        public void requireReconnectRoom(TRequestReconnectRoomMsg msg, long receiveTimeTicks)
        {
            Common.AppController.Instance.ReconnectGameRoom();
        }

        protected override string UrgeTrashTalkId()
        {
            return "9";
        }

        protected override string ReplayTrashTalkId()
        {
            return "4";
        }
    }
}
