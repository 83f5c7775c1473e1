/*
 * Runs one PDK card-game room on the client. Each server-message handler first updates the shared
 * RoomData (hands, winner seat, report seat, win-fan scores, dealer streak) and then turns the
 * change into view models through PushToView or PushMsgToSendQueue. A round moves from the
 * dealt-cards handler, which waits for every seat's hand, through play requests and played cards,
 * to completion info and game balance. Balance runs GameOver, which then chains ShowBalance1 and
 * ShowBalance2 through view callbacks and ends in a fast next game or the finish path. When
 * isInGameHistroy is set, most handlers skip sounds, bubbles, game actions and money animations.
 */
using System;
using System.Collections.Generic;
using GameBase;
using UnityEngine;
using ChinesePokerAI;
using Components.User.LocalStorage;
using Components.User;
using Components.Card;
using Components;
using Common;
using Components.Sound;

using Components.PlayerInfo;
using Common.GameModel;
using Common.GameModel.Flag;
using Components.PerspectiveBalance;
using Components.Cinematics;
using Components.Card.Updater;
using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
using Components.GameAction;
using Components.UserStoreInfo;
using Common.Import;
using PDK.View;

namespace PDK
{
	public class PDKRoomController : PokerRoomController<PDKRoomData>
	{
        /// <summary>
        /// Unit label shown next to sumCardCount: the unitName of the self balance snapshot and the
        /// single balance item of each seat on the second balance screen.
        /// </summary>
        private const string SumCardCountUnitName = "张数";
        /// <summary>
        /// Number of losing seats that still held a full hand (RoomCoord.Instance.MaxCardCount) at
        /// game over. GameOver zeroes and recounts it, and ShowBalance1 reads it.
        /// </summary>
        private int winTaxiCount = 0;

        /// <summary>
        /// Both arguments are ignored; the handler only asks the app controller to reconnect the
        /// game room.
        /// </summary>
        public void requireReconnectRoom(TRequestReconnectRoomMsg msg, long receiveTimeTicks)
        {
            AppController.Instance.ReconnectGameRoom();
        }

        public override void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            base.didReceiveGameStarted(msg, receiveTimeTicks);
            // The urge/trash-talk view is set up only after the base class has handled the start.
            InitUrgePlayerTrashTalkView();
        }

        public override void didReceiveUpdateAllPlayerCountdown(TUpdateAllPlayerCountdownMsg msg, long receiveTimeTicks)
        {
            base.didReceiveUpdateAllPlayerCountdown(msg, receiveTimeTicks);
            // Each countdown refresh also resets the urge trash-talk send time, after the base
            // handling.
            ResetUrgeTrashTalkLastSendTime();
        }

        /// <summary>
        /// Forwards to the four-argument overload with both leading flags false.
        /// </summary>
        void UpdateRoomPlayers(Action<int,Components.PlayerInfo.PlayerInfoModel> dataHandler = null, bool populateChanges = false)
        {
            UpdateRoomPlayers(false, false, dataHandler, populateChanges);
        }

