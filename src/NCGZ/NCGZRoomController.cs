/*
 * Client controller for one room of this card game. It reacts to server messages (start, deal,
 * play prompt, play, pass, trick result, score updates and balance), updates RoomData and the
 * per-seat characters, and sends view models and card-move commands through PushToView. Own plays
 * go back to the server through PushToComm. The order of messages matters: the deal counter is
 * reset on game start, a play or pass first clears that seat's previous out cards, and a trick
 * result sweeps all out areas to the winner. At balance, the first panel is shown only when
 * GetBalanceFirstSeatIndex finds a seat; the second panel's buttons then reset the views for the
 * next game.
 */
using System;
using Common;
using Common.GameModel;
using Components;
using Components.Balance;
using Components.Card;
using Components.Card.Logic;
using Components.Control;
using Components.PlayerInfo;
using GameBase;
using NCGZ.Comm.Req;
using NCGZ.Comm.Resp;
using NCGZ.View;
using NCGZ.View.Balance;
using UnityEngine;

namespace NCGZ
{
    public class NCGZRoomController : PokerRoomController<NCGZRoomData>
    {
        /// <summary>
        /// Counts deal messages since the last game start. The full-hand deal animation runs once
        /// this count reaches PlayerCount.
        /// </summary>
        private int dealCardCount;

        public override void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            // The counter is reset after the base handler, so the deal messages that follow start
            // counting from zero.
            base.didReceiveGameStarted(msg, receiveTimeTicks);
            dealCardCount = 0;

            if (PokerAudioManager<NCGZAudioManager>.Instance != null)
            {
                PokerAudioManager<NCGZAudioManager>.Instance.PlayBgm(false);
                // Voices are set per seat index and keyed by each seat's view type, so later sound
                // calls that take a TSeatType find the right voice.
                for (int seatIndex = 0; seatIndex < RoomData.PlayerCount; seatIndex++)
                {
                    PokerAudioManager<NCGZAudioManager>.Instance.SetVoice(RoomData.SeatIndexToSeatType(seatIndex),
                        RoomData.GetVoiceInfo(seatIndex));
                }
            }
        }

        public override void didReceiveGameBalance(TGameBalanceMsg msg, long receiveTimeTicks)
        {
            // The simple balance model is saved first, from the scores as they stand. The point
            // pile is then moved to the WinGrade.Second seat before the balance panels open.
            SaveBalanceSimpleModel();
            RecordGameTime();
            ResetCountdown();
            RoomData.ResetDelegatePlaying();
            UpdateDelegatePlaying();

            SecondYouPlayerGetScore();
            ShowBalances();
        }

        void SaveBalanceSimpleModel()
        {
            // isWinner needs a strictly positive total, so a total of 0 counts as not winning.
            // multiple carries the total score itself.
            var gameData = RoomData.getPlayerInfoBySeatIdx(selfSeatIdx);
            m_CommDataBase.m_BalanceSimpleModel = new BalanceSimpleModel
            {
                unitName = TotalScoreUnitName,
                multiple = gameData.gameData.totalScore,
                moneyChange = gameData.m_WonChip,
                isWinner = gameData.gameData.totalScore > 0,
            };
        }

        public override void RefreshUserViewOnReceiveMsg(TUpdatePlayerBaseInfoMsg msg)
        {
            // Base-info refreshes are dropped while a game is running, and they apply only between
            // games.
            if(RoomData.m_GameStarted) return;
            base.RefreshUserViewOnReceiveMsg(msg);
        }
        
        public override void didReceivePlayerExitRoom(TPlayerExitRoomMsg msg, long receiveTimeTicks)
        {
            // Only other seats are removed and announced to the view; a message about the local
            // seat does nothing here. The pushed command therefore always carries IsSelf false.
            if (msg.SeatIndex != m_CommDataBase.m_SeatIdx)
            {
                m_CommDataBase.playerExit(msg.SeatIndex);
            }

            bool isSelf = msg.SeatIndex == m_CommDataBase.m_SeatIdx;

            if (!isSelf)
            {
                PushToView(new TPlayerExitRoomViewCmd
                {
                    SeatIndex = msg.SeatIndex,
                    IsSelf = isSelf,
                });
            }
        }

