/*
 * Adds poker-wide handling on top of the room controller base. It turns server start, countdown
 * and delegate (auto-play) messages into view models, which go onto the send queue or straight to
 * the view. It also builds the player panel model, marks the dealer, and adds dealt cards to a
 * seat's character. Server seat indices are converted to seat types before they index the
 * countdown or delegate arrays, so those arrays are laid out by seat type. The tool bar allows
 * leaving the room after init and blocks it once the game-started message arrives.
 */
using GameBase;
using SDH.View;
using UnityEngine;

namespace Common
{
    using ChinesePokerAI;
    using Components.Card;
    using GameModel.Flag;

    // 继承自roombase, 用来处理扑克游戏通用的命令，如发牌、牌交互属性同步等
    public class PokerRoomController<RoomDataType> : RoomControllerBase where RoomDataType : RoomCommDataBase
    {
        public RoomDataType RoomData
        {
            get
            {
                // The cast goes through object because a generic type parameter cannot be cast
                // straight from the base field type. It throws InvalidCastException if the stored
                // data is not a RoomDataType.
                return (RoomDataType)(object)m_CommDataBase;
            }
        }
        
        protected PokerRoomCharacter getPlayerInfoBySeatIdx(int seatIndex)
        {
            // Returns null both for an empty seat and for a character that is not a
            // PokerRoomCharacter.
            return m_CommDataBase.getPlayerInfoBySeatIdx(seatIndex) as PokerRoomCharacter;
        }

        public override void init(bool isSingleGame)
        {
            base.init(isSingleGame);
            UpdateToolBar(true);
        }

        public override void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            base.didReceiveGameStarted(msg, receiveTimeTicks);
            UpdateToolBar(false);
        }

        public override void didReceiveUpdateAllPlayerCountdown(TUpdateAllPlayerCountdownMsg msg, long receiveTimeTicks)
        {
            // Milliseconds between receiving the message and handling it. This is subtracted from
            // every countdown so local timers absorb the delay. For example, 15000 ms handled 500
            // ms late leaves 14.5 s.
            int offlineTicks = (int)SysImport.ticksRoundToMilliseconds(System.DateTime.Now.Ticks - receiveTimeTicks);
            base.didReceiveUpdateAllPlayerCountdown(msg, receiveTimeTicks);
            // The array is indexed by seat type and sized by player count. Seats absent from the
            // message keep an expiry of 0.
            CountdownModel countdown = new CountdownModel() {
                expireTimeList = new float[RoomData.PlayerCount],
                gameType = AppController.GameType,
                SeatModel = RoomCommDataBase.GetRoomSeatModel()
            };

            for (int i = 0; i < msg.Countdowns.Length; i++)
            {
                TUpdatePlayerCountdownMsg msgCountDown = msg.Countdowns[i];
                TSeatType seatType = RoomData.SeatIndexToSeatType(msgCountDown.SeatIndex);
                float remainTime = (msgCountDown.CountdownTimeMs - offlineTicks) / 1000f;
                // Uses unscaled time, so the expiry is not affected by the time scale.
                float expireTime = Time.unscaledTime + remainTime;
                countdown.expireTimeList[(int)seatType] = expireTime;
                countdown.tip = RoomData.CountdownTip;
            }
            // Remembers which seat's countdown is active so other room code can read it.
            RoomData.CurrentPokerCountdownSeatType = countdown.GetActiveSeatAndTime().seat;
            PushMsgToSendQueue(countdown);
        }
        
        protected virtual void UpdateToolBar(bool canExit)
        {
            PushMsgToSendQueue(new RoomToolBarView.Model()
            {
                canExitRoom = canExit,
                onExitRoom = null
            });
        }

        public override void didReceiveServerDelegate(TPlayerDelegateMsg msg, long receiveTimeTicks)
        {
            var playerInfo = RoomData.getPlayerInfoBySeatIdx(msg.SeatIndex);
            if (playerInfo != null)
            {
                // Stored on the character because UpdateDelegatePlaying rebuilds every seat's
                // state from these flags.
                playerInfo.m_IsInSvrDelegate = msg.IsDelegate;
            }

            // Only the local player's hand is affected: it stops taking clicks while the server
            // plays for them and accepts clicks again when delegation ends.
            if (msg.SeatIndex == selfSeatIdx)
            {
                GAImportRoom.DelegatePlaying(isInDelegate);
                if (msg.IsDelegate)
                {
                    SetCardInteraction(false);
                }
                else
                {
                    SetCardInteraction(true);
                }
            }
            // Refreshes the indicators for all seats, whichever seat changed.
            UpdateDelegatePlaying();
        }