        /// <summary>
        /// Stores each seat's win-fan entry, then rewrites the card totals so that the winner shows
        /// the sum over all losers. Example: winner seat 0, seat 1 with sumCardCount 5 and
        /// cardCount 5, seat 2 with 10 and 10, so the winner gets 15 and 15. If seat 2 reported
        /// (isBaoPai), seat 2 also carries 15 and 15, and every other non-winner's sumCardCount
        /// becomes 0.
        /// </summary>
        public void didReceiveGameCompletionInfo(TGameCompletionInfos infos, long receiveTimeTicks)
        {
            RoomData.m_WinnerSeatIndex = infos.winnerIdx;
            int otherSeatSumCardCount = 0;
            int otherSeatCardCount = 0;
            int seatBaoPai = -1;
            // Every entry is written to its seat's character, but only non-winner entries add to
            // the totals. If several losers are flagged isBaoPai, the last one in the list is
            // used.
            foreach (var winFan in infos.winFanInfos)
            {
                TPDKRoomCharacter chr = RoomData.getPlayerInfoBySeatIdx(winFan.seatIndex);
                if (winFan.seatIndex != RoomData.m_WinnerSeatIndex)
                {
                    otherSeatSumCardCount += winFan.sumCardCount;
                    otherSeatCardCount += winFan.cardCount;
                    if (winFan.isBaoPai)
                    {
                        seatBaoPai = winFan.seatIndex;
                    }
                }
                chr.m_WinFanInfo = winFan;
            }
            
            // The -1 start value fails this range check, so the report block runs only when a
            // loser was flagged.
            if (seatBaoPai >= 0 && seatBaoPai < TOnlineGameInfos.instance().minPlayerCount)
            {
                TPDKRoomCharacter baoPaiSeatPlayer = RoomData.getPlayerInfoBySeatIdx(seatBaoPai);
                baoPaiSeatPlayer.m_WinFanInfo.sumCardCount = otherSeatSumCardCount;
                baoPaiSeatPlayer.m_WinFanInfo.cardCount = otherSeatCardCount;
                for (int i = 0; i < TOnlineGameInfos.instance().minPlayerCount; i++)
                {
                    // Only sumCardCount is zeroed for the other losers; their cardCount is left as
                    // reported.
                    if (i != seatBaoPai && i != infos.winnerIdx)
                    {
                        TPDKRoomCharacter chr = RoomData.getPlayerInfoBySeatIdx(i);
                        if (chr != null)
                        {
                            chr.m_WinFanInfo.sumCardCount = 0;
                        }
                    }
                }
            }

            // This runs after the report block and uses the same loser sums, so the winner's
            // totals match the reporting seat's.
            TPDKRoomCharacter winner = RoomData.getPlayerInfoBySeatIdx(infos.winnerIdx);
            winner.m_WinFanInfo.sumCardCount = Math.Abs(otherSeatSumCardCount);
            winner.m_WinFanInfo.cardCount = Math.Abs(otherSeatCardCount);
        }

		/// <summary>
		/// Keeps the dealer's consecutive count and shows the dealer flag at the view index mapped
		/// from the server seat.
		/// </summary>
		public void didReceiveContinucoslyDealer(TContinuouslyDealerMsg msg, long receiveTimeTicks)
		{
            RoomData.m_MakerTimes = msg.DealerTimes;
			PushToView(new DealerFlag((int)ServerSeatIdxToViewIdx(msg.SeatIndex), true, msg.DealerTimes));
		}

        /// <summary>
        /// Base-info updates are dropped once the game has started; before that, the base refresh
        /// runs.
        /// </summary>
        public override void RefreshUserViewOnReceiveMsg(TUpdatePlayerBaseInfoMsg msg)
        {
            if (m_CommDataBase.m_GameStarted)
            {
                return;
            }
            base.RefreshUserViewOnReceiveMsg(msg);
        }

		/// <summary>
		/// Only records the marker card in room data; nothing in this handler shows it.
		/// </summary>
		public void didReceiveMarkerCard(TMarkerCardMsg msg, long receiveTimeTicks)
		{
			RoomData.m_MarkerCard = msg.marderCard;
		}

        /// <summary>
        /// Adds one seat's dealt cards and counts the messages. The deal animation starts only when
        /// the count equals minPlayerCount, and restartGame resets the count.
        /// </summary>
        public void didReceiveDealedCard(TDealedCardsMsg msg, long receiveTimeTicks)
		{
			TPDKRoomCharacter chr = RoomData.getPlayerInfoBySeatIdx(msg.seatIdx);
			if (chr != null)
			{
				chr.addCards(msg.cards);
			}

			RoomData.m_DealedCardsCount++;
			//已获得全部玩家的发牌
			if (RoomData.m_DealedCardsCount == TOnlineGameInfos.instance().minPlayerCount)
			{
				// One CardMove per seat takes its remaining cards from the init area to its hand
				// at the mapped view seat. cardCount sums all hands for the dealer model.
				int seatCount = RoomData.m_DealedCardsCount;
				CardMove[] cmds = new CardMove[seatCount];
				int cardCount = 0;
				for (int seatIdx = 0; seatIdx < seatCount; seatIdx++)
				{
					cmds[seatIdx] = new CardMove(
						CardAreaType.Init, 0,
						getPlayerInfoBySeatIdx(seatIdx).remainCards,
						CardAction.Deal,
						CardAreaType.Hand, (int)RoomData.SeatIndexToSeatType(seatIdx), 0);
					cardCount += cmds[seatIdx].cards.Length;
				}
				// The dealer model is queued before the sound and the card commands, so the dealer
				// already knows the total when the deal moves play.
				InitDealer(cardCount);
                if (!isInGameHistroy)
                {
                    // A zero-delay model plays the deal sound in queue order rather than at once.
                    PushMsgToSendQueue (new DelayTimeModel (0f, () => {
                        PDKAudioSourceMgr.instance().playDealCard();
                    }));
                }
                PushMsgToSendQueue(new CardCmds(cmds, isInGameHistroy));
                
				// Play state is entered only after the deal has been queued.
				SetToPlayCard(isInGameHistroy);
			}
		}