        protected override void UpdateToolBar(bool canExit)
        {
            // The exit callback is handed to the toolbar only when canExit is true. It sets the
            // exit target to ToHome and then runs the normal exit-request handler with a default
            // message.
            Action exitAction = () =>
            {
                m_exitAction = ExitHallAction.ToHome;
                didReceiveRequestExitRoom(default(TRequestExitRoomMsg), 0);
            };
            PushToView(new RoomToolBarView.Model
            {
                canExitRoom = canExit,
                onExitRoom = canExit ? exitAction : null,
            });
        }

        /// <summary>
        /// 接收发一张牌消息
        /// </summary>
        /// <param name="msg">收到的消息</param>
        /// <param name="receiveTimeTicks"></param>
        public void didReceiveFaPai(FaPai msg, long receiveTimeTicks)
        {
            // Each deal message adds its cards to one seat. After PlayerCount messages, every seat
            // gets one Deal move from the Init area to its hand, and cardCount is the total card
            // count shown by the dealer model; for example, 5 seats holding 10 cards each give 50.
            ResetCountdown();

            dealCardCount++;
            var player = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);
            if (player != null)
            {
                player.addCards(msg.cards);
            }

            // The check is >=, so the animation block also runs for any deal message that arrives
            // after the count is reached.
            if (dealCardCount >= RoomData.PlayerCount)
            {
                var playerCount = RoomData.PlayerCount;
                var cardMoves = new CardMove[playerCount];
                var cardCount = 0;
                for (var seatIndex = 0; seatIndex < playerCount; seatIndex++)
                {
                    var cards = getPlayerInfoBySeatIdx(seatIndex).remainCards;
                    cardMoves[seatIndex] = new CardMove(CardAreaType.Init, 0, cards, CardAction.Deal,
                        CardAreaType.Hand, (int) RoomData.SeatIndexToSeatType(seatIndex), 0);
                    cardCount += cards.Length;
                }

                PushToView(new CardDealerModel(cardCount, isInGameHistroy));
                PushToView(new CardCmds(cardMoves, isInGameHistroy));

                UpdateTableData();
                // The pre-select model is pushed before SetToPlayCard, so the hand shows hints
                // without allowing selection until a play prompt arrives.
                PushToView(PreSelectModel());
                SetToPlayCard(isInGameHistroy);
            }

