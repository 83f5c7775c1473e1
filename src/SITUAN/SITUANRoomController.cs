/*
 * Drives one room of a team card game on the client. Each server message is handled by a
 * didReceive or Receive method, which updates RoomData and the per-seat characters and then queues
 * view models, requests and delays through PushMsgToSendQueue, or sends some straight to the view
 * through PushToView. The handlers expect this order: game start resets per-game arrays and flags;
 * FanPai and one FaPai per player deal the hands and start play; play, pass and round messages
 * follow. Then WinFan builds RoomData.teamResult, which WinNone, WinNoneMoney and the balance
 * screens read. Closing the balance resets the table for the next game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameBase;
using Components.Card;
using Components.Card.Updater;
using Components.PlayerInfo;
using Components.PerspectiveBalance;
using Common;
using Common.GameModel;
using Common.GameModel.Flag;
using Common.GameModel.GameResult;
using Common.GameModel.GameResult.View;
using Common.GameModel.Chat;
using Components.Balance;

using Components.Cinematics;
using ChinesePokerAI;

using Req = SITUAN.Comm.Req;
using Resp = SITUAN.Comm.Resp;
using SITUAN.AI;

namespace SITUAN {
	/// <summary>
	/// Server seat indexes are turned into view seats with SeatIndexToSeatType. In this controller
	/// the view seat self is the local hand (hand area 0), and third is the teammate whose hand is
	/// area 2.
	/// </summary>
	public class SITUANRoomController : PokerRoomController<SITUANRoomData> {
		/// <summary>
		/// Counts FaPai messages since the last game start. It counts messages, not distinct seats,
		/// so a repeated seat also moves it toward PlayerCount.
		/// </summary>
		int dealCardCount;
		/// <summary>
		/// True while the local player has been asked to play from the teammate's hand.
		/// OutCardFinish clears it when the teammate seat finishes a play or pass. PushQAModel also
		/// reads it to decide on warnings.
		/// </summary>
		bool isControlFriend;

		#region 处理网络数据

		/// <summary>
		/// After the base handling, the room info model is sent again so the view shows the room it
		/// has just moved to.
		/// </summary>
		public override void didReceiveChangeRoom(TChangeRoomMsg msg, long receiveTimeTicks) {
			base.didReceiveChangeRoom(msg, receiveTimeTicks);
			PushMsgToSendQueue(new RoomInfoModel(m_CommDataBase.serverInfo, m_CommDataBase.m_RoomName));
		}

		public override void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks) {
			base.didReceiveGameStarted(msg, receiveTimeTicks);

			// Audio is optional. When the manager exists, the background music starts and each
			// view seat gets the voice of the player sitting there.
			if (PokerAudioManager<SITUANAudioManager>.Instance != null) {
				PokerAudioManager<SITUANAudioManager>.Instance.PlayBgm(false);
				for (int i = 0; i < RoomData.PlayerCount; i++) {
					PokerAudioManager<SITUANAudioManager>.Instance.SetVoice(RoomData.SeatIndexToSeatType(i), RoomData.GetVoiceInfo(i));
				}
			}
			PushMsgToSendQueue(new RoomInfoModel(m_CommDataBase.serverInfo, m_CommDataBase.m_RoomName));
			// Both arrays are rebuilt for each game. teamIDs is indexed by view seat (the
			// TSeatType cast), while youLevel is indexed by server seat index, as CardCountHint
			// and the balance code also use it.
			RoomData.teamIDs = new int[RoomData.PlayerCount];
			RoomData.youLevel = new int[RoomData.PlayerCount];
			for (int i = 0; i < RoomData.PlayerCount; ++i) {
				SITUANRoomCharacter player = RoomData.getPlayerInfoBySeatIdx(i);
				// Team ids are computed relative to teamIDStartSeat, which is the local seat
				// index. The same reference is used for team scores later, so ids and scores line
				// up.
				int teamId = SITUANRoomData.GetTeamID(i, teamIDStartSeat);
				TSeatType seatType = RoomData.SeatIndexToSeatType(i);
				RoomData.teamIDs[(int)seatType] = teamId;
				
				PushMsgToSendQueue(RoomData.GetPlayerModel(i, PlayerModel.Status.Joined));
				PushMsgToSendQueue(new TeamFlag((int)seatType, teamId));
				PushMsgToSendQueue(new DunFlag((int)seatType, false));
				PushMsgToSendQueue(new LiangPaiFlag((int)seatType, false));
				PushMsgToSendQueue(new YouFlag((int)seatType, 0));
				PushMsgToSendQueue(new PlayerScoreModel((int)seatType, 0));
				// -1 marks a seat that has not finished its hand yet. CardCountHint stores the
				// real level when that seat reports zero cards left.
				RoomData.youLevel[i] = -1;
			}
			// lastScores is only set by a WinFan that is not a balance. When it exists, the
			// previous game's team scores are shown at the start.
			int[] lastScores = this.RoomData.lastScores;
			if (lastScores != null)
				PushMsgToSendQueue(new LastGameScoreModel(SITUANRoomData.GetTeamScore(lastScores, teamIDStartSeat), false));
			// The counter must return to zero here, or the next game's deal would be laid out
			// before every hand arrives.
			dealCardCount = 0;
			PushMsgToSendQueue(new ScoreInTableModel(0));
			InitQASelect();
			InitUrgePlayerTrashTalkView();
		}

		/// <summary>
		/// The stored card is looked up when the deal is laid out, so FanPai has to arrive before
		/// the last FaPai of the game.
		/// </summary>
		public void didReceiveFanPai(Resp.FanPai msg, long ticks) {
			RoomData.makerCard = msg.card;
		}

		/// <summary>
		/// Each FaPai carries one seat's hand. The cards go into that player's state right away,
		/// but nothing moves on screen until one message per player has arrived.
		/// </summary>
		public void didReceiveFaPai(Resp.FaPai msg, long receiveTimeTicks) {
			// The turn countdown is reset on every deal message.
			ResetCountdown();
			dealCardCount++;
			PokerRoomCharacter player = getPlayerInfoBySeatIdx(msg.seatIndex);
			if (player != null)
				player.addCards(msg.cards);

			if (msg.seatIndex == RoomData.m_SeatIdx) {
				// ToList gives a separate list of the local starting hand. The first balance
				// screen shows this list after the hand has been played out.
				selfInitialHandCard = msg.cards.ToList();
			}

			// Once PlayerCount deal messages have arrived, the whole deal is laid out at once from
			// each player's remainCards.
			if (dealCardCount >= RoomData.PlayerCount) {
				// Only a seat other than self that holds makerCard replaces this default. If the
				// local player holds it, or nobody does, makerSeat stays self.
				TSeatType makerSeat = TSeatType.self;
				int playerCnt = RoomData.PlayerCount;
				CardMove[] moves = new CardMove[playerCnt];
				// This adds up every dealt card plus the four base cards and hands the total to
				// the dealer model. For example, four hands of 10 cards give 40 + 4 = 44.
				int jianKaChangDu = 0;
				for (int i = 0; i < playerCnt; i++) {
					TCardNo[] curPlayerCards = getPlayerInfoBySeatIdx(i).remainCards;
					TSeatType viewSeat = RoomData.SeatIndexToSeatType(i);
					moves[i] = new CardMove(CardAreaType.Init, 0,
						curPlayerCards,
						CardAction.Deal, CardAreaType.Hand, (int)viewSeat, 0);
					jianKaChangDu += curPlayerCards.Length;
					// 发牌结束后再给庄位开放排序
					if (viewSeat != TSeatType.self && Array.IndexOf(curPlayerCards, RoomData.makerCard) > -1) {
						makerSeat = viewSeat;
					}
				}
				// The four entries keep their default values. BasePai later moves the real base
				// cards into the base area.
				TCardNo[] initCards = new TCardNo[4];
				jianKaChangDu += initCards.Length;
				PushMsgToSendQueue(new CardDealerModel(jianKaChangDu, isInGameHistroy));
				// The flag is captured by the callback so that the 1.5-second deal sound starts
				// only the first time the callback runs.
				bool playedAudio = false;
				PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy,
					(co, ca) => {
						if (!playedAudio && PokerAudioManager<SITUANAudioManager>.Instance != null) {
							playedAudio = true;
							PokerAudioManager<SITUANAudioManager>.Instance.StartCoroutine(PokerAudioManager<SITUANAudioManager>.Instance.PlayDealCardsForSecondsCo(1.5f));
						}
						// When the callback reaches the maker's hand area, it selects the maker
						// card there and re-sorts that hand. Animation is passed only when not
						// viewing game history.
						if ((TSeatType)co[0].cardArea.areaIndex == makerSeat) {
							var makeCard = Array.Find(co, cardObj => cardObj.Value == (int)RoomData.makerCard);
							if (makeCard != null) {
								makeCard.isSelected = true;
								makeCard.cardArea.ReSort(!isInGameHistroy);
							}
						}
					}
				));
				// The base cards are dealt as a second command after the hands. Its completion
				// callback then queues the table score background.
				moves = new CardMove[] {
				new CardMove(CardAreaType.Init, 0, initCards, CardAction.PutBase, CardAreaType.Base, 0, 0) };
				PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy,
					(co, ca) => {
						PushMsgToSendQueue(new TableScoreBgFlag() { show = true });
					}
				));

				// The own hand becomes selectable once dealing ends, but interaction stays blocked
				// while play is delegated.
				PushMsgToSendQueue(new View.CardAreaSelectorModel() {
					cardArea = CardAreaType.Hand,
					cardAreaIndex = 0,
					canSelect = true,
					banInteract = isInDelegate
				});

				// 发牌动画后延一点再开始游戏
				PushMsgToSendQueue(new DelayTimeModel(1));
				SetToPlayCard(isInGameHistroy);
			}
		}

		TCardNo[] SelfHandCard { get { return getPlayerInfoBySeatIdx(RoomData.m_SeatIdx).remainCards; } }

		/// <summary>
		/// This only stores the DunCount and DunCards for the seat. XiaYu reads them later to show
		/// the cards and the bubble count.
		/// </summary>
		public void didReceiveDun(Resp.Dun msg, long ticks) {
			SITUANRoomCharacter player = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);
			if (player != null) {
				player.DunCount = msg.count;
				player.DunCards = msg.cards;
			}
		}

		/// <summary>
		/// seatIndex[0] is the seat whose dun is shown. The method relies on an earlier Dun message
		/// for that seat having filled DunCards and DunCount.
		/// </summary>
		public void didReceiveXiaYu(Resp.XiaYu msg, long ticks) {
			SITUANRoomCharacter biWinPlayer = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex[0]);
			if (biWinPlayer != null) {
				TSeatType biWinSeat = RoomData.SeatIndexToSeatType(msg.seatIndex[0]);
				PushMsgToSendQueue(new DunFlag() { index = (int)biWinSeat, yes = true });
				GameBubbleModel bubbleModel = new GameBubbleModel((int)biWinSeat, string.Format("亮{0}墩", biWinPlayer.DunCount), null);
				PushMsgToSendQueue(bubbleModel);
				// The dun cards are moved out of the hand for display, with a sound when the move
				// runs. The later move returns them to the hand, so the hand is left as it was.
				CardMove[] moves = new CardMove[] {
					new CardMove(CardAreaType.Hand, (int)biWinSeat, biWinPlayer.DunCards, CardAction.Null, CardAreaType.Out, (int)biWinSeat, 0)
				};
				PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy,
				   (co, ca) => {
					   if (PokerAudioManager<SITUANAudioManager>.Instance != null) {
						   PokerAudioManager<SITUANAudioManager>.Instance.playShowDun();
					   }
				   }
			   ));
				// seatIndex[i] is paired with moneyChange[i], so moneyChange needs at least as
				// many entries as seatIndex. Each seat's in-game money is changed before the fly
				// animation is queued.
				MoneyChangeModel.Change[] changes = new MoneyChangeModel.Change[msg.seatIndex.Length];

				for (int i = 0; i < changes.Length; i++) {
					RoomData.getPlayerInfoBySeatIdx(msg.seatIndex[i]).ChangeWuxingInGame(msg.moneyChange[i]);

					changes[i] = new MoneyChangeModel.Change() {
						index = (int)RoomData.SeatIndexToSeatType(msg.seatIndex[i]),
						delta = msg.moneyChange[i]
					};
				}
				PushMsgToSendQueue(new MoneyChangeModel(
					changes,
					() => {
						if (PokerAudioManager<SITUANAudioManager>.Instance != null) {
							PokerAudioManager<SITUANAudioManager>.Instance.playFlyHeart();
						}
					}
				));

				moves = new CardMove[] {
					new CardMove(CardAreaType.Out, (int)biWinSeat, biWinPlayer.DunCards, CardAction.Null, CardAreaType.Hand, (int)biWinSeat, 0)
				};
				PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy));

			}
		}

		/// <summary>
		/// Only the seat named as controller acts, and only when play is not delegated. Any other
		/// client returns without showing a selector.
		/// </summary>
		public void didReceiveDaPaiSelect(Resp.DaPaiSelect msg, long receiveTimeTicks) {
			// seatIndex，control在后端发送时已经换算过，是服务器的统一排列
			if (msg.controlSeatIndex != RoomData.m_SeatIdx || isInDelegate)
				return;
			TCardNo[] curPlayerCards = getPlayerInfoBySeatIdx(msg.seatIndex).remainCards;

			// The advisor suggests cards to pick and the unpick advisor handles cancel. The
			// validator checks a chosen set against msg.ValidCards.
			Advisor advisor = CardsMatch.GetAdvisor(curPlayerCards, msg.ValidCards, msg.isRoundLeader);
			Advisor unpickAdvisor = CardsMatch.GetUnPickAdvisor(curPlayerCards, msg.ValidCards, msg.isRoundLeader); 
			Func<TCardNo[], bool> validator = CardsMatch.GetValidator(msg.ValidCards);
			// msg.IsSelf decides whether the selector acts on the own hand (area 0) or on the
			// teammate's hand (area 2).
			int sIdx = msg.IsSelf ? 0 : 2;

			// A round leader gets no cancel button, so it cannot pass. The confirm button only
			// shows when the server sent a set of valid cards.
			PushMsgToSendQueue(new View.CardAreaSelectorModel() {
				cardArea = CardAreaType.Hand,
				cardAreaIndex = sIdx,
				action = CardAction.Null,
				canSelect = true,
				showCancel = !msg.isRoundLeader,
				showConfirm = msg.ValidCards != null,
				advisor = advisor,
				advisorOfCancel = unpickAdvisor,
				validator = validator,
				selector = cards =>	{
					// A null selection is sent as a pass (NullPai), and any other selection as a
					// play (DaPai). msg.key is echoed back in both requests.
					if (cards == null)
						PushMsgToSendQueue(new Req.NullPai(m_CommDataBase.m_RoomName, msg.controlSeatIndex, msg.seatIndex, msg.key));
					else
						PushMsgToSendQueue(new Req.DaPai(m_CommDataBase.m_RoomName, msg.controlSeatIndex, msg.seatIndex, msg.key, cards));
				}
			});

			// When playing for the teammate, the teammate's hand switches to the control layout.
			// That player's view is hidden, and the urge view closes through SetIsControlFriend.
			if (!msg.IsSelf) {
				SetIsControlFriend(true);
				PushMsgToSendQueue(new LayoutChangerModel() {
					areaType = CardAreaType.Hand,
					areaIndex = sIdx,
					layout = LayoutType.HandShowControl,
					showAnim = false
				});
				PushMsgToSendQueue(new PlayerViewTogglerModel() {
					index = sIdx,
					viewType = ViewType.Hidden,
					showAnim = !isInGameHistroy
				});
			}
		}

		/// <summary>
		/// The urge/trash-talk view is closed while the local player controls the teammate's hand,
		/// and set up again when control ends.
		/// </summary>
		void SetIsControlFriend(bool canControllerFriend) {
			this.isControlFriend = canControllerFriend;
			if (canControllerFriend)
				CloseUrgePlayerTrashTalkView();
			else
				InitUrgePlayerTrashTalkView();
		}

		/// <summary>
		/// The played cards leave the player's hand and are recorded as out cards under the round
		/// after LastRound. Selection is then updated for own or teammate plays.
		/// </summary>
		public void didReceiveDaPai(Resp.DaPai msg, long receiveTimeTicks) {
			OutCardHook(msg.seatIndex);
			SITUANRoomCharacter player = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);
			if (player != null) {
				player.delCards(msg.cards);
				int lastRound = player.LastRound;
				player.addOutCards(lastRound + 1, msg.cards);
			}
			TSeatType viewSeat = RoomData.SeatIndexToSeatType(msg.seatIndex);
			OutCardFinish(viewSeat, false);

			// The seat's previous out cards are discarded first, then the new cards move from hand
			// to the out area. The last argument is 5 for plays of more than three cards or of
			// type ucYYYZ, and 1 otherwise, so a four-card play passes 5.
			CardMove[] moves = new CardMove[] {
				new CardMove(CardAreaType.Out, (int)viewSeat, null, CardAction.DisCard, CardAreaType.Discard, 0, 0),
				new CardMove(CardAreaType.Hand, (int)viewSeat, msg.cards, CardAction.Out, CardAreaType.Out, (int)viewSeat,
					msg.cards.Length > 3 || msg.uCardType == TSITUANUCardNo.ucYYYZ ? 5 : 1) };
			PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy, null));
			int cardCount = msg.cards.Length;
			// The sounds run from a zero-length delay, so they start when the queue reaches this
			// point. Plays of four or more cards get the bomb sound instead of the normal play
			// sound.
			PushMsgToSendQueue(new DelayTimeModel(0, () => {
				if (PokerAudioManager<SITUANAudioManager>.Instance != null) {
					PokerAudioManager<SITUANAudioManager>.Instance.PlayOutCards(viewSeat, msg.cards);
					if (cardCount < 4)
						PokerAudioManager<SITUANAudioManager>.Instance.playOutCard();
					else
						PokerAudioManager<SITUANAudioManager>.Instance.playBomb();
				}
			}));
			// Point cards in the play flash once in the out area. Plays without point cards push
			// no colour change.
			TCardNo[] points = CardsMatch.GetPointCards(msg.cards);
			if (points.Length > 0) {
				PushMsgToSendQueue(new CardColorChangerModel() {
					type = CardAreaType.Out,
					index = (int)viewSeat,
					color = CardColor.Highlight,
					targets = points,
					flashTimes = 1
				});
			}
		}

		/// <summary>
		/// Only acts when the seat that played or passed is self or the teammate. On a pass, the
		/// picked cards are unpicked as selection is turned off.
		/// </summary>
		private void OutCardFinish(TSeatType seat, bool isPass) {
			// The teammate's hand area is set unselectable, while the own hand is set selectable
			// again.
			if (seat == TSeatType.self || seat == TSeatType.third) { // 出牌者是自己的队友
				if (seat == TSeatType.third) {
					PushMsgToSendQueue(new View.CardAreaSelectorModel() {
						cardArea = CardAreaType.Hand,
						cardAreaIndex = 2,
						canSelect = false,
						unPickCardsWhenUnSelectable = isPass,
						banInteract = isInDelegate
					});
				}

				PushMsgToSendQueue(new View.CardAreaSelectorModel() {
					cardArea = CardAreaType.Hand,
					cardAreaIndex = 0,
					canSelect = true,
					unPickCardsWhenUnSelectable = isPass,
					banInteract = isInDelegate
				});

				// When the local player had been controlling the teammate, the teammate's hand and
				// view are restored and the control flag is cleared.
				if (isControlFriend && seat == TSeatType.third) {
					PushMsgToSendQueue(new LayoutChangerModel() {
						areaType = CardAreaType.Hand,
						areaIndex = 2,
						layout = LayoutType.HandShow,
						showAnim = false
					});
					PushMsgToSendQueue(new PlayerViewTogglerModel() {
						index = 2,
						viewType = ViewType.FullyVisible,
						showAnim = !isInGameHistroy
					});
					SetIsControlFriend(false);
				}
			}
		}

		/// <summary>
		/// A pass shows a bubble, clears that seat's out area, and plays the pass voice when the
		/// discard move runs.
		/// </summary>
		public void didReceiveNullPai(Resp.NullPai msg, long ticks) {
			PassCardHook(msg.seatIndex);
			TSeatType viewSeat = RoomData.SeatIndexToSeatType(msg.seatIndex);
			OutCardFinish(viewSeat, true);
			GameBubbleModel bubbleModel = new GameBubbleModel((int)viewSeat, "不要", null);
			PushMsgToSendQueue(bubbleModel);

			CardMove[] moves = new CardMove[] {
				new CardMove(CardAreaType.Out, (int)viewSeat, null, CardAction.DisCard, CardAreaType.Discard, 0, 0)};
			PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy,
				(i, c) => {
					if (PokerAudioManager<SITUANAudioManager>.Instance != null) {
						PokerAudioManager<SITUANAudioManager>.Instance.PlayPass(viewSeat);
					}
				}
			));
		}

		public void didReceivePaiFen(Resp.PaiFen msg, long ticks) {
			PushMsgToSendQueue(new ScoreInTableModel(msg.score));
		}

		/// <summary>
		/// The displayed score is only raised. A score equal to or below the stored one is ignored,
		/// with no view update and no sound.
		/// </summary>
		public void didReceiveAchievement(Resp.Achievement msg, long ticks) {
			SITUANRoomCharacter player = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);
			if (player != null && player.Score < msg.score) {
				player.Score = msg.score;
				TSeatType viewSeat = RoomData.SeatIndexToSeatType(msg.seatIndex);
				PushMsgToSendQueue(new PlayerScoreModel((int)viewSeat, msg.score));
				if (PokerAudioManager<SITUANAudioManager>.Instance != null) {
					PushMsgToSendQueue(new DelayTimeModel(0, () => {
						PokerAudioManager<SITUANAudioManager>.Instance.playGetPoint();
					}));
				}
			}
		}

		/// <summary>
		/// At the end of a round the winner seat goes to the game data model. Every seat's out area
		/// is cleared, and the table score goes back to 0.
		/// </summary>
		public void didReceiveDaPaiResult(Resp.DaPaiResult msg, long ticks) {
			PushMsgToSendQueue(new NCGZ.GameDataModel() {
				roundWinnerSeat = RoomData.SeatIndexToSeatType(msg.winnerSeatIndex)
			});
			TSeatType viewSeat;
			int playerCnt = RoomData.PlayerCount;
			CardMove[] moves = new CardMove[playerCnt];
			for (int i = 0; i < playerCnt; i++) {
				viewSeat = RoomData.SeatIndexToSeatType(i);
				moves[i] = new CardMove(CardAreaType.Out, (int)viewSeat, null, CardAction.DisCard, CardAreaType.Discard, 0, 0);
			}
			PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy));
			PushMsgToSendQueue(new ScoreInTableModel(0));
		}

		/// <summary>
		/// The bubble shows the remaining card count, or the finished text when the count is 0.
		/// </summary>
		public void didReceiveCardCountHint(Resp.CardCountHint msg, long ticks) {
			TSeatType seat = RoomData.SeatIndexToSeatType(msg.seatIndex);
			GameBubbleModel bubbleModel = new GameBubbleModel((int)seat,
				msg.lastCardCount > 0 ? string.Format("报牌{0}张", msg.lastCardCount) : "出完啦", null);
			PushMsgToSendQueue(bubbleModel);

			// A finished seat gets a You flag of youLevel + 1, so a level of 0 shows as 1. The raw
			// level is kept in RoomData.youLevel for the balance screen, and the seat is made
			// fully visible.
			if (msg.lastCardCount == 0) {
				PushMsgToSendQueue(new YouFlag((int)seat, msg.youLevel + 1));
				RoomData.youLevel[msg.seatIndex] = msg.youLevel;
				PushMsgToSendQueue(new PlayerViewTogglerModel() {
					index = (int)seat,
					viewType = ViewType.FullyVisible,
					showAnim = !isInGameHistroy
				});
			}
			// The card-count layout is applied only when the seat is another player's, its hand is
			// not already shown, and it is not the teammate while the local player has shown
			// cards. Cards must also remain.
			bool is_self_show_hand = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex).HasShowHand;
			if (seat != TSeatType.self && !is_self_show_hand) {
				if (!(seat == TSeatType.third && RoomData.self.IsLiangPai)) {
					if (msg.lastCardCount > 0) {
						PushMsgToSendQueue(new LayoutChangerModel() {
							areaType = CardAreaType.Hand,
							areaIndex = (int)seat,
							layout = LayoutType.OtherHandVisible,
							showAnim = false
						});
					}
				}
			}
			// The report voice plays first, and the count voice follows 0.5 seconds later on the
			// app's coroutine runner.
			if (msg.lastCardCount > 0 && PokerAudioManager<SITUANAudioManager>.Instance != null) {
				// 延迟播放先报后出音效
				PushMsgToSendQueue(new DelayTimeModel(0, () => {
					PokerAudioManager<SITUANAudioManager>.Instance.PlayBaoPai(seat);
					AppController.Instance.StartCoroutine(CoroutineAnimCreator.DelayAction(0.5f, () => {
						PokerAudioManager<SITUANAudioManager>.Instance.PlayBaoPaiCount(seat, msg.lastCardCount);
					}));
				}));
			}
		}

		/// <summary>
		/// The local seat's own show-hand message is ignored, since that hand is already held
		/// locally.
		/// </summary>
		public void didReceiveHandPai(Resp.HandPai msg, long ticks) {
			if (msg.seatIndex == RoomData.m_SeatIdx && msg.showCard) {
				return;
			}

			SITUANRoomCharacter player = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);
			// For other seats the hand is replaced by the message cards. A null card list leaves
			// that hand empty.
			if (player != null && msg.seatIndex != RoomData.m_SeatIdx) {
				player.clearCards();
				if (msg.cards != null)
					player.addCards(msg.cards);
			}

			TSeatType viewSeat = RoomData.SeatIndexToSeatType(msg.seatIndex);
			LayoutChangerModel layoutModel = new LayoutChangerModel() {
				areaType = CardAreaType.Hand,
				areaIndex = (int)viewSeat,
				layout = LayoutType.HandShow,
				showAnim = false
			};

			CardCmds cardCmd = new CardCmds(CardAreaType.Hand, (int)viewSeat, msg.cards, CardAction.Deal, CardAreaType.Hand, (int)viewSeat, true);

			// The show-hand view runs only the first time a seat shows its hand. Any later or
			// non-show update pushes the layout and cards directly.
			if (msg.showCard && !player.HasShowHand) {
				player.HasShowHand = true;

				SITUAN.View.ShowHandCardView.Model showHandCardViewModel = new SITUAN.View.ShowHandCardView.Model
				{
					cardCmds = cardCmd,
					layoutChangerModel = layoutModel,
					seat = viewSeat,
					sex = player.AvatarSex,
					isHistory = RoomData.m_IsInGameHistroy
				};

				PushMsgToSendQueue(showHandCardViewModel);
			}
			else {
				PushMsgToSendQueue(layoutModel);
				PushMsgToSendQueue(cardCmd);
			}
		}

		/// <summary>
		/// The table score background is hidden, and the base cards are placed and laid open with
		/// animation.
		/// </summary>
		public void didReceiveBasePai(Resp.BasePai msg, long ticks) {
			PushMsgToSendQueue(new TableScoreBgFlag() { show = false });

			CardMove[] moves = new CardMove[] {
				new CardMove(CardAreaType.Base, 0, msg.cards, CardAction.Null, CardAreaType.Base, 0, 0)};
			PushMsgToSendQueue(new CardCmds(moves, true));
			PushMsgToSendQueue(new LayoutChangerModel() {
				areaType = CardAreaType.Base,
				areaIndex = 0,
				layout = LayoutType.BaseShow,
				showAnim = true
			});

			// Point cards flash five times, 0.4 seconds each, over 2 seconds. Without point cards
			// there is a plain 2-second delay, then the base cards go to the discard area.
			TCardNo[] points = CardsMatch.GetPointCards(msg.cards);
			if (points.Length > 0) {
				PushMsgToSendQueue(new CardColorChangerModel() {
					type = CardAreaType.Base,
					index = 0,
					color = CardColor.Highlight,
					targets = points,
					flashTimes = 5,
					flashDuration = .4f,
					animTimeTaken = 2
				});
			}
			else {
				PushMsgToSendQueue(new DelayTimeModel(2));
			}
			moves = new CardMove[] {
				new CardMove(CardAreaType.Base, 0, msg.cards, CardAction.Null, CardAreaType.Discard, 0, 0)};
			PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy));
		}

		List<TCardNo> selfInitialHandCard = new List<TCardNo>();

		/// <summary>
		/// Per-seat scores are summed into team scores around the local seat, and the winner is
		/// chosen from those totals.
		/// </summary>
		public void didReceiveWinFan(Resp.WinFan msg, long ticks) {
			int[] scores = msg.scores;
			int[] teamScore = SITUANRoomData.GetTeamScore(scores, teamIDStartSeat);

			int winerTeamId = SITUANRoomData.GetWinnerTeamID(teamScore);

			var teamScoreResult = new TeamScoreResult(
				scores, RoomData.teamIDs, teamScore, winerTeamId, (int)RoomData.SeatIndexToSeatType(RoomData.m_SeatIdx));
			// A result that is not a balance has no winner, and its scores are kept for the next
			// game's last-score display. On a balance with ShuangGuan, the winner's seat team
			// replaces the computed winner.
			if (msg.isBalance == false) {
				teamScoreResult.winnerTeamId = -1;
				RoomData.lastScores = scores;
			}
			else {
				if (msg.isShuangGuan) {
					teamScoreResult.winnerTeamId = SITUANRoomData.GetTeamID(msg.winnerSeatIndex, teamIDStartSeat);
					teamScoreResult.isShuangGuan = true;
				}
			}

			// The 3D result view shows during live play, or whenever the result is a balance, even
			// in history or replay.
			if ((!RoomData.m_IsInGameHistroy && !AppController.Instance.IsReplay) || msg.isBalance)
				PushToView(new TeamScoreResult3DView.TeamScoreResultViewModel {
					isShow = true,
					teamScoreResult = teamScoreResult
				});

			// The stored result is read later by WinNone, WinNoneMoney, the balance models and
			// SaveBalanceSimpleModel.
			RoomData.teamResult = teamScoreResult;

			// A default model resets the question/answer menu, and the seat flags are cleared for
			// the end of the game.
			PushMsgToSendQueue(default(GameQASelectModel));
			ClearPlayerFlag();
		}

		/// <summary>
		/// This needs a teamResult stored by an earlier WinFan, since it only overwrites that
		/// result's winner.
		/// </summary>
		public void didReceiveWinNone(Resp.WinNone msg, long ticks) {
			RoomData.teamResult.winnerTeamId = -1;
		}

		/// <summary>
		/// The tax is taken from every player's in-game money. The stored team result is pushed
		/// again and the desktop is reset.
		/// </summary>
		public void didReceiveWinNoneMoney(Resp.WinNoneMoney msg, long ticks) {
			for (int i = 0; i < RoomData.PlayerCount; i++) {
				RoomData.getPlayerInfoBySeatIdx(i).ChangeWuxingInGame(-msg.tax);
			}
			PushMsgToSendQueue(new TaxCostModel(msg.tax));
			PushMsgToSendQueue(RoomData.teamResult);
			ResetDesktop();

			if (!AppController.Instance.IsReplay)
				GAImportBase.GameTax(m_CommDataBase.serverInfo.safeId, msg.tax, true);
		}

		/// <summary>
		/// The tax is kept so that GetBalanceSecondModel can show it. The analytics call is skipped
		/// in replays.
		/// </summary>
		public override void didReceiveGameTax(TGameTaxMsg msg, long receiveTimeTicks) {
			if (!AppController.Instance.IsReplay)
				GAImportBase.GameTax(m_CommDataBase.serverInfo.safeId, msg.Tax, true);
			RoomData.taxCost = new TaxCostModel(msg.Tax);
		}

		/// <summary>
		/// SaveBalanceSimpleModel and ShowBalances both read RoomData.teamResult, so WinFan must
		/// have been handled before this message.
		/// </summary>
		public override void didReceiveGameBalance(TGameBalanceMsg msg, long receiveTimeTicks) {
			SaveBalanceSimpleModel();
			InitUrgePlayerTrashTalkView();
			RecordGameTime();
			ResetCountdown();
			RoomData.ResetDelegatePlaying();
			UpdateDelegatePlaying();
			ShowBalances();
		}

		void SaveBalanceSimpleModel() {
			SITUANRoomCharacter player = RoomData.getPlayerInfoBySeatIdx(selfSeatIdx);
			TSeatType seat = RoomData.SeatIndexToSeatType(selfSeatIdx);

			m_CommDataBase.m_BalanceSimpleModel = new BalanceSimpleModel() {
				unitName = string.Empty,
				multiple = null,
				moneyChange = player.m_WonChip,
				isWinner = RoomData.teamResult.IsPlayerWin(seat)
			};
		}

		/// <summary>
		/// This is only built when the local team won, so isWinner and isBigWin are fixed to true.
		/// forceWuxing uses the old money so the screen starts from the amount before the balance.
		/// </summary>
		BalanceFirstModel GetBalanceFirstModel() {
			SITUAN.View.Balance.SITUANPlayerBalanceFirst playerBalance1st = new SITUAN.View.Balance.SITUANPlayerBalanceFirst {
				isWinner = true,
				isBigWin = true,
				playerModel = m_CommDataBase.GetPlayerModel(selfSeatIdx, PlayerModel.Status.Joined),
				cards = selfInitialHandCard,
				youLevel = RoomData.youLevel[selfSeatIdx],
				isShuangGuan = RoomData.teamResult.isShuangGuan,
				teamScore = RoomData.teamResult.getTeamScores(RoomData.SeatIndexToSeatType(selfSeatIdx))
			};
			playerBalance1st.playerModel.forceWuxing = m_CommDataBase.getPlayerInfoBySeatIdx(selfSeatIdx).MakeInfoChangesModel().oldMoney;

			PlayerInfoModel playerInfoModel = GetPlayerInfoModel(selfSeatIdx);
			BalanceFirstModel first = new BalanceFirstModel {
				isShow = true,
				playerInfos = new PlayerInfoModel[] { playerInfoModel },
				balanceInfos = new PlayerBalance[] { playerBalance1st }
			};
			return first;
		}

		PlayerInfoModel GetPlayerInfoModel(int seatIndex) {
			return new PlayerInfoModel {
				seat = RoomData.SeatIndexToSeatType(seatIndex),
				info = RoomData.getPlayerInfoBySeatIdx(seatIndex).MakeInfoViewModel(),
				changes = RoomData.getPlayerInfoBySeatIdx(seatIndex).MakeInfoChangesModel()
			};
		}

		/// <summary>
		/// Maps the stored result: ShuangGuanWin when there is a winner with ShuangGuan, NormalWin
		/// for any other winner, and Tie when there is no winner.
		/// </summary>
		SITUAN.View.Balance.GameOverType GetGameOverType() {
			if (RoomData.teamResult.hasWinner) {
				if (RoomData.teamResult.isShuangGuan)
					return SITUAN.View.Balance.GameOverType.ShuangGuanWin;
				return SITUAN.View.Balance.GameOverType.NormalWin;
			}
			else
				return SITUAN.View.Balance.GameOverType.Tie;
		}

		/// <summary>
		/// One model per server seat, each with its You level and team flags. The seat shows its
		/// money before the change, so a player now at 1200 with a change of +200 starts at 1000.
		/// </summary>
		List<PlayerBalanceSecondModel> GetPlayerBalanceSecondModels() {
			List<PlayerBalanceSecondModel> list = new List<PlayerBalanceSecondModel>();
			for (int i = 0; i < RoomData.PlayerCount; i++) {
				TSeatType seat = RoomData.SeatIndexToSeatType(i);
				SITUANRoomCharacter player = RoomData.getPlayerInfoBySeatIdx(i);
				PlayerBalanceSecondModel model = new PlayerBalanceSecondModel {
					seat = seat,
					playerModelBeforeBalance = m_CommDataBase.GetPlayerModel(i, PlayerModel.Status.Joined),
					playerInfoChangesModel = player.MakeInfoChangesModel(),
					isWon = RoomData.teamResult.IsPlayerWin(seat),
					isBigWin = false
				};
				int youLevel = RoomData.youLevel[i];
				model.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.You, youLevel));
				int teamId = RoomData.teamResult.GetTeamId(seat);
				model.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.Team, teamId));
				if (model.playerModelBeforeBalance.info != null)
					model.playerModelBeforeBalance.forceWuxing = model.playerModelBeforeBalance.info.UserInfo.wuxing - model.playerInfoChangesModel.moneyChange;
				list.Add(model);
			}
			return list;
		}

		/// <summary>
		/// Continue, next game and return all go through BalanceFinish. The two flags choose
		/// between the click-through path, automatic next game, and exit to home.
		/// </summary>
		BalanceSecondModel GetBalanceSecondModel() {
			BalanceSecondModel second = new BalanceSecondModel {
				isShow = true,
				seatModel = new PlayerSeatModel { seatType = PlayerSeatType.Clockwis, playerCount = RoomData.PlayerCount },
				playerBalanceSecondModels = GetPlayerBalanceSecondModels(),
				tax = RoomData.taxCost.number,
				onContinueGame = () => BalanceFinish(false, false),
				nextGameModel = m_CommDataBase.GetNextGameModel(true, () => BalanceFinish(false, true)),
				onReturn = () => BalanceFinish(true, false)
			};
			return second;
		}

		/// <summary>
		/// The share controller is kept across games and set up again on each ShowBalances with the
		/// queue as its output.
		/// </summary>
		private Components.Activity.Share.ShareGameResultController shareCtrler = new Components.Activity.Share.ShareGameResultController();

		void ShowBalances() {
			shareCtrler.Init(PushMsgToSendQueue);

			var second = GetBalanceSecondModel();
			// A local win shows the first balance screen. Its finish callback waits for sharing,
			// then hides it and shows the intro and the second screen. A loss or tie goes straight
			// to the second screen.
			if (RoomData.teamResult.isSelfWin) {
				shareCtrler.CanShare = true;

				BalanceFirstModel first = GetBalanceFirstModel();
				first.finishCallback = shareCtrler.WrapWaitShareDone(() => {
					PushMsgToSendQueue(new BalanceFirstModel() {
						isShow = false
					});
					PushMsgToSendQueue(new GameIntroModel(GameIntroModel.State.Balance, false));
					PushMsgToSendQueue(second);
				});
				PushMsgToSendQueue(first);
				GAImportRoom.ShowBalanceFirst();
			}
			else {
				shareCtrler.CanShare = false;
				PushMsgToSendQueue(new GameIntroModel(GameIntroModel.State.Balance, false));
				PushMsgToSendQueue(second);
			}
		}

		/// <summary>
		/// The second balance screen is hidden and the table is reset before exiting, starting the
		/// next game, or finishing on a background click.
		/// </summary>
		void BalanceFinish(bool exitToHome, bool autoNextGame) {
			PushMsgToSendQueue(new BalanceSecondModel() {
				isShow = false
			});
			ResetGameViews();
			if (exitToHome) {
				ReturnToHome();
				GAImportRoom.ExitFromBalance();
			}
			else if (autoNextGame) {
				StartNextGame();
				GAImportRoom.NextGameInBalance();
			}
			else {
				OnBalanceFinish();
				GAImportRoom.NextGameByClickBG();
			}
		}

		void AfterBalance() {
			ResetGameViews();
			if (OnBalanceFinish != null) {
				OnBalanceFinish();
			}
		}

		/// <summary>
		/// The flag and score resets use i directly as the view seat index. A final CardCmds with
		/// reset set clears the card views.
		/// </summary>
		void ResetGameViews() {
			ResetDesktop();
			PushToView(new LastGameScoreModel(null, true));
			PushToView(new ScoreInTableModel(0));
			PushToView(new View.LiangPaiModel() { isReset = true });
			PushToView(new TableScoreBgFlag() { show = false });
			for (int i = 0; i < RoomData.PlayerCount; i++) {
				PushToView(new DunFlag(i, false));
				PushToView(new LiangPaiFlag(i, false));
				PushToView(new YouFlag(i, 0));
				PushToView(new PlayerScoreModel(i, 0));
			}
			var cardCmds = new CardCmds();
			cardCmds.reset = true;
			PushToView(cardCmds);
		}

		/// <summary>
		/// The discard moves are built from remainCards before Clear and Reset run on each player,
		/// so the cards still on screen are moved away.
		/// </summary>
		void ResetDesktop() {
			CardMove[] moves = new CardMove[RoomData.PlayerCount];
			for (int i = 0; i < RoomData.PlayerCount; i++) {
				var player = RoomData.getPlayerInfoBySeatIdx(i);
				moves[i] = new CardMove(CardAreaType.Hand, (int)RoomData.SeatIndexToSeatType(i),
					player.remainCards, CardAction.DisCard, CardAreaType.Discard, 0, 0);
				player.Clear();
				player.Reset();
			}
			PushMsgToSendQueue(new CardCmds(moves, true));
			// Default layouts go back to the base area and the own hand (area 0). Areas 1 to
			// PlayerCount - 1 get the other-hand layout and are made fully visible.
			PushMsgToSendQueue(new LayoutChangerModel {
				layout = LayoutType.BaseDefault,
				showAnim = false,
				areaType = CardAreaType.Base,
				areaIndex = 0
			});
			PushMsgToSendQueue(new LayoutChangerModel {
				layout = LayoutType.SelfHandDefault,
				showAnim = false,
				areaType = CardAreaType.Hand,
				areaIndex = 0
			});
			for (int i = 1; i < RoomData.PlayerCount; i++) {
				PushMsgToSendQueue(new LayoutChangerModel {
					layout = LayoutType.OtherHandDefault,
					showAnim = false,
					areaType = CardAreaType.Hand,
					areaIndex = i
				});
				PushMsgToSendQueue(new PlayerViewTogglerModel() {
					index = i,
					viewType = ViewType.FullyVisible,
					showAnim = false
				});
			}
			ResetYouLevel();
			PushToView(new TeamScoreResult3DView.TeamScoreResultViewModel() {
				isShow = false
			});
		}

		/// <summary>
		/// youLevel is created on game start, so the null check covers a reset that runs before any
		/// game has started.
		/// </summary>
		void ResetYouLevel() {
			if (RoomData.youLevel != null)
				for (int i = 0; i < RoomData.youLevel.Length; i++) {
					RoomData.youLevel[i] = -1;
				}
		}
		void ClearPlayerFlag() {
			for (int i = 0; i < RoomData.PlayerCount; i++) {
				TSeatType type = RoomData.SeatIndexToSeatType(i);
				PushMsgToSendQueue(new DunFlag((int)type, false));
				PushMsgToSendQueue(new LiangPaiFlag((int)type, false));
				PushMsgToSendQueue(new YouFlag((int)type, 0));
			}
		}

		#region 亮牌

		/// <summary>
		/// This shows the show-hand menu at the stage the server sent, as a stage the local player
		/// does not act on.
		/// </summary>
		public void didReceiveLiangPaiQuestionSelect(Resp.LiangPaiQuestionSelect msg, long ticks) {
			UpdateLiangPaiMenu(msg.question, false, msg.actionTimeMs);
		}

		/// <summary>
		/// The bubble text is taken from a string table indexed by the show-hand type, and the
		/// voice is queued after it.
		/// </summary>
		public void didReceiveLiangPaiQuestion(Resp.LiangPaiQuestion msg, long ticks) {
			TSeatType seat = RoomData.SeatIndexToSeatType(msg.seatIndex);
			string bubbleText = Comm.Strings.showHandCardTypeStr[(int)msg.type];
			GameBubbleModel bubbleModel = new GameBubbleModel((int)seat, bubbleText, null);
			PushMsgToSendQueue(bubbleModel);
			if (PokerAudioManager<SITUANAudioManager>.Instance != null) {
				PushMsgToSendQueue(new DelayTimeModel(0, () =>{
					PokerAudioManager<SITUANAudioManager>.Instance.PlayLiangPai(seat, msg.type);
				}));
			}
		}

		/// <summary>
		/// Only the seat asked to accept gets the choose menu. Everyone else ignores the message.
		/// </summary>
		public void didReceiveLiangPaiSelect(Resp.LiangPaiSelect msg, long ticks) {
			if (msg.acceptSeatIndex != RoomData.m_SeatIdx)
				return;
			UpdateLiangPaiMenu(Comm.ShowHandCardType.waitingChoose, true, msg.actionTimeMs);
		}

		void UpdateLiangPaiMenu(Comm.ShowHandCardType stage, bool isSelfAction, float actionTimeMs) {
			var model = new View.LiangPaiModel {
				Stage = stage,
				isSelfAction = isSelfAction,
				actionTimeMs = actionTimeMs,
				callback = LiangPaiCallback
			};
			PushMsgToSendQueue(model);
		}
		/// <summary>
		/// The request stage sends a request question. waitingChoose sends whether to show the
		/// local player's own cards, and waitingResp or accept sends accept or reject from
		/// isConfirm. Any other stage sends nothing.
		/// </summary>
		void LiangPaiCallback(Comm.ShowHandCardType stage, bool isConfirm) {
			if (stage == Comm.ShowHandCardType.request) {
				PushMsgToSendQueue(new Req.LiangPaiQuestionSelect() {
					roomId = m_CommDataBase.m_RoomName,
					seatIndex = m_CommDataBase.m_SeatIdx,
					type = Comm.ShowHandCardType.request
				});
			}
			else if (stage == Comm.ShowHandCardType.waitingChoose) {
				PushMsgToSendQueue(new Req.LiangPaiSelect {
					roomId = m_CommDataBase.m_RoomName,
					seatIndex = m_CommDataBase.m_SeatIdx,
					showSelf = isConfirm
				});
			}
			else if (stage == Comm.ShowHandCardType.waitingResp || stage == Comm.ShowHandCardType.accept) {
				PushMsgToSendQueue(new Req.LiangPaiQuestionSelect {
					roomId = m_CommDataBase.m_RoomName,
					seatIndex = m_CommDataBase.m_SeatIdx,
					type = isConfirm ? Comm.ShowHandCardType.accept : Comm.ShowHandCardType.reject
				});
			}
		}

		/// <summary>
		/// Marks the seat as having shown cards; CardCountHint later reads this for the local
		/// player. Other seats become partly visible.
		/// </summary>
		public void didReceiveLiangPai(Resp.LiangPai msg, long ticks) {
			TSeatType seat = RoomData.SeatIndexToSeatType(msg.seatIndex);
			PushMsgToSendQueue(new LiangPaiFlag() { index = (int)seat, yes = true });
			SITUANRoomCharacter player = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);
			if (player != null)
				player.IsLiangPai = true;
			GameBubbleModel bubbleModel = new GameBubbleModel((int)seat, "亮牌", null);
			PushMsgToSendQueue(bubbleModel);
			if (seat != TSeatType.self) {
				PushMsgToSendQueue(new PlayerViewTogglerModel() {
					index = (int)seat,
					viewType = ViewType.PartlyVisible,
					showAnim = !isInGameHistroy
				});
			}

			if (PokerAudioManager<SITUANAudioManager>.Instance != null) {
				PushMsgToSendQueue(new DelayTimeModel(0, () => {
					PokerAudioManager<SITUANAudioManager>.Instance.PlayLiangPai(seat);
				}));
			}
		}

		#endregion

		/// <summary>
		/// The menu gives back a question or answer id, which is cast to the matching enum and sent
		/// with the local room and seat.
		/// </summary>
		void InitQASelect() {
			PushMsgToSendQueue(new GameQASelectModel(questions, answers, (isQuestion, id) => {
				if (isQuestion) {
					PushMsgToSendQueue(new Req.PopQuestionSelect {
						roomId = RoomData.m_RoomName,
						seatIndex = RoomData.m_SeatIdx,
						type = (Comm.PopQuestionType)id
					});
				}
				else {
					PushMsgToSendQueue(new Req.PopAnswerSelect {
						roomId = RoomData.m_RoomName,
						seatIndex = RoomData.m_SeatIdx,
						type = (Comm.PopAnswerType)id
					});
				}
			}));
		}

		/// <summary>
		/// Question ids are offered in this order. Answer ids run from 0 to 10.
		/// </summary>
		static readonly int[] questions = { 7, 6, 5, 4, 3, 9, 8, 2, 0, 1 };
		static readonly int[] answers = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

		public void Receive(Resp.PopQuestion msg, long ticks) {
			PushQAModel(msg.seatIndex, (int)msg.type, true);
		}

		public void Receive(Resp.PopAnswer msg, long ticks) {
			PushQAModel(msg.seatIndex, (int)msg.type, false);
		}

		void PushQAModel(int seatIndex, int qaType, bool isQ) {
			TSeatType seat = RoomData.SeatIndexToSeatType(seatIndex);
			SITUANRoomCharacter player = RoomData.getPlayerInfoBySeatIdx(seatIndex);
			var cardCount = player.remainCardCount;
			bool isController = seat == TSeatType.third;
			// A warning is shown when the seat has no cards left, or when its hand is hidden and
			// it is not the teammate the local player is controlling. For example, the teammate
			// with a hidden hand and 5 cards gets no warning only while isControlFriend is true.
			bool shouldWarn = cardCount < 1 || (!player.HasShowHand && (!isController || !isControlFriend));
			PushMsgToSendQueue(new GameQAModel((int)seat, qaType, isQ, shouldWarn));
		}

		public void Receive(Resp.PopAnswerSelect msg, long ticks) {
		}

		public void Receive(Resp.PopQuestionSelect msg, long ticks) {
		}

		#endregion

		/// <summary>
		/// The local seat index is the reference seat for every team-id and team-score calculation
		/// in this controller.
		/// </summary>
		int teamIDStartSeat { get { return RoomData.m_SeatIdx; } }
	}
}