		private void InitDealer(int count)
		{
            PushMsgToSendQueue(new CardDealerModel(count, isInGameHistroy));
		}
        

        /// <summary>
        /// Acts only for the own seat when auto-play is off. The legal combinations string is
        /// parsed into combilist, which feeds the validator and the advisor (with the must-hit
        /// cards). The pushed selection model sends the chosen cards back through
        /// requestToPlayCards. canSelect is false when no combination is listed, and this model
        /// never offers a pass.
        /// </summary>
        public void didReceiveRequestToPlayCards(TRequestPlayCardsMsg msg, long receiveTimeTicks)
        {
            if (msg.seatIdx != selfSeatIdx || isInDelegate)
            {
                return;
            }

            RoomData.m_IsActivePlaying = true;

            var cardNos = RoomData.self.remainCards;
            List<List<TPDKUCardNo>> combilist = new List<List<TPDKUCardNo>>();
            GameImport.strToUCardSetArray (msg.combinationsStr, combilist);
            var validator = AIDelegate.GetValidator (false, combilist);

            Advisor advisor = AIDelegate.GetAdvisor (cardNos,
                combilist,
                GameImport.stringToCardNoArray (msg.mustHitCardsStr)
                );

            var interactModel = new CardSelectModel()
            {
                cardArea = CardAreaType.Hand,
                cardAreaIndex = 0,
                action = CardAction.Out,
                canSelect = combilist.Count > 0,
                canPass = false,
                advisor = advisor,
                validator = validator,
                selector = cards => {

                    requestToPlayCards(new TRequestOutCardMsg () {
                        Cards = cards,
                    }, 0);
                }
            };

            PushMsgToSendQueue(interactModel);
        }

        public void didReceivePlayedCards(TPlayedCardsMsg msg, long receiveTimeTicks)
        {
            RoomData.m_IsActivePlaying = false;

            var viewSeat = RoomData.SeatIndexToSeatType(msg.seatIdx);
            TPDKRoomCharacter plr = RoomData.getPlayerInfoBySeatIdx(msg.seatIdx);
            // A null or empty card array means the seat passed; that decides the hook, the bubble
            // and whether the hand changes.
            bool isNull = msg.cards == null || msg.cards.Length == 0;
            
            if (isNull)
            {
                PassCardHook(msg.seatIdx);
            }
            else
            {
                OutCardHook(msg.seatIdx);
            }

            // After any play by the own seat, its hand is locked against selection; banInteract
            // follows the auto-play state.
            if (viewSeat == TSeatType.self)
            {
                PushToView(new CardSelectModel()
                {
                    cardArea = CardAreaType.Hand,
                    cardAreaIndex = 0,
                    canSelect = false,
                    canPass = false,
                    banInteract = isInDelegate,
                });
            }

            if (isNull)
            {
                if (!isInGameHistroy) {
                    PushToView(new GameBubbleModel((int)viewSeat, GetBubbleInfo(GameBubbleType.BuYao), () => {
                        PDKAudioSourceMgr.instance().playOutCardSound(plr.AvatarSex, plr.m_Region.regionID, msg.comb, TCardNo.crBack);
                    }));
                }
            }
            else
            {
                // Cards leave the hand first, then are recorded under the next round number
                // (LastRound + 1).
                plr.delCards(msg.cards);
                plr.addOutCards(plr.LastRound+1, msg.cards);
            }
            // The seat's previous out-area cards are discarded before the new play's effect is
            // queued.
            PushToView(new CardCmds(CardAreaType.Out, (int)viewSeat, null, 
                CardAction.DisCard, CardAreaType.Discard, 0, isInGameHistroy));

            // Evaluated after delCards, so an empty remainCards here means this play used the last
            // card.
            var actionType = CardCombToActionType(msg.comb, msg.cards, msg.isBombSucc, plr.remainCards);

            var outCardEffectModel = new OutCardEffectModel()
            {
                viewSeat = viewSeat,
                cardsInfo = (int)msg.comb,
                cardNos = msg.cards,
                isBombExploded = msg.isBombSucc,
                isInGameHistroy = isInGameHistroy,
                onStartAction = new System.Action(() =>
                {
                    // Both operands are plain bools. A pass has no msg.cards[0], so returning here
                    // keeps the sound code from indexing it.
                    if (isInGameHistroy | isNull)
                    {
                        return;
                    }
                    PDKAudioSourceMgr.instance().playOutCardSound(plr.AvatarSex, plr.m_Region.regionID, msg.comb, msg.cards[0]);
                    PDKAudioSourceMgr.instance().playThrowingCards(viewSeat, msg.cards.Length);
                }),
                gameActionScene = actionType

            };

            // For a special scene in live play, the effect is wrapped with the player's stored
            // game action for that scene. ?. and ?? fall back to default(StoredGameAction) when
            // the user info or its PropInfo is null. Otherwise only the effect's card commands are
            // pushed.
            if (actionType != StoredGameActionScene.None && !isInGameHistroy)
            {
                var gameActionModel = new GameActionModel<OutCardEffectModel> ()
                {
                    Scene = actionType,
                    Action = App.database.UserInfos [plr.m_Name]?.PropInfo?.GetValidGameAction (App.database, actionType) ?? default(StoredGameAction),
                    Data = outCardEffectModel
                };
                PushToView (gameActionModel);
            } else {
                PushToView (outCardEffectModel.GetCardCmds ());
            }
        }