            // This runs after every deal message, so handCardCount, read through the character
            // getter, stays current while the cards arrive.
            UpdateAllPlayersGameData();
        }

        ChinesePokerAI.TCardNo[] SelfHandCard
        {
            get { return getPlayerInfoBySeatIdx(RoomData.m_SeatIdx).remainCards; }
        }

        /// <summary>
        /// 出牌指示
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="receiveTimeTicks"></param>
        public void didReceiveDaPaiSelect(DaPaiSelect msg, long receiveTimeTicks)
        {
            // Only a prompt for the local seat, outside delegate mode, opens card selection. The
            // round leader gets GetTimidAdvisor; every other seat gets GetNegativeAdvisor, and
            // both are built from the hand and the server's valid card sets.
            if (msg.seatIndex == RoomData.m_SeatIdx && !isInDelegate)
            {
                var validCards = Array.ConvertAll(msg.validCards, cs => new SDH.CardPointBundle(cs));
                var handCards = SelfHandCard;
                var advisor = (msg.isRoundLeader) ? NCGZAI.GetTimidAdvisor(handCards, validCards) :
                    NCGZAI.GetNegativeAdvisor(handCards, validCards);
                var advisorOfCancel = NCGZAI.GetAdvisorOfCancel(handCards);
                var validator = NCGZAI.GetValidator(validCards);
                PushToView(new CardSelectModel
                {
                    cardArea = CardAreaType.Hand,
                    cardAreaIndex = 0,
                    action = CardAction.Out,
                    canSelect = true,
                    advisor = advisor,
                    advisorOfCancel = advisorOfCancel,
                    validator = validator,
                    selector = (cards) =>
                    {
                        // The chosen cards are sent straight to the server. Hand and table updates
                        // wait for the server to echo back a DaPai.
                        PushToComm(new DaPai(m_CommDataBase.m_RoomName, m_CommDataBase.m_SeatIdx, cards));
                    }
                });
            }
        }

        CardSelectModel PreSelectModel()
        {
            var handCards = SelfHandCard;
            var advisor = NCGZAI.GetBasicAdvisor(handCards);
            var advisorOfCancel = NCGZAI.GetAdvisorOfCancel(handCards);
            return new CardSelectModel
            {
                cardArea = CardAreaType.Hand,
                cardAreaIndex = 0,
                canSelect = false,
                advisor = advisor,
                advisorOfCancel = advisorOfCancel,
                banInteract = isInDelegate,
            };
        }

        /// <summary>
        /// 出牌指示的回应
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="receiveTimeTicks"></param>
        public void didReceiveDaPai(DaPai msg, long receiveTimeTicks)
        {
            // The previous round's out cards are read before the new ones are recorded under
            // LastRound + 1. Reading afterwards would pick up the cards being played now.
            OutCardHook(msg.seatIndex);

            var player = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);

            ChinesePokerAI.TCardNo[] outCardsOfLastRound = null;
            if (player != null)
            {
                player.delCards(msg.cards);
                var lastRound = player.LastRound;
                // Only the score cards from the previous round go to the shared pile. When the
                // player is unknown, null is passed in their place.
                outCardsOfLastRound = FilterScoreCard(player.getOutCardsByRound(lastRound));
                player.addOutCards(lastRound + 1, msg.cards);
            }

            var viewSeat = RoomData.SeatIndexToSeatType(msg.seatIndex);
            // The seat whose view type equals default(TSeatType) gets its hand select model
            // rebuilt from the hand that just shrank.
            if (viewSeat == default(TSeatType))
            {
                PushToView(PreSelectModel());
            }

            // These run in order: the score cards from the last round go to the shared point pile
            // (area index PlayerCount), the rest of that out area is discarded, and then the new
            // cards move from hand to out. The last value on the play move is the pattern found by
            // NCGZAI.Recognize.
            var cardMoves = new[]
            {
                new CardMove(CardAreaType.Out, (int) viewSeat, outCardsOfLastRound,
                    CardAction.GetPoint, CardAreaType.Point, RoomData.PlayerCount, 0),
                new CardMove(CardAreaType.Out, (int) viewSeat, null,
                    CardAction.DisCard, CardAreaType.Discard, 0, 0),
                new CardMove(CardAreaType.Hand, (int) viewSeat, msg.cards,
                    CardAction.Out, CardAreaType.Out, (int) viewSeat, (int) NCGZAI.Recognize(msg.cards))
            };
            PushToView(new CardCmds(cardMoves, isInGameHistroy));

            // The round and remaining scores come from the server on every play rather than being
            // computed locally.
            RoomData.roundScore = msg.roundScore;
            RoomData.remainingScore = msg.remainingScore;
            UpdateTableData();
            UpdateAllPlayersGameData();
        }

        /// <summary>
        /// 要不起（也可以是不出）
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        public void didReceiveQiPai(QiPai msg, long time)
        {
            // A pass clears that seat's previous out area the same way a play does. It records no
            // new round and changes no score.
            PassCardHook(msg.seatIndex);

            var viewSeat = RoomData.SeatIndexToSeatType(msg.seatIndex);
            // The bubble is shown only for a non-negative view seat, and the pass sound plays
            // through the bubble's callback.
            if ((int)viewSeat >= 0)
            {
                PushToView(new GameBubbleModel((int)viewSeat, "不要", () =>
                {
                    PokerAudioManager<NCGZAudioManager>.Instance?.PlayPass(viewSeat);
                }));
            }

            if (viewSeat == default(TSeatType))
            {
                PushToView(PreSelectModel());
            }

            var player = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);
            ChinesePokerAI.TCardNo[] outCardsOfLastRound = null;
            if (player != null)
            {
                var lastRound = player.LastRound;
                outCardsOfLastRound = FilterScoreCard(player.getOutCardsByRound(lastRound));
            }

            var cardMoves = new[]
            {
                new CardMove(CardAreaType.Out, (int)viewSeat, outCardsOfLastRound,
                    CardAction.GetPoint, CardAreaType.Point, RoomData.PlayerCount, 0),
                new CardMove(CardAreaType.Out, (int)viewSeat, null,
                    CardAction.DisCard, CardAreaType.Discard, 0, 0),
            };
            PushToView(new CardCmds(cardMoves, isInGameHistroy));
        }

        /// <summary>
        /// 收到出牌结果的回应
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="receiveTimeTicks"></param>
        public void didReceiveDaPaiResult(DaPaiResult msg, long receiveTimeTicks)
        {
            // The round score is cleared before the table update, which also marks the trick
            // winner's seat.
            RoomData.roundScore = 0;
            UpdateTableData(msg.maxSeatIndex);

            var maxViewSeat = RoomData.SeatIndexToSeatType(msg.maxSeatIndex);
            var playerCount = RoomData.PlayerCount;
            // The array has 2 * playerCount + 1 moves. For 4 seats, index 0 sends the shared pile
            // to the winner, indices 1 to 4 send msg.pickedCards from each out area, and indices 5
            // to 8 discard each out area. The out areas use the loop index directly as their area
            // index.
            var cardMoves = new CardMove[2 * playerCount + 1];

            cardMoves[0] = new CardMove(CardAreaType.Point, RoomData.PlayerCount, null, CardAction.GetPoint, CardAreaType.Point, (int) maxViewSeat, 0);

            for (var index = 0; index < playerCount; index++)
            {
                cardMoves[index + 1] = new CardMove(CardAreaType.Out, index, msg.pickedCards, CardAction.GetPoint, CardAreaType.Point, (int) maxViewSeat, 0);
                cardMoves[index + 1 + playerCount] = new CardMove(CardAreaType.Out, index, null, CardAction.DisCard, CardAreaType.Discard, 0, 0);
            }

            PushToView(new CardCmds(cardMoves, isInGameHistroy));
        }

        /// <summary>
        /// 收到手牌结果的回应
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="time"></param>
        public void didReceiveHandPai(HandPai msg, long time)
        {
            // The remaining hand is shown by moving it into the out area. Any score cards go to
            // the shared pile only when msg.score is positive, and the out area is then discarded.
            var viewSeat = RoomData.SeatIndexToSeatType(msg.seatIndex);
            PushToView(new CardCmds(CardAreaType.Hand, (int) viewSeat, msg.handCards,
                CardAction.DisCard, CardAreaType.Out, (int) viewSeat, isInGameHistroy));
            if (msg.score > 0)
            {
                PushToView(new CardCmds(CardAreaType.Out, (int) viewSeat, msg.scoreCards,
                    CardAction.GetPoint, CardAreaType.Point, RoomData.PlayerCount, isInGameHistroy));
            }

            PushToView(new CardCmds(CardAreaType.Out, (int) viewSeat, null, CardAction.DisCard, CardAreaType.Discard,
                0, isInGameHistroy));
        }

        /// <summary>
        /// 收到积分结果的回应
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="receiveTimeTicks"></param>
        public void didReceiveUpdateScores(UpdateScores msg, long receiveTimeTicks)
        {
            foreach (var data in msg.dataList)
            {
                // Each entry becomes a delta built from Empty that carries only dunCount,
                // jokerCount and gotScore, and it is merged in through the character's delta
                // update.
                var deltaGameData = new PlayerGameData(PlayerGameData.Empty)
                {
                    dunCount = data.dunCount,
                    jokerCount = data.jokerCount,
                    gotScore = data.gotScore
                };
                RoomData.ChangePlayerGameDataByIndex(data.seatIndex, deltaGameData);
            }

            UpdateAllPlayersGameData();
        }

        /// <summary>
        /// 收到剩牌数的回应
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="receiveTimeTicks"></param>
        public void didReceiveCardCountHint(CardCountHint msg, long receiveTimeTicks)
        {
            // Only grade is set in the delta, and only that one seat is refreshed in the view.
            var deltaGameData = new PlayerGameData(PlayerGameData.Empty)
            {
                grade = msg.grade,
            };
            RoomData.ChangePlayerGameDataByIndex(msg.seatIndex, deltaGameData);

            UpdateSinglePlayerGameData(msg.seatIndex);
        }

        /// <summary>
        /// 收到赢分的回应
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="receiveTimeTicks"></param>
        public void didReceiveWinFan(WinFan msg, long receiveTimeTicks)
        {
            // The server sends whole PlayerGameData values per seat, but they are still merged as
            // deltas.
            foreach (var data in msg.dataList)
            {
                RoomData.ChangePlayerGameDataByIndex(data.seatIndex, data.gameData);
            }
            UpdateAllPlayersGameData();
        }

        // 更新桌面公共数据模型
        void UpdateTableData(
            int winnerSeatIndex = -1,
            bool withRoundScore = true,
            bool withRemainingScore = true
        )
        {
            // When a with-flag is false, Int32.MinValue is sent in place of the value. A negative
            // winner index maps to stInvalid, which means no seat is marked.
            PushToView(new GameDataModel
            {
                roundScore = withRoundScore ? RoomData.roundScore : Int32.MinValue,
                remainingScore = withRemainingScore ? RoomData.remainingScore : Int32.MinValue,
                roundWinnerSeat = winnerSeatIndex < 0 ?
                    TSeatType.stInvalid : RoomData.SeatIndexToSeatType(winnerSeatIndex),
            });
        }

        // 更新单个玩家游戏数据模型
        void UpdateSinglePlayerGameData(int seatIndex)
        {
            // Reading the data through GetPlayerGameDataByIndex clears that seat's change markers,
            // so each push reports a change only once.
            var playerGameDataModel = new SinglePlayerGameData
            {
                seatType = RoomData.SeatIndexToSeatType(seatIndex),
                playerGameData = RoomData.GetPlayerGameDataByIndex(seatIndex),
            };
            PushToView(new PlayerGameDataViewModel
            {
                singlePlayerGameDatas = new System.Collections.Generic.List<SinglePlayerGameData>
                {
                    playerGameDataModel
                }
            });
            UpdateYouLevel(playerGameDataModel.seatType, playerGameDataModel.playerGameData);
        }

        // 更新所有玩家游戏数据模型
        void UpdateAllPlayersGameData()
        {
            // This covers every seat and has the same change-clearing read as the single-seat
            // update. Rank flags are pushed only for seats that have a grade.
            var models = new System.Collections.Generic.List<SinglePlayerGameData>();
            for (int i = 0; i < RoomData.PlayerCount; i++)
            {
                models.Add(new SinglePlayerGameData
                {
                    seatType = RoomData.SeatIndexToSeatType(i),
                    playerGameData = RoomData.GetPlayerGameDataByIndex(i),
                });
            }
            PushToView(new PlayerGameDataViewModel
            {
                singlePlayerGameDatas = models,
            });
            models.ForEach(x => UpdateYouLevel(x.seatType, x.playerGameData));
        }

        // 更新游、比赛名次（刷新显示）
        void UpdateYouLevel(TSeatType seatType, PlayerGameData playerGameData)
        {
            // The flag level is the grade plus one; for example, a grade whose int value is 0
            // shows level 1. WinGrade.Invalid pushes nothing.
            if (playerGameData.grade != WinGrade.Invalid)
            {
                var youLevel = (int) playerGameData.grade + 1;
                PushToView(new Common.GameModel.Flag.YouFlag((int)seatType, youLevel));
            }
        }

        // 清除游、比赛名次（去除显示）
        void ClearYouLevelFlags()
        {
            // Level 0 is sent for each index from 0 to PlayerCount-1, with the index used directly
            // as the seat value.
            for (int i = 0; i < RoomData.PlayerCount; i++)
            {
                PushToView(new Common.GameModel.Flag.YouFlag(i, 0));
            }
        }
        
        /// <summary>
        /// 分享结果相关
        /// </summary>
        private Components.Activity.Share.ShareGameResultController shareCtrler = new Components.Activity.Share.ShareGameResultController();
        
        /// <summary>
        /// 结束games（第1个）结算
        /// </summary>
        void ShowBalances()
        {
            // The share controller is given PushToView before any panel is built. When a
            // first-panel seat exists, its finish callback is wrapped so that closing it waits for
            // sharing, then hides the panel and opens the second one. With no such seat, sharing
            // is turned off and the second panel opens at once.
            shareCtrler.Init(PushToView);
            
            var balanceFirstSeatIndex = GetBalanceFirstSeatIndex();
            if (balanceFirstSeatIndex >= 0)
            {
                shareCtrler.CanShare = true;
                var balanceFirstModel = GetBalanceFirstModel(balanceFirstSeatIndex);
                balanceFirstModel.finishCallback = shareCtrler.WrapWaitShareDone(() =>
                {
                    PushToView(new Components.Balance.BalanceFirstModel
                    {
                        isShow = false,
                    });
                    ShowBalanceSecond();
                });
                PushToView(balanceFirstModel);
                GAImportRoom.ShowBalanceFirst();
            }
            else
            {
                shareCtrler.CanShare = false;
                ShowBalanceSecond();
            }
        }

        private int GetBalanceFirstSeatIndex()
        {
            // Seats are scanned in index order. Reaching the local seat with a positive total
            // returns it at once. Otherwise the highest total that meets the big-win threshold and
            // is above 0 wins, with the first seat taking ties. For example, with a threshold of
            // 100, totals of [150, 200, -50, 120] and the local seat at 2, the result is 1. If the
            // local seat were 3, the result would be 3. If no seat qualifies, the result is -1.
            int winnerSeatIndex = -1;
            var bigWinScore = 0;
            for (int i = 0; i < RoomData.PlayerCount; i++)
            {
                var score = RoomData.GetPlayerGameDataByIndex(i).totalScore;
                if (i == selfSeatIdx && score > 0)
                {
                    return selfSeatIdx;
                }
                else if (score >= Configs.GetBigWinThreshold(AppController.GameSign) && score > bigWinScore)
                {
                    bigWinScore = score;
                    winnerSeatIndex = i;
                }
            }
            return winnerSeatIndex;
        }

        // 构造大赢家获取模型
        BalanceFirstModel GetBalanceFirstModel(int seatIndex)
        {
            // youLevel uses the raw grade value, unlike the +1 used for the table flag.
            // forceWuxing is taken from oldMoney in the seat's change model.
            var player = RoomData.getPlayerInfoBySeatIdx(seatIndex);
            var gameData = player.gameData;
            var balanceInfo = new PlayerBalanceFirst
            {
                isWinner = true,
                isBigWin = true,
                playerModel = m_CommDataBase.GetPlayerModel(seatIndex, PlayerModel.Status.Joined),
                scores = {
                    dunScore = gameData.dunScore,
                    kingScore = gameData.jokerScore,
                    normalScore = gameData.gotScore,
                    totalScore = gameData.totalScore,
                },
                cards = player.getAllOutCards(),
                youLevel = (int) gameData.grade,
            };
            balanceInfo.playerModel.forceWuxing = m_CommDataBase.getPlayerInfoBySeatIdx(seatIndex).MakeInfoChangesModel().oldMoney;

            var playerInfo = GetPlayerInfoModel(seatIndex);
            return new BalanceFirstModel
            {
                isShow = true,
                playerInfos = new[] {playerInfo},
                balanceInfos = new PlayerBalance[] {balanceInfo},
            };
        }

        /// <summary>
        /// The info and changes models are both built from the same RoomData entry for the seat.
        /// </summary>
        PlayerInfoModel GetPlayerInfoModel(int seatIndex)
        {
            return new PlayerInfoModel
            {
                seat = RoomData.SeatIndexToSeatType(seatIndex),
                info = RoomData.getPlayerInfoBySeatIdx(seatIndex).MakeInfoViewModel(),
                changes = RoomData.getPlayerInfoBySeatIdx(seatIndex).MakeInfoChangesModel(),
            };
        }

        /// <summary>
        /// 结算头游拿分
        /// </summary>
        void SecondYouPlayerGetScore()
        {
            // Each seat graded WinGrade.Second takes the shared point pile, which is area index
            // PlayerCount, into its own point area.
            for (int seatIndex = 0; seatIndex < RoomData.PlayerCount; seatIndex++)
            {
				if (RoomData.GetPlayerGameDataByIndex(seatIndex).grade != WinGrade.Second) continue;
                var viewSeat = RoomData.SeatIndexToSeatType(seatIndex);
                PushToView(new CardCmds(CardAreaType.Point, RoomData.PlayerCount, null,
                    CardAction.GetPoint, CardAreaType.Point, (int)viewSeat, isInGameHistroy));
            }
        }
        
        /// <summary>
        /// 结束game结算
        /// </summary>
        void ShowBalanceSecond()
        {
            PushToView(new Components.Cinematics.GameIntroModel(Components.Cinematics.GameIntroModel.State.Balance, false));
            // Both continue paths hide this panel and reset the table views before moving on. One
            // calls OnBalanceFinish and the other calls StartNextGame, so a new game never starts
            // over old cards or flags.
            var model = new Components.PerspectiveBalance.BalanceSecondModel
            {
                isShow = true,
                playerBalanceSecondModels = GetPlayerBalanceSecondModels(),
                tax = RoomData.serverInfo.m_Tax,
                onContinueGame = () =>
                {
                    PushToView(new Components.PerspectiveBalance.BalanceSecondModel
                    {
                        isShow = false,
                    });
                    ResetGameViews();
                    this.OnBalanceFinish();
                    GAImportRoom.NextGameByClickBG();
                },
                nextGameModel = m_CommDataBase.GetNextGameModel(true, () =>
                {
                    PushToView(new Components.PerspectiveBalance.BalanceSecondModel
                    {
                        isShow = false,
                    });
                    ResetGameViews();
                    this.StartNextGame();
                    GAImportRoom.NextGameInBalance();
                }, false),
                onReturn = ReturnToHome
            };
            PushToView(model);
        }

        System.Collections.Generic.List<Components.PerspectiveBalance.PlayerBalanceSecondModel> GetPlayerBalanceSecondModels()
        {

            var playerCount = RoomData.PlayerCount;
            var playerBalanceSecondModels = new System.Collections.Generic.List<Components.PerspectiveBalance.PlayerBalanceSecondModel>();
            for (int seatIndex = 0; seatIndex < playerCount; seatIndex++)
            {

                var model = new Components.PerspectiveBalance.PlayerBalanceSecondModel();
                playerBalanceSecondModels.Add(model);

                model.seat = RoomData.SeatIndexToSeatType(seatIndex);
                model.playerModelBeforeBalance =
                    RoomData.GetPlayerModel(seatIndex, PlayerModel.Status.Joined);
                var playerInfo = RoomData.getPlayerInfoBySeatIdx(seatIndex);
                model.playerInfoChangesModel = playerInfo.MakeInfoChangesModel();
                if (model.playerModelBeforeBalance.info != null)
                {
                    // The value before balance is worked back from the current one; for example,
                    // wuxing 1200 with moneyChange 200 gives 1000. This is skipped when the model
                    // has no info.
                    model.playerModelBeforeBalance.forceWuxing = model.playerModelBeforeBalance.info.UserInfo.wuxing - model.playerInfoChangesModel.moneyChange;
                }

                var playerGameData = playerInfo.gameData;

                model.isWon = playerGameData.totalScore > 0;

                // Only the local seat gets the detailed lines: the grade score if it is non-zero,
                // then the got, dun and joker scores. Every seat gets the total line.
                if (seatIndex == RoomData.m_SeatIdx)
                {

                    if (playerGameData.gradeScore != 0)
                    {
                        model.balanceItems.Add(new Components.PerspectiveBalance
                            .BalanceItem("名次", playerGameData.gradeScore));
                    }

                    model.balanceItems.Add(new Components.PerspectiveBalance
                        .BalanceItem("捡分", playerGameData.gotScore));

                    model.balanceItems.Add(new Components.PerspectiveBalance
                        .BalanceItem("墩分", playerGameData.dunScore));

                    model.balanceItems.Add(new Components.PerspectiveBalance
                        .BalanceItem("王分", playerGameData.jokerScore));

                }

                model.balanceItems.Add(new Components.PerspectiveBalance
                    .BalanceItem(TotalScoreUnitName, playerGameData.totalScore));

                if (playerGameData.grade != WinGrade.Invalid)
                {
                    // The flag here uses the raw grade value, without the +1 used on the table.
                    var youLevel = (int) playerGameData.grade;
                    model.playerFlagDatas.Add(new Components.PerspectiveBalance.PlayerFlagData(
                        Components.PerspectiveBalance.PlayerFlag.You, youLevel));
                }
            }

            return playerBalanceSecondModels;
        }


        // 重置所有游戏显示
        void ResetGameViews()
        {
            // Cards, table data (the -1 and stInvalid defaults), player data and rank flags are
            // all cleared, so the next game starts with an empty view.
            PushToView(new CardCmds { reset = true });
            PushToView(new GameDataModel());
            PushToView(new PlayerGameDataViewModel { isReset = true });
            ClearYouLevelFlags();
        }

        const string TotalScoreUnitName = "总分";

        ChinesePokerAI.TCardNo[] FilterScoreCard(ChinesePokerAI.TCardNo[] cards)
        {
            // A null input yields an empty array rather than null. Otherwise a new array keeps
            // only the cards whose mapped TUCardNo is uc5, ucT or ucK.
            if (cards == null)
            {
                return new ChinesePokerAI.TCardNo[0];
            }
            return Array.FindAll(cards, c =>
            {
                var uc = ChinesePokerAI.CardsCommon.cardNoToUCardNo[(int)c];
                return uc == ChinesePokerAI.TUCardNo.uc5
                       || uc == ChinesePokerAI.TUCardNo.ucT
                       || uc == ChinesePokerAI.TUCardNo.ucK;
            });
        }
    }
}