        protected void UpdateDelegatePlaying()
        {
            bool[] newList = new bool[RoomData.PlayerCount];
            for (int i = 0; i < RoomData.PlayerCount; i++)
            {
                var playerInfo = RoomData.getPlayerInfoBySeatIdx(i);
                var seatType = RoomData.SeatIndexToSeatType(i);
                newList[(int)seatType] = playerInfo.m_IsInSvrDelegate;
            }

            // The cancel button asks the server to end delegation.
            var onCancel = new System.Action(() =>
            {
                requireCancelDelegate(new TRequestDelegateMsg() { IsDelegate = false }, 0);
            });

            DelegatePlayingModel delegateModel = new DelegatePlayingModel()
            {
                isDelegated = newList,
                onCancel = onCancel
            };
            
            // While self is delegated, the delegate group is hidden and the card history is
            // cleared. Otherwise the group is shown.
            if (delegateModel.IsSelfDelegated)
            {
                PushToView(new DelegateShowHideGroupView.Model() {isShow = false});
                PushMsgToSendQueue(new CardHistoryView.Model() { isClearHistoryCard = true });
            }
            else
            {
                PushToView(new DelegateShowHideGroupView.Model() {isShow = true});
            }
            
            PushMsgToSendQueue(delegateModel);
        }

        /// <summary>
        /// Targets the first hand area and flags the model as a refresh of the interaction ban
        /// only.
        /// </summary>
        void SetCardInteraction(bool acceptInteraction)
        {
            // 设置手牌是否可以响应点击
            PushToView(new CardSelectModel()
            {
                cardArea = CardAreaType.Hand,
                cardAreaIndex = 0,
                banInteract = !acceptInteraction,
                onlyRefreshBanInteract = true
            });
        }

        //根据ServerData中的User信息，显示玩家信息
		protected virtual void UpdateRoomPlayers(bool isFakeDealer, bool hideSelfInfo,
			System.Action<int, Components.PlayerInfo.PlayerInfoModel> playerDataHandler=null, bool populateChanges = false)
        {
            // Unlike the countdown arrays, players are stored by raw seat index. Empty and viewer
            // seats are left unset.
            Components.PlayerInfo.RoomPlayersModel model = new Components.PlayerInfo.RoomPlayersModel();
            
            for (int i = 0; i < RoomData.PlayerCount; i++) {
                var playerInfo = RoomData.getPlayerInfoBySeatIdx(i);
                
                if (playerInfo == null || RoomData.getIsViewer(i)) {
                    continue;	//忽略观战者
                }
                
                Components.PlayerInfo.PlayerInfoModel playerModel = new Components.PlayerInfo.PlayerInfoModel() {
                    seat = RoomData.SeatIndexToSeatType(i),
                    info = playerInfo.MakeInfoViewModel(),
                    changes = populateChanges ? playerInfo.MakeInfoChangesModel() : null,
                };

                //标记地主
				if (RoomData.m_MakerSeatIdx >= 0 && !isFakeDealer) {
                    // Runs only when a maker seat exists and the dealer is not fake. UpdateDealer
                    // then pushes the same flag once for each seat shown.
                    playerModel.info.IsDealer = (i == RoomData.m_MakerSeatIdx);
                    UpdateDealer();
                }

                //标记隐藏自己
                if (i == selfSeatIdx) {
                    // Fades the local player's own panel when the caller asks to hide it.
                    playerModel.info.IsFadedOut = hideSelfInfo;
                }

                //标记是否已经开始游戏
                playerModel.info.IsReady = playerInfo.m_Ready && !isGameStarted;

                //给外部修改的机会
                playerDataHandler?.Invoke(i, playerModel);
                
                // Stored after the handler has run, so its changes override the defaults set
                // above.
                model.players[i] = playerModel;

                // Logs the consortia name of the view model next to the raw one for named players.
                if (!string.IsNullOrEmpty(playerModel.info.Name))
                {
                    PrettyLog.Log("[{0}] info.consortia: {1}, raw.consortia: {2}", 
                        playerModel.info.Name, playerModel.info.ConsortiaName, playerInfo.m_Consortia.Name);
                }
            }
            
            // A single model covering all seats is pushed.
            PushMsgToSendQueue(model);
        }

		protected virtual void UpdateDealer() {
            // Converts the maker's seat index to a seat type and passes m_MakerTimes along with
            // it.
            PushToView(new DealerFlag((int)RoomData.SeatIndexToSeatType(RoomData.m_MakerSeatIdx), true, RoomData.m_MakerTimes));
        }

        //游戏开始，发牌。默认是玩家手牌发牌
		protected virtual void DealCardsToPlayer(int seatIndex, TCardNo[] cards) {
			// If the seat has no PokerRoomCharacter, the cards are dropped without error.
			var playerInfo = getPlayerInfoBySeatIdx(seatIndex);
			if (playerInfo != null) {
				playerInfo.addCards(cards);
			}
        }

    }
}