        /// <summary>
        /// The pass bubble returns fixed text. Any other type indexes Messages.csBubble_Card_Counts
        /// by count (default 0), and an exception is logged and yields an empty string.
        /// </summary>
        string GetBubbleInfo(GameBubbleType bubleType, int count = 0)
        {
            if (bubleType == GameBubbleType.BuYao)
            {
                return "不要";
            }
            else
            {
                try
                {
                    return Messages.csBubble_Card_Counts[count];
                }
                catch (Exception e)
                {
                    TextLog.writeLine(TLogType.ltError, e.ToString ());
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Bomb only counts when the server reports it exploded. CardPlane and CardMax (a single 2) only
        /// count for non-exploding plays. If none of these match, an empty hand still returns CardLast.
        /// </summary>
        public StoredGameActionScene CardCombToActionType(TCardCombination comb, TCardNo[] outCards, bool isBombExploded, TCardNo[] remainCards)
        {
            if (isBombExploded)
            {
                if (comb == TCardCombination.cbBomb)
                {
                    return StoredGameActionScene.CardBomb;
                }
            }
            else
            {
                if (comb == TCardCombination.cbTriples || comb == TCardCombination.cbTriplesOfWing)
                {
                    return StoredGameActionScene.CardPlane;
                }
                else if (comb == TCardCombination.cbSingle && outCards != null)
                {
                    if (outCards.Length == 1)
                    {
                        TCardNo cardNo = outCards[0];
                        // The card number is mapped to its rank, so a 2 of any suit counts as
                        // CardMax.
                        if (AiCommon.cardNoToUCardNo[(int)cardNo] == TPDKUCardNo.uc2)
                        {
                            return StoredGameActionScene.CardMax;
                        }
                    }
                }
            }

            if (remainCards.Length == 0)
            {
                return StoredGameActionScene.CardLast;
            }

            return StoredGameActionScene.None;
        }

        /// <summary>
        /// Round end forgets the last play, leaves the active-play state and discards every seat's
        /// out area.
        /// </summary>
        public void didReceiveRoundCompletion(TRoundCompletionInfo info, long receiveTimeTicks)
        {
            RoomData.m_LastPlayedCards = null;
			RoomData.m_IsActivePlaying = false;

			ClearOutCards();
        }

		/// <summary>
		/// The report seat is always stored, but the effect, with sex and region for the voice, is
		/// queued only for a seat inside 0..minPlayerCount-1.
		/// </summary>
		public void didReceiveBaoPai(TBaoPaiMsg msg, long receiveTimeTicks)
		{
			RoomData.m_BaoPaiSeatIndex = msg.seatIdx;
			int serverSeat = msg.seatIdx;
			if (serverSeat >= 0 && serverSeat < TOnlineGameInfos.instance().minPlayerCount)
			{
				BaoPaiEffectView.Model bpModel = new BaoPaiEffectView.Model();
				bpModel.stBaoPaiPlayer = RoomData.SeatIndexToSeatType(msg.seatIdx);
				bpModel.sex = getSex(serverSeat);
				bpModel.regionId = getRegion(serverSeat).regionID;
				PushMsgToSendQueue(bpModel);
			}
			
		}
		
		/// <summary>
		/// Tax goes to analytics except in replay, and in history mode nothing else runs. Each
		/// money entry changes that seat's in-game money and becomes a view change keyed by view
		/// seat, followed by the money-fly animation and the tax display.
		/// </summary>
		public void didReceiveXiaYu(TXiaYuMsg msg, long receiveTimeTicks)
		{
            if (!AppController.Instance.IsReplay)
            {
                GAImportBase.CardTax(msg.tax, RoomData.serverInfo.safeId, true);
            }

            if (isInGameHistroy)
            {
                return;
            }
			MoneyChangeModel.Change[] changes = new MoneyChangeModel.Change[msg.moneyInfos.Length];
			for (int i = 0; i < changes.Length; i ++)
			{
				TXiaYuMoneyInfo info = msg.moneyInfos[i];
				RoomData.getPlayerInfoBySeatIdx(info.seatIndex).ChangeWuxingInGame(info.money);
				changes[i] = new MoneyChangeModel.Change()
				{
					index = (int)RoomData.SeatIndexToSeatType(info.seatIndex),
					delta = info.money,
				};
			}
			PushToView(new MoneyChangeModel()
			{
				changes = changes,
                onStartFlyHeart = () => PDKAudioSourceMgr.instance().playBalanceChipsMoving(),
			});

			PushToView(new TaxCostModel ()
			{
				taxType = "炸弹",
				number = msg.tax,
				changeMoney = false,
			});
		}

        /// <summary>
        /// Virtual; queues the message unchanged.
        /// </summary>
        public virtual void didReceiveReviewGuide(TReviewGuideMsg msg, long receiveTimeTicks)
        {
            PushMsgToSendQueue(msg);
        }

		/// <summary>
		/// Shown at most once per character, since reset and correctInfo clear the flag. The flag
		/// is set even in history mode or with a count of 0, which uses up that one showing.
		/// </summary>
		public void didReceiveRemainCardsCount(TRemainCardsCountMsg msg, long receiveTimeTicks)
		{
			TPDKRoomCharacter ldChr = RoomData.getPlayerInfoBySeatIdx(msg.seatIdx);
            if (ldChr != null && ldChr.m_HasShownRemainCount == false)
			{
				ldChr.m_HasShownRemainCount = true;
                if (isInGameHistroy == false)
                {
                    if (msg.remainCount > 0)
                    {
                        TSeatType seat = RoomData.SeatIndexToSeatType(msg.seatIdx);
                        PushToView(new GameBubbleModel((int)seat, GetBubbleInfo(GameBubbleType.BaoPian, msg.remainCount),
                            () =>
                            {
                                PDKAudioSourceMgr.instance().playRemainCardCountSpeaking(seat, ldChr.AvatarSex, ldChr.m_Region.regionID);
                            }));
                        // A non-self seat that announces a count has its hand switched to the
                        // visible layout; ResetCards switches it back.
                        if (seat != TSeatType.self)
                        {
                            PushMsgToSendQueue(new LayoutChangerModel()
                                {
                                    layout = LayoutType.OtherHandVisible,
                                    areaType = CardAreaType.Hand,
                                    areaIndex = (int)seat,
                                    showAnim = true
                                });
                        }
                    }
                }
			}
		}

		/// <summary>
		/// The seat's hand is replaced wholesale with the server's list.
		/// </summary>
		public void updateRemainCards(TRemainCardsMsg msg, long receiveTimeTicks)
		{
			TPDKRoomCharacter chr = RoomData.getPlayerInfoBySeatIdx(msg.seatIdx);
			if (chr != null)
			{
				chr.clearCards ();
				chr.addCards(msg.cards);
			}
		}

		public void didReceiveGameOver(TGameOverMsg msg, long receiveTimeTicks)
		{
            PushMsgToSendQueue(msg);
		}

        /// <summary>
        /// Room name and seat come from shared data, so callers such as the selector set only
        /// Cards.
        /// </summary>
        public virtual void requestToPlayCards(TRequestOutCardMsg msg, long receiveTimeTicks)
        {
            msg.RoomName = m_CommDataBase.m_RoomName;
            msg.SeatIndex = m_CommDataBase.m_SeatIdx;
            PushMsgToSendQueue(msg);
        }

        /// <summary>
        /// Starts at 1, so view index 0 (self) is left alone, and the other hands return to the
        /// default layout without animation.
        /// </summary>
        void ResetCards()
        {
		    for (int i = 1; i < RoomData.PlayerCount; i ++)
            {
				PushMsgToSendQueue(new LayoutChangerModel()
                {
					layout = LayoutType.OtherHandDefault,
					areaType = CardAreaType.Hand,
					areaIndex = i,
					showAnim = false
				});
			}
        }

        /// <summary>
        /// GameOver runs after the balance snapshot and before ResetCards, so the remaining hands
        /// are shown from the turned-up layouts before they are reset.
        /// </summary>
        public override void didReceiveGameBalance(TGameBalanceMsg msg, long receiveTimeTicks)
		{
            CloseUrgePlayerTrashTalkView();
            SaveBalanceSimpleModel ();
            RecordGameTime();
            GameOver();
            ResetCards();
		}


        /// <summary>
        /// The local named winner holds the self seat's character. The snapshot's multiple is
        /// self's sumCardCount, and isWinner compares self with the winner seat.
        /// </summary>
        void SaveBalanceSimpleModel()
        {
            TPDKRoomCharacter winner = RoomData.getPlayerInfoBySeatIdx(selfSeatIdx);
            m_CommDataBase.m_BalanceSimpleModel = new BalanceSimpleModel()
            {
                unitName = SumCardCountUnitName,
                multiple = winner.m_WinFanInfo.sumCardCount,
                moneyChange = winner.m_WonChip,
                isWinner = selfSeatIdx == RoomData.m_WinnerSeatIndex
            };
        }

		/// <summary>
		/// Every seat's remaining hand moves to its out area so all hands are shown. Each loser
		/// with cards gets a ShowCardCountModel whose Multiple is 0 for 1 card, 2 for a full
		/// MaxCardCount hand and 1 otherwise; a full hand also adds to winTaxiCount. The seat with
		/// no cards left becomes the winner whose bubble and sounds play.
		/// </summary>
		void GameOver()
		{
			CardMove[] cmds = new CardMove[RoomData.PlayerCount];
			List<ShowCardCountModel> switchModels = new List<ShowCardCountModel>(RoomData.PlayerCount - 1);
            TPDKRoomCharacter winner = null;
            TSeatType winnerSeat = default(TSeatType);
            winTaxiCount = 0;
			for (int i = 0; i < RoomData.PlayerCount; i ++)
			{
				TPDKRoomCharacter chr = RoomData.getPlayerInfoBySeatIdx(i);
				TSeatType viewSeat = RoomData.SeatIndexToSeatType(i);
				CardMove cmd = new CardMove(CardAreaType.Hand, (int)viewSeat, chr.remainCards, 
					CardAction.DisCard, CardAreaType.Out, (int)viewSeat, 0);
				cmds[i] = cmd;
				if (chr.remainCardCount > 0)
				{
					switchModels.Add(new ShowCardCountModel()
					{
						Seat = viewSeat,
						CardCount = chr.remainCardCount,
						Multiple = chr.remainCardCount == 1 ? 0 : chr.remainCardCount == RoomCoord.Instance.MaxCardCount ? 2 : 1,
					});
                    if(chr.remainCardCount == RoomCoord.Instance.MaxCardCount)
                    {
                        winTaxiCount++;
                    }
				}
                else
                {
                    winner = chr;
                    winnerSeat = viewSeat;
                }
			}
            PushToView(new GameBubbleModel((int)winnerSeat, GetBubbleInfo(GameBubbleType.BaoPian), () => {
                PDKAudioSourceMgr.instance().playWonLose(winnerSeat == TSeatType.self);
                PDKAudioSourceMgr.instance().playWinSound(winner.AvatarSex, winner.m_Region.regionID);
                PDKAudioSourceMgr.instance().gameOver();
                
            }));
			ClearOutCards();
			ResetCountdown ();
			RoomData.ResetDelegatePlaying();
			UpdateDelegatePlaying();
			PushToView(new CardCmds(cmds, isInGameHistroy) );
			switchModels.ForEach(v => PushToView(v));


			// The next-game model auto-advances when self did not win. OnFinish either starts the
			// next game at once or opens the balance screens.
			bool autoNext = RoomData.m_SeatIdx != RoomData.m_WinnerSeatIndex;
			PushToView (new GameOverModel ()
			{
				NextGameModel = m_CommDataBase.GetNextGameModel(autoNext),
				OnFinish = skipToNextGame => {
					if (skipToNextGame) 
                    {
						FastStartNextGame();
                        GAImportRoom.NextGameInGameResult();
					}
                    else
                    {
						ShowBalance1();
					}
				},
			});
		}

        /// <summary>
        /// Shared by both balance screens; its WrapWaitShareDone wrappers hold their continue
        /// callbacks until sharing is done.
        /// </summary>
        Components.Activity.Share.ShareGameResultController shareCtrler = new Components.Activity.Share.ShareGameResultController();

		/// <summary>
		/// The first balance screen appears only when the winner is self or the score reaches the
		/// big-win threshold, and sharing is allowed only when both hold. Otherwise it goes
		/// straight to ShowBalance2. The score shown is the winner's sumCardCount.
		/// </summary>
		void ShowBalance1()
		{
			int seatIdx = RoomData.m_WinnerSeatIndex;
			TPDKRoomCharacter plr = RoomData.getPlayerInfoBySeatIdx(seatIdx);
			int viewIndex = (int)RoomData.SeatIndexToSeatType(seatIdx);
			int multiple = plr.m_WinFanInfo.sumCardCount;
			PDKPlayerBalance playerBalanceFirstModel = 
				new PDKPlayerBalance()
            {
                seat = (TSeatType)viewIndex,
                info = plr.MakeInfoViewModel(),
                changes = plr != null ? plr.MakeInfoChangesModel() : new Components.PlayerInfo.PlayerInfoChangesModel(),
                score = multiple,
                isWinner = true,
                isBigWin = multiple >= Configs.GetBigWinThreshold(AppController.GameSign),
                isSelf = viewIndex == 0,

                winTaxiCount = winTaxiCount,
                taxiInsuranceCompensate = 0,
            };

			shareCtrler.Init(PushToView);
			if (playerBalanceFirstModel.isBigWin || playerBalanceFirstModel.isSelf)
			{
                shareCtrler.CanShare = (playerBalanceFirstModel.isBigWin && playerBalanceFirstModel.isSelf);

                for (int i = 0; i < m_CommDataBase.PlayerCount; i ++)
				{
					// Every seat's player model is pushed with Null status before the winner panel
					// opens.
					PushToView(m_CommDataBase.GetPlayerModel(i, PlayerModel.Status.Null));
				}
				PDKBalanceModel1 balanceModel1 = new PDKBalanceModel1()
				{
                    show = true,
                    winerBalance = playerBalanceFirstModel,
					playerModel = m_CommDataBase.GetPlayerModel(seatIdx, PlayerModel.Status.Joined),
					cards = plr.getAllOutCards(),
					onFinish = shareCtrler.WrapWaitShareDone(() => 
					{
						PushToView(new PDKBalanceModel1(false));
						ShowBalance2();
					}),
				};
                // forceWuxing is set to the old money from the changes model, so the panel shows
                // the amount before the balance.
                balanceModel1.playerModel.forceWuxing =  new long?(m_CommDataBase.getPlayerInfoBySeatIdx(seatIdx).MakeInfoChangesModel().oldMoney);
                PushToView(balanceModel1);
            }
			else
			{
                shareCtrler.CanShare = false;
				ShowBalance2();
			}
		}

		/// <summary>
		/// Continue hides the screen and runs GameFinish. The next-game action hides it and
		/// fast-starts. Return goes home.
		/// </summary>
		void ShowBalance2()
		{
			PushToView(new GameIntroModel(GameIntroModel.State.Balance, false));
			PushToView(new BalanceSecondModel()
			{
				isShow = true,
				seatModel =
					new PlayerSeatModel()
					{
						seatType = PlayerSeatType.Clockwis,
						playerCount = TOnlineGameInfos.instance().minPlayerCount
					},
                playerBalanceSecondModels = getPlayerBalanceSecondModels (),
				tax = m_CommDataBase.serverInfo.m_Tax,
				onContinueGame = shareCtrler.WrapWaitShareDone(() => {
					PushToView(new BalanceSecondModel() { isShow = false });
					GameFinish();
                    GAImportRoom.NextGameByClickBG();
				}),
				nextGameModel = m_CommDataBase.GetNextGameModel(true, () => {
					PushToView(new BalanceSecondModel() { isShow = false });
					FastStartNextGame();
                    GAImportRoom.NextGameInBalance();
				}, false),
                onReturn = ReturnToHome,
			});
		}

        /// <summary>
        /// Builds one entry per view seat and maps it to the server seat with getMapSeatIdx.
        /// forceWuxing is current wuxing minus moneyChange, giving the value before the balance:
        /// 1200 with a change of +200 gives 1000.
        /// </summary>
        List<PlayerBalanceSecondModel> getPlayerBalanceSecondModels()
        {
            int maxSeat = RoomData.PlayerCount;
            var secondModels = new List<Components.PerspectiveBalance.PlayerBalanceSecondModel>();
            for (int seatIdx = 0; seatIdx < maxSeat; seatIdx++)
            {
                var secondModel = new Components.PerspectiveBalance.PlayerBalanceSecondModel();
                secondModels.Add(secondModel);

                secondModel.seat = (TSeatType)seatIdx;
                int serverSeat = GameImport.getMapSeatIdx(selfSeatIdx, (TSeatType)seatIdx);
                secondModel.isWon = serverSeat == RoomData.m_WinnerSeatIndex;
                TPDKRoomCharacter plrInfo = RoomData.getPlayerInfoBySeatIdx(serverSeat);
                if (plrInfo != null)
                {
                    secondModel.playerModelBeforeBalance = m_CommDataBase.GetPlayerModel(serverSeat, PlayerModel.Status.Joined);
                    secondModel.playerInfoChangesModel = plrInfo.MakeInfoChangesModel();
                    if (secondModel.playerModelBeforeBalance.info != null)
                    {
                        secondModel.playerModelBeforeBalance.forceWuxing =
                            secondModel.playerModelBeforeBalance.info.UserInfo.wuxing - secondModel.playerInfoChangesModel.moneyChange;
                    }
                    secondModel.isBigWin = plrInfo.m_WinFanInfo.sumCardCount >= Configs.GetBigWinThreshold(AppController.GameSign);
                    secondModel.balanceItems.Add(new BalanceItem(SumCardCountUnitName, plrInfo.m_WinFanInfo.sumCardCount));
                }
                // isBigWin stays false for an empty seat, so no flag is added there.
                if (secondModel.isBigWin)
                {
                    secondModel.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.BigWin));
                }
                // The continuing-dealer flag carries m_MakerTimes from the dealer message.
                if (RoomData.m_MakerSeatIdx == serverSeat)
                {
                    secondModel.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.BankerContinue, RoomData.m_MakerTimes));
                }
            }
            return secondModels;
        }

		/// <summary>
		/// GameFinish and FastStartNextGame both reset the card view first and then finish the
		/// balance or start the next game.
		/// </summary>
		void GameFinish()
        {
			ResetGameView();
            OnBalanceFinish();
		}

        void FastStartNextGame()
        {
            ResetGameView();
            StartNextGame();
        }
		
		/// <summary>
		/// Index i is used directly as the out-area index, and each area's cards are moved to the
		/// discard area.
		/// </summary>
		void ClearOutCards()
		{
			CardMove[] cmds = new CardMove[RoomData.PlayerCount];
			for (int i = 0; i < cmds.Length; i ++)
			{
				cmds[i] = new CardMove(CardAreaType.Out, i, null, CardAction.DisCard, CardAreaType.Discard, 0, 0);
			}
			PushMsgToSendQueue(new CardCmds(cmds, isInGameHistroy));
		}
		
		/// <summary>
		/// One reset command clears the card view and a second clears the shown card counts.
		/// </summary>
		void ResetGameView()
		{
			PushToView(new CardCmds() { reset = true });
            PushMsgToSendQueue(new ShowCardCountModel() { reset = true });
		}
    }
}
