/*
 * Runs the client side of one room of a round-based card game by turning server messages (deal,
 * bidding, trump choice, base cards, plays, scoring, result, balance) into RoomData updates and
 * view models. View models go out through PushMsgToSendQueue or PushToView. Player input comes
 * back through callbacks such as reqAskScore, reqChooseHost and card selectors, which queue
 * request messages to the server. RoomData.GamePhase is the state most handlers set and check, and
 * UpdateRoomPlayers reads it to choose the dealer display and whether self info may be hidden. The
 * end of a game waits for two separate events, the result view finishing and the balance message
 * arriving, before it shows the balance screens or starts the next game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Components.Card;
using Components.Card.Updater;
using System.Linq;
using ChinesePokerAI;
using ChinesePokerAI.SDH;
using Components.Activity.Share;
using Service;
using Common;
using Common.GameModel;
using Components.Cinematics;
using Components.PlayerInfo;
using Components.WinBalance3D;
using GA;
using GameBase;
using LuckyGameCommon;
using Components.PerspectiveBalance;
using SDH.View;

namespace SDH
{
    /// <summary>
    /// Room controller that pairs incoming handlers with the view commands they produce. Much of
    /// its visible behaviour depends on the order of queued messages, so steps inside a handler
    /// should not be reordered casually.
    /// </summary>
    [PrettyLog.Provider("SDH", "RoomController", "red", "pink")]
    public class SDHRoomController : PokerRoomController<SDHRoomData>
    {
        /// <summary>
        /// Set only by the completion callback of GameResultView. FinishGameIfCan needs both this
        /// and isBalanceMsgDone before it moves on, and clears both afterwards.
        /// </summary>
        private bool isGameResultDone = false;
        /// <summary>
        /// Set by didReceiveGameBalance. Because either event can come first, each one calls
        /// FinishGameIfCan and the later call does the work.
        /// </summary>
        private bool isBalanceMsgDone = false;
        /// <summary>
        /// Set when the player starts the next game from the result view. FinishGameIfCan then
        /// skips the balance screens and resets straight into a new game.
        /// </summary>
        private bool isNeedIgnoreBalance = false;
        /// <summary>
        /// Round number from the latest DaPaiResult. It bounds which rounds
        /// GetRoundOutCardHistories will return.
        /// </summary>
        private int lastestHistoryRound = 0;
        /// <summary>
        /// Shared by ShowBalance1 and ShowBalance2. Their continue callbacks are wrapped by
        /// WrapWaitShareDone, and CanShare is switched on only when the local player is the shown
        /// winner.
        /// </summary>
        ShareGameResultController shareCtrler = new ShareGameResultController();
        public override void init(bool isSingleGame){
            base.init(isSingleGame);
            // A single game skips the seat refresh that a networked room needs right after base
            // init.
            if (!isSingleGame){
                UpdateRoomPlayers();
            }
        }
        public override void updateActivePlayer(TUpdateActivePlayerMsg msg, long receiveTimeTicks){
            base.updateActivePlayer(msg, receiveTimeTicks);
            // While no bid has been recorded, this pushes the bidding views with score -1 for seat
            // index 0 on every active-player change.
            if(RoomData.IsNotAskScoreYet){
                UpdateAskScore(-1,0,false);
            }
            // Only for the three listed game signs, and only during bidding: another seat's turn
            // shows the AskingScore tip, and the local seat's turn shows the NotStarted tip
            // instead.
            if((AppController.GameSign.Equals("3DSREQW")||AppController.GameSign.Equals("3DEDH")||AppController.GameSign.Equals("3DSDH"))){
                if(RoomData.GamePhase == SDHGamePhase.AskingScore){
                    if(msg.SeatIndex != RoomData.m_SeatIdx){
                        PushMsgToSendQueue(new SDH.View.GameStageTipsView.Model(SDHGamePhase.AskingScore));
                    }else{
                        PushMsgToSendQueue(new SDH.View.GameStageTipsView.Model(SDHGamePhase.NotStarted));
                    }
                }
            }
        }
        public override void didReceiveGameBalance(TGameBalanceMsg msg, long receiveTimeTicks){
            // The summary is saved first so it captures self's m_WonChip and win state before any
            // later view reset.
            SaveBalanceSimpleModel();
    		PushMsgToSendQueue(new GameOverView.Model());
     		RecordGameTime();
            // Moving to ShowBalance also makes RefreshUserViewOnReceiveMsg ignore later base-info
            // updates.
            RoomData.GamePhase = SDHGamePhase.ShowBalance;
            ResetCountdown();
            // The balance screens appear only if the result view has already completed. Otherwise
            // the result view's callback will finish the game.
            isBalanceMsgDone = true;
            FinishGameIfCan();
        }
        void SaveBalanceSimpleModel(){
            SDHRoomCharacter selfInfo = RoomData.getPlayerInfoBySeatIdx(selfSeatIdx);
            // moneyChange is the raw m_WonChip, while isWinner comes from IsPlayerWin, which adds
            // the room tax back before testing for a gain.
            m_CommDataBase.m_BalanceSimpleModel = new BalanceSimpleModel() { unitName = string.Empty, multiple = null, moneyChange = selfInfo.m_WonChip, isWinner = IsPlayerWin(selfSeatIdx) };
        }
        public override void RefreshUserViewOnReceiveMsg(TUpdatePlayerBaseInfoMsg msg){
            // Relies on the declaration order of SDHGamePhase: every phase from ShowBalance onward
            // drops the update, so the balance display keeps its seat data.
            if(RoomData.GamePhase >= SDHGamePhase.ShowBalance) return;
            RoomData.updatePlayerBaseInfo(msg.Character);
            UpdateRoomPlayers();
        }
        public override void didReceiveSelfIsQueueing(TUpdateSelfQueueMsg msg, long ticks){
            // Queue status is ignored once the game has started, so it cannot push the phase back
            // to Queueing or NotStarted.
            if(RoomData.m_GameStarted) return;
            RoomData.GamePhase = msg.IsQueue ? SDHGamePhase.Queueing : SDHGamePhase.NotStarted;
            base.didReceiveSelfIsQueueing(msg, ticks);
        }
        public override void didReceivePlayerJoinRoom(TPlayerJoinRoomMsg msg, long receiveTimeTicks){
            // Only the local seat joining moves the phase to Joined. The phase is set before base
            // handling and before the seat refresh reads it.
            if(msg.seatIndex == selfSeatIdx) RoomData.GamePhase = SDHGamePhase.Joined;
            base.didReceivePlayerJoinRoom(msg, receiveTimeTicks);
            UpdateRoomPlayers();
        }
        public override void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks) {
            RoomData.GamePhase = SDHGamePhase.Started;
            // Earned score and rank are reset to 0 and DealerWin3 before base handling. These are
            // the same defaults FinishAskScore later shows.
            RoomData.GotScore = 0;
            RoomData.GotScoreRank = ScoreRank.DealerWin3;
            base.didReceiveGameStarted(msg, receiveTimeTicks);
            SDHAudioSourceMgr.Instance.PlayBgm(false);
            UpdateRoomPlayers();
            PushMsgToSendQueue (new GameStartView.Model ());
            PushMsgToSendQueue(new SDH.View.GameStageTipsView.Model(RoomData.GamePhase));
        }
        public override void didReceivePlayerExitRoom(TPlayerExitRoomMsg msg, long receiveTimeTicks){
            base.didReceivePlayerExitRoom(msg, receiveTimeTicks);
            bool isSelf = msg.SeatIndex == selfSeatIdx;
            // The handler runs for each seat. If self left, every other seat is cleared. If
            // someone else left, only that seat is cleared.
            UpdateRoomPlayers(delegate(int seatIndex, PlayerInfoModel player){
                if(isSelf && seatIndex != msg.SeatIndex){
                    player.info = PlayerInfoViewModel.Empty;
                }else if(!isSelf && seatIndex == msg.SeatIndex){
                    player.info = PlayerInfoViewModel.Empty;
                }
            });
        }
        protected override bool DontQuitOnExitMsg(){
            // Once the phase reaches Started or later, an exit message no longer quits the room,
            // in addition to whatever the base class decides.
            return base.DontQuitOnExitMsg() || RoomData.GamePhase >= SDHGamePhase.Started;
        }
        protected override void processUpdateAllUserInfos() {
            UpdateRoomPlayers();
        }
        public override void didReceivePlayerRunaway(TPlayerRunawayMsg msg, long receiveTimeTicks){
            base.didReceivePlayerRunaway(msg, receiveTimeTicks);
            UpdateRoomPlayers();
        }
        
        public override void didReceivePlayerComeback(TPlayerComebackMsg msg, long receiveTimeTicks){
            base.didReceivePlayerComeback(msg, receiveTimeTicks);
            UpdateRoomPlayers();
        }
		public override void didReceiveUpdateAllPlayerCountdown(TUpdateAllPlayerCountdownMsg msg, long receiveTimeTicks) {
			base.didReceiveUpdateAllPlayerCountdown(msg, receiveTimeTicks);
		    ResetUrgeTrashTalkLastSendTime();
		}
        #region Net Messages
        /// <summary>
        /// Each FaPai carries one seat's cards. playerDealCards counts messages in DealCardCount,
        /// and once the count reaches PlayerCount the deal animation for all hands runs a single
        /// time. For example, with 3 players the animation runs on the third message.
        /// </summary>
        public void didReceiveFaPai(Comm.Resp.FaPai msg, long receiveTimeTicks){
            // The phase passes through DealCards and is immediately overwritten with AskingScore;
            // the countdown reset happens in between.
            RoomData.GamePhase = SDHGamePhase.DealCards;
            ResetCountdown();
            RoomData.GamePhase = SDHGamePhase.AskingScore;
            playerDealCards(msg.seatIndex, msg.cards);
            if (isDealCardFinish()){
                DealCard();
                SetToPlayCard(isInGameHistroy);
            }
        }
        public  void didReceiveJiaoFenSelect(Comm.Resp.JiaoFenSelect msg, long receiveTimeTicks){
            RoomData.GamePhase = SDHGamePhase.AskingScore;
            // Every seat's JiaoFenSelect sets the bidding phase, but only the local seat gets the
            // bid controls, limited by maxScore and mustBid.
            if (msg.seatIndex == RoomData.m_SeatIdx){
                StartAskScore(msg.maxScore, msg.mustBid);
            }
        }
        
        
        public  void didReceiveJiaoFen(Comm.Resp.JiaoFen msg, long receiveTimeTicks){
            RoomData.GamePhase = SDHGamePhase.AskingScore;
            UpdateAskScore(msg.score, msg.seatIndex, true);
        }
        
        /// <summary>
        /// The result view is queued first. The phase is set to AskScoreEnd before
        /// UpdateRoomPlayers, so IsFakeDealer returns false and the real dealer from
        /// dealerSeatIndex is shown.
        /// </summary>
        public  void didReceiveJiaoFenResult(Comm.Resp.JiaoFenResult msg, long receiveTimeTicks){
            PushMsgToSendQueue(new JiaoFenOverView.Model());
            RoomData.GamePhase = SDHGamePhase.AskScoreEnd;
            ResetCountdown();
            RoomData.m_MakerSeatIdx = msg.dealerSeatIndex;
            RoomData.AskScore = msg.score;
            RoomData.Multiplier = msg.multiplier;
            UpdateRoomPlayers();
            // FinishAskScore reads the stored AskScore and Multiplier, so they must be written
            // above it. The phase moves to ChooseHostBegin only after the bidding views have
            // closed.
            FinishAskScore(RoomData.AskScore, RoomData.Multiplier);
            RoomData.GamePhase = SDHGamePhase.ChooseHostBegin;
        }
        public void didReceiveJiaoZhuSelect(Comm.Resp.JiaoZhuSelect msg, long receiveTimeTicks){
            // StartChooseHost receives a seat type, not a server index, so its Left test
            // identifies the local player.
            StartChooseHost(RoomData.SeatIndexToSeatType(msg.seatIndex));
        }
        /// <summary>
        /// The server's hostType number is cast to TCardColor for RoomData.HostInfo, which the play
        /// validators and voice choices later read. It is passed unchanged to the views.
        /// </summary>
        public  void didReceiveJiaoZhu(Comm.Resp.JiaoZhu msg, long receiveTimeTicks){
            RoomData.GamePhase = SDHGamePhase.ChooseHostEnd;
            ResetCountdown();
            PushMsgToSendQueue(new SDH.View.GameStageTipsView.Model());
           	RoomData.GamePhase = SDHGamePhase.PickBaseCardsBegin;
            TCardColor hostColor = (TCardColor)msg.hostType;
            RoomData.SetHostInfo(hostColor);
            UpdateHost(msg.seatIndex, msg.hostType);
            // Only the dealer (m_MakerSeatIdx) gets the base-card selection. Other seats just see
            // the PickBaseCardsBegin tip queued by UpdateHost.
            if (RoomData.m_MakerSeatIdx == RoomData.m_SeatIdx){
                StartChooseBaseCards();
            }
					InitUrgePlayerTrashTalkView();
            PushMsgToSendQueue(new JiaoZhuOverView.Model());
        }
        
        public  void didReceiveBasePaiGet(Comm.Resp.BasePaiGet msg, long receiveTimeTicks){
            // The base cards are added to that seat's hand data before the animation, so later
            // validators see them. playerDealCards also increments DealCardCount here, but that
            // count is checked only in didReceiveFaPai.
            playerDealCards(msg.seatIndex, msg.cards);
            CatchBaseCards(RoomData.SeatIndexToSeatType(msg.seatIndex), msg.cards);
        }
        
        /// <summary>
        /// The dealer's put-back cards are stored as BaseCards and removed from that seat's hand
        /// data. The phase then jumps through PickBaseCardsEnd to Playing.
        /// </summary>
        public  void didReceiveBasePai(Comm.Resp.BasePai msg, long receiveTimeTicks){
            RoomData.GamePhase = SDHGamePhase.PickBaseCardsEnd;
            ResetCountdown();
            RoomData.GamePhase = SDHGamePhase.Playing;
            RoomData.BaseCards = msg.cards;
            RoomData.getPlayerInfoBySeatIdx(msg.seatIndex).delCards(msg.cards);
            UpdateBaseCards(RoomData.SeatIndexToSeatType(msg.seatIndex), msg.cards);
            PushMsgToSendQueue(new SDH.View.GameStageTipsView.Model(RoomData.GamePhase));
        }
        
        public  void didReceiveGiveUpAllow(Comm.Resp.GiveUpAllow msg, long receiveTimeTicks){
            // Give-up permission arrives per seat, and only the local seat's permission changes
            // the button.
            if (msg.seatIndex == RoomData.m_SeatIdx){
                UpdateGiveUpEnabled(msg.isAllowed);
            }
        }
        
        public  void didReceiveGiveUp(Comm.Resp.GiveUp msg, long receiveTimeTicks){
            // Giving up ends the game at once. PlayerGiveUp locks the hand and clears the card
            // areas.
            RoomData.GamePhase = SDHGamePhase.GameOver;
            ResetCountdown();
            PlayerGiveUp(msg.seatIndex);
            PushMsgToSendQueue(new SDH.View.GameStageTipsView.Model(RoomData.GamePhase));
        }
        
        public  void didReceiveDaPaiSelect(Comm.Resp.DaPaiSelect msg, long receiveTimeTicks){
            // Skipped while delegate play is active, so no manual selection opens then. Round is
            // stored for the DaPai request sent by the selector.
            if (msg.seatIndex == RoomData.m_SeatIdx && !isInDelegate){
                RoomData.Round = msg.round;
                Advisor advisor = TCardsMacth.GetAdvisor(msg.requiredCards, msg.legalPairs);
                Func<TCardNo[], bool> validator;
                // A round leader only has to follow host rules. A follower's validator also uses
                // the remaining hand plus the required type, count, cards and legal pairs, so an
                // illegal follow cannot be selected.
                if (msg.isRoundLeader){ //ignore requiredType, requiredCount, requiredCards, legalPairs
                    validator = TCardsMacth.GetLeaderValidator(RoomData.HostInfo);
                }else{
                    validator = TCardsMacth.GetFollowerValidator(RoomData.HostInfo, RoomData.getPlayerInfoBySeatIdx(RoomData.m_SeatIdx).remainCards, msg.requiredType, msg.requiredCount, msg.requiredCards, msg.legalPairs);
                }
                StartOutCard(advisor, validator);
            }
        }
        
        public  void didReceiveDaPaiError(Comm.Resp.DaPaiError msg, long receiveTimeTicks){
            OutCardError(msg.seatIndex, msg.requestedCards, msg.acceptedCards);
        }
        
        public  void didReceiveDaPai(Comm.Resp.DaPai msg, long receiveTimeTicks){
            // The cards are recorded per round in the character before the animation so the
            // history view can list them. IsRoundLeaderPlaying is cleared only after OutCard has
            // built its audio callback.
            OutCardHook(msg.seatIndex);
            playerOutCards(msg.seatIndex, msg.round, msg.cards);
            OutCard(msg.seatIndex, msg.cards, RoomData.SeatIndexToSeatType(msg.winnerSeatIndex));
            RoomData.IsRoundLeaderPlaying = false;
        }
        
        public  void didReceiveDaPaiResult(Comm.Resp.DaPaiResult msg, long receiveTimeTicks){
            // Setting the flag here means the next DaPai (the leader of the following round)
            // builds its audio callback with isRoundLeader true. Every later play in that round
            // captures false.
            RoomData.IsRoundLeaderPlaying = true;
            RoundResult(RoomData.SeatIndexToSeatType(msg.winnerSeatIndex), msg.isScored, msg.scoredCards);
            if (msg.isScored){
                // UpdateScoreCards runs before AddScoreCards, so its Count check sees the pool as
                // it was before this batch.
                UpdateScoreCards(msg.scoredCards);
                RoomData.AddScoreCards(msg.scoredCards);
            }
            // The latest round number is advanced, and the first round result with round 0 also
            // opens the history view.
            RefreshLastestOutCardHistoryRound(msg.round);
        }
        
        public  void didReceiveDigPaiResult(Comm.Resp.DigPaiResult msg, long receiveTimeTicks){
            RoomData.GamePhase = SDHGamePhase.DigBaseCards;
            ResetCountdown();
            // Delegate play is reset at the dig, and the change is pushed to the view.
            RoomData.ResetDelegatePlaying();
            UpdateDelegatePlaying();
            RoomData.BaseCards = msg.baseCards;
            // IsDigged is set here, and from then on UpdateScore cannot flag an early game over.
            RoomData.IsDigged = true;
            ShowBaseCards(msg.baseCards);
            // Only scoreCards go from the base area to the point area. The winner, isScored and
            // multiplier arguments produce no view command in DigResult.
            DigResult(RoomData.SeatIndexToSeatType(msg.winnerSeatIndex), msg.isScored, msg.scoredCards, msg.multiplier);
            if (msg.isScored){
                UpdateScoreCards(msg.scoredCards);
                RoomData.AddScoreCards(msg.scoredCards);
            }
        }
        
        public  void didReceiveAchievement(Comm.Resp.Achievement msg, long receiveTimeTicks){
            // Duplicate reports with the same score and rank are dropped. Without this check the
            // rank-change animation could repeat.
            if (msg.earnedScore == RoomData.GotScore && msg.rank == RoomData.GotScoreRank){
                return;
            }
            // Reaching PlayerWin3 stops delegate play before the score views update.
            if(msg.rank == ScoreRank.PlayerWin3){
                RoomData.ResetDelegatePlaying();
                UpdateDelegatePlaying();
            }
            // UpdateGotScore reports whether the rank changed, and that result drives the
            // isRankChanged animation flag.
            bool isRankChanged = RoomData.UpdateGotScore(msg.earnedScore, msg.rank);
            UpdateScore(msg.earnedScore, msg.rank, isRankChanged);
        }
        
        public  void didReceiveZhuInfo(Comm.Resp.ZhuInfo msg, long receiveTimeTicks){
            PushMsgToSendQueue(new HostCountInfo((int)RoomData.SeatIndexToSeatType(msg.seatIndex), msg.hostCount, msg.hostPairCount));
        }
        
        public  void didReceiveChongGuan(Comm.Resp.ChongGuan msg, long receiveTimeTicks){
            // The tax is reported to analytics only outside replays.
            if(!AppController.Instance.IsReplay) GAImportBase.CardTax(msg.tax, RoomData.serverInfo.safeId, true);
            UpdateRoomPlayers();
            TSeatType seat = RoomData.SeatIndexToSeatType(msg.seatIndex);
            List<MoneyChangeModel.Change> changes = new List<MoneyChangeModel.Change>();
            // Indexed by server seat i, which is converted to a seat type for the view. The same
            // delta updates that character's in-game wuxing, so the length of moneyChanges sets
            // how many seats are touched.
            for (int i = 0; i < msg.moneyChanges.Length; i++) {
                long delta = msg.moneyChanges [i];
                changes.Add (new MoneyChangeModel.Change () {
                    index = (int)RoomData.SeatIndexToSeatType (i),
                    delta = msg.moneyChanges[i]
                });
                RoomData.getPlayerInfoBySeatIdx (i).ChangeWuxingInGame(delta);
            }
            // The seat layout uses the game's minimum player count, not RoomData.PlayerCount.
            PushMsgToSendQueue(new ChongGuanModel(){
                             seatModel = new PlayerSeatModel { seatType = PlayerSeatType.Clockwis, playerCount = TOnlineGameInfos.instance().minPlayerCount },
                             index = (int)seat,
                             level = msg.level,
                             cardActon = new CardCmds (CardAreaType.Hand, (int)seat, msg.cards, CardAction.Null, CardAreaType.HandShow, (int)seat, isInGameHistroy),
                             moneyChange = new MoneyChangeModel (changes.ToArray (), null),
            });
        }
        public  void didReceiveWinFan(Comm.Resp.WinFan msg, long receiveTimeTicks){
            // The phase becomes ShowGameResult before UpdateRoomPlayers, so CanHideSelfInfo
            // returns false and self info is shown.
            RoomData.GamePhase = SDHGamePhase.ShowGameResult;
            UpdateRoomPlayers();
            ResetCountdown();
            // The final score and rank are written without the duplicate check that
            // didReceiveAchievement uses.
            RoomData.UpdateGotScore(msg.earnedScore, msg.rank);
            RoomData.IsDealerGiveUp = msg.isGivenUp;
            RoomData.WinLevel = msg.level;
            ShowGameResult(msg.dealerSeatIndex, msg.rank);
        }
        #endregion

        #region Out Message
        /// <summary>
        /// Each request uses the room name and seat held in m_CommDataBase and is queued through
        /// the same send queue used for view models.
        /// </summary>
        private void reqAskScore(int score){
            Comm.Req.JiaoFenSelect msg = new Comm.Req.JiaoFenSelect(m_CommDataBase.m_RoomName,m_CommDataBase.m_SeatIdx,score);
            PushMsgToSendQueue(msg);
        }
        
        private void reqChooseHost(TCardHostType host){
            Comm.Req.JiaoZhuSelect msg = new Comm.Req.JiaoZhuSelect(m_CommDataBase.m_RoomName,m_CommDataBase.m_SeatIdx,host);
            PushMsgToSendQueue(msg);
        }
        
        private void reqBaseCard(IEnumerable<TCardNo> cards){
            Comm.Req.BasePai msg = new Comm.Req.BasePai(m_CommDataBase.m_RoomName,m_CommDataBase.m_SeatIdx,cards);
            PushMsgToSendQueue(msg);
        }
        
        private void reqGiveUp(){
            Comm.Req.GiveUp msg = new Comm.Req.GiveUp(m_CommDataBase.m_RoomName,m_CommDataBase.m_SeatIdx);
            PushMsgToSendQueue(msg);
        }
        
        private void reqOutCard(TCardNo[] cards){
            // RoomData.Round must already be set by didReceiveDaPaiSelect for the server to accept
            // the play for the current round.
            Comm.Req.DaPai msg = new Comm.Req.DaPai(m_CommDataBase.m_RoomName,m_CommDataBase.m_SeatIdx,RoomData.Round,cards);
            PushMsgToSendQueue(msg);
        }
        #endregion

        #region UI Event
        /// <summary>
        /// Returns true only for AskingScore, ChooseHostBegin and PickBaseCardsBegin.
        /// UpdateRoomPlayers passes this as its first flag.
        /// </summary>
        bool IsFakeDealer(SDHGamePhase phase){
            switch (phase) { 
                case SDHGamePhase.AskingScore:
                case SDHGamePhase.ChooseHostBegin:
                case SDHGamePhase.PickBaseCardsBegin: return true;
            }
            return false;
        }
        /// <summary>
        /// Every seat refresh in this class goes through here, so the current GamePhase decides
        /// both display flags. dataHandler lets a caller edit each seat's model, as
        /// didReceivePlayerExitRoom does.
        /// </summary>
        void UpdateRoomPlayers(Action<int, PlayerInfoModel> dataHandler = null,bool populateChanges = false){
            UpdateRoomPlayers (IsFakeDealer(RoomData.GamePhase),CanHideSelfInfo (RoomData.GamePhase), dataHandler,populateChanges);
        }
        /// <summary>
        /// Self info may be hidden in every phase except the five listed pre-game and end-of-game
        /// phases.
        /// </summary>
        private bool CanHideSelfInfo(SDHGamePhase phase){
            switch (phase) { 
            case SDHGamePhase.NotStarted:
            case SDHGamePhase.Queueing:
            case SDHGamePhase.Joined:
            case SDHGamePhase.ShowGameResult:
            case SDHGamePhase.ShowBalance:
                return false;
            }
            return true;
        }

        private void ShowBaseCards(TCardNo[] cards){
            PushMsgToSendQueue(new SDH.View.GameStageTipsView.Model());
            // The cards are placed face up in base area 0, and the layout switch right after is
            // forced immediately but not left switchable.
            PushMsgToSendQueue(new CardCmds(CardAreaType.Base, 0, cards, CardAction.PutBase, CardAreaType.Base, 0, isInGameHistroy));
            ChangeBaseLayout(false, true);
        }

        private void ChangeBaseLayout(bool canSwitch, bool switchNow = false){
            PushMsgToSendQueue(new SwitchRight() { type = CardAreaType.Base, can = canSwitch, switchNow = switchNow });
        }

        void InitDealer(int count){
            PushMsgToSendQueue(new CardDealerModel(count, isInGameHistroy));
        }
        
        /// <summary>
        /// Builds one move per server seat, from the Init area to the hand of that seat's seat
        /// type, using the full remainCards. The dealer is sized with the sum of all hands; for
        /// example, hands of 12, 12 and 12 give 36.
        /// </summary>
        void DealCard(){
            int count = RoomData.PlayerCount;
            CardMove[] moves = new CardMove[count];
            int totalCount = 0;
            CardAreaType raw = CardAreaType.Init;
            int rawIndex = 0;
            CardAction actType = CardAction.Deal;
            CardAreaType destTyp = CardAreaType.Hand;
            for (int i = 0; i < count; i++){
                int destIdx = (int)RoomData.SeatIndexToSeatType(i);
                moves[i] = new CardMove(raw, rawIndex, getPlayerInfoBySeatIdx(i).remainCards, actType, destTyp, destIdx, 0);
                totalCount += moves[i].cards.Length;
            }
            InitDealer(totalCount);
            // In history mode no audio callback is attached, so replayed deals are silent.
            PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy, isInGameHistroy?null:CardsInCallback(-1)));
        }

        void RefreshTrashTalkView(bool canShow){
            PushToView(new TrashTalkManager.Model(canShow, OnClickTrashTalk));
        }
        void OnClickTrashTalk(TrashTalk trashTalk){
            // The chat request carries an empty destination name and the trash-talk id built by
            // TGameChat.
            requestChat(new TRequestChatMsg() { DestUserName = "", Content = TGameChat.BuildTrashTalkMsg(trashTalk.id) }, 0L);
        }
        private void StartAskScore(int maxScore, bool mustAsk){
            // Trash talk is hidden while the local player is bidding.
            RefreshTrashTalkView (false);
            PrettyLog.Log ("self ask");
        	// Asked scores are reset only when RoomData decides it is needed, then read back in
        	// seat-type order for the score view.
        	RoomData.ResetPlayerAskedScoresIfNecessary();
            PlayerScore[] scores = RoomData.GetAskedScores();
            SDH.View.ScoreView.Model scoreViewMsg = new SDH.View.ScoreView.Model(new SDH.View.ScoreView.AskScoreModel() { phase = SDH.View.ScoreView.AskScoreModel.Phase.SelfAsk, askedScores = scores, maxScore = maxScore, mustAsk = mustAsk, onAsk = reqAskScore, isHistory = isInGameHistroy }, null);
            PushMsgToSendQueue(scoreViewMsg);
            // isFirstAsk is read before any bid from self, and for game sign 3DEQW it adds the
            // AskingScore tip on the first bid.
            bool isFirstAsk = RoomData.IsNotAskedYet();
            PushMsgToSendQueue(new SREQW.View.AskScore3DView.Model() { isTempHide = false, isSelf = true, isFirstAsk = isFirstAsk, mustAsk = mustAsk, maxScore = maxScore,
                                                                       onAsk = reqAskScore, isHistory = isInGameHistroy});
            if (isFirstAsk && AppController.GameSign.Equals ("3DEQW")) {
                PushMsgToSendQueue (new SDH.View.GameStageTipsView.Model (SDHGamePhase.AskingScore));
            }
        }

        /// <summary>
        /// Records the bid, then refreshes both bidding views as another seat's bid. scores is
        /// indexed by seat type, so the entry for this bidder is scores[(int)seat].
        /// </summary>
        private void UpdateAskScore(int score, int seatIndex, bool isFromJiaoFenResult){
            RoomData.UpdatePlayerAskedScores(seatIndex, score);
            PlayerScore[] scores = RoomData.GetAskedScores();
            // isTempHide hides the 3D bid controls while the shown bid comes from the server, not
            // from the local player.
            PushMsgToSendQueue(new SREQW.View.AskScore3DView.Model() { isTempHide = true, isFirstAsk = RoomData.IsNotAskedYet(), isSelf = false, askedScore = score });
            SDH.View.ScoreView.Model scoreViewMsg = new SDH.View.ScoreView.Model(new SDH.View.ScoreView.AskScoreModel() { phase = SDH.View.ScoreView.AskScoreModel.Phase.OtherAsk, askedScores = scores, isHistory = isInGameHistroy }, null);
            PushMsgToSendQueue(scoreViewMsg);
            if (RoomData.IsNotAskedYet() && AppController.GameSign.Equals ("3DEQW")) {
                PushMsgToSendQueue (new SDH.View.GameStageTipsView.Model (SDHGamePhase.AskingScore));
            }
            TSeatType seat = RoomData.SeatIndexToSeatType(seatIndex);
            PushMsgToSendQueue(new SDH.View.AskedScoreView.Model(){seat = (int)seat, askedScore = scores[(int)seat], isHistory = isInGameHistroy});
        }
        /// <summary>
        /// Closes every bidding view and shows the final bid with the dealer's voice. Earned score
        /// 0 and rank DealerWin3 are shown as the starting point of play.
        /// </summary>
        private void FinishAskScore(int score, int multiplier){
            PrettyLog.Log("finish ask: {0}", score);
            // A default TrashTalk is sent through the same chat path used by the trash-talk
            // buttons.
            OnClickTrashTalk (new TrashTalk ());
            SDH.View.ScoreView.Model scoreViewMsg = new SDH.View.ScoreView.Model(new SDH.View.ScoreView.AskScoreModel() { phase = SDH.View.ScoreView.AskScoreModel.Phase.AskComplete, finalScore = new PlayerScore () {score = score, voice = RoomData.GetVoiceInfo (RoomData.m_MakerSeatIdx) }, multiplier = multiplier, isHistory = isInGameHistroy}, new SDH.View.ScoreView.GotScoreModel() { score = 0, rank = ScoreRank.DealerWin3, isRankChanged = false, isHistory = isInGameHistroy});
            PushMsgToSendQueue(scoreViewMsg);
            PushMsgToSendQueue(new SDH.View.AskedScoreView.Model(){reset = true});
            PushMsgToSendQueue(new SREQW.View.AskScore3DView.Model() { isReset = true });
            PushMsgToSendQueue(new SDH.View.AskScoreView.Model() { visible = true, score = new PlayerScore () {score = score, voice = RoomData.GetVoiceInfo (RoomData.m_MakerSeatIdx) }, multiple = multiplier, isHistory = isInGameHistroy});
            PushMsgToSendQueue(new SDH.View.GotScoreView.Model() { score = 0, rank = ScoreRank.DealerWin3, isRankChanged = false, isHistory = isInGameHistroy, isEarlyGameOver = false});
        }
        private void CatchBaseCards(TSeatType seat, TCardNo[] cards){
            // The base cards are shown face up only for the two listed game signs and only when
            // the taker is not the Left seat. The code treats Left as the local seat.
            bool needShow = seat != TSeatType.Left && (AppController.GameSign == "3DSREQW" || AppController.GameSign == "3DEQW");
            if (needShow){
                this.ShowBaseCards(cards);
            }
            // The move goes from base area 0 into the taker's hand, with the audio callback
            // attached unless replaying history.
            PushMsgToSendQueue(new CardCmds(CardAreaType.Base, 0, cards, CardAction.GetBase, CardAreaType.Hand, (int)seat, isInGameHistroy, isInGameHistroy?null:CardsInCallback(-1)));
            if (needShow){
                ChangeBaseLayout(false, true);
            }
        }
        private void StartChooseHost(TSeatType seat){
            // The code treats Left as the local seat: only then are the choose-host controls
            // opened, and other seats see the OtherChoosing phase.
            bool needShow = seat == TSeatType.Left;
            PushMsgToSendQueue(new HostView.Model() { phase = (needShow ? HostView.Model.Phase.SelfChoosing : HostView.Model.Phase.OtherChoosing), onChooseHost = reqChooseHost, isHistory = isInGameHistroy});
            PushMsgToSendQueue(new GameStageTipsView.Model(SDHGamePhase.ChooseHostBegin));
            if (needShow){
                PushMsgToSendQueue(new ChooseHostView.Model(){onChooseHost = reqChooseHost, isHistory = isInGameHistroy});
            }
        }
        private void UpdateHost(int seatIndex, TCardHostType hostType){
            // The choice is shown with the chooser's voice, the selection panel is reset, and the
            // host badge appears at the chooser's seat.
            PushMsgToSendQueue(new HostView.Model() { phase = HostView.Model.Phase.Complete, hostType = hostType, voice = RoomData.GetVoiceInfo (seatIndex), isHistory = isInGameHistroy});
            PushMsgToSendQueue(new ChooseHostView.Model(){reset=true});
            PushMsgToSendQueue(new ShowHostView.Model() { hostType = hostType, seat = RoomData.SeatIndexToSeatType(seatIndex), voiceInfo = RoomData.GetVoiceInfo(seatIndex), isHistory = isInGameHistroy});
            PushMsgToSendQueue(new GameStageTipsView.Model(SDHGamePhase.PickBaseCardsBegin));
        }
        private void StartChooseBaseCards(){
            PushMsgToSendQueue(new CardSelectModel() {
                cardArea = CardAreaType.Hand, cardAreaIndex = 0, action = CardAction.PutBase, canSelect = true,
                validator = cards => cards.Length == 8,
                selector = cards => {
                    // The selector builds the BasePai request directly instead of going through
                    // reqBaseCard; the result is the same message.
                    PushMsgToSendQueue(new Comm.Req.BasePai(m_CommDataBase.m_RoomName, m_CommDataBase.m_SeatIdx, cards));
                }
            });
        }
        private void UpdateBaseCards(TSeatType seat, TCardNo[] cards){
            // When the local seat has put back its cards, selection in its hand is turned off.
            if (seat == TSeatType.Left){
                PushMsgToSendQueue(new CardSelectModel() { cardArea = CardAreaType.Hand, cardAreaIndex = 0, canSelect = false });
            }
            PushMsgToSendQueue(new CardCmds(CardAreaType.Hand, (int)seat, cards, CardAction.PutBase, CardAreaType.Base, 0, isInGameHistroy,isInGameHistroy?null:CardsInCallback(-1)));
            // Only the dealer's client may switch the base area view, and it is not switched at
            // once.
            if (RoomData.m_SeatIdx == RoomData.m_MakerSeatIdx){
                ChangeBaseLayout(true, false);
            }
        }
        private void UpdateGiveUpEnabled(bool allowGiveUp){
            // The view gets both the permission and reqGiveUp as its click handler.
            SDH.View.GiveUpView.Model msg = new SDH.View.GiveUpView.Model() { canGiveUp = allowGiveUp, onGiveUp = reqGiveUp };
            PushMsgToSendQueue(msg);
        }
        
        private void PlayerGiveUp(int seatIndex){
            // Order matters: selection is locked, the host view and tip switch to give-up, and the
            // card areas reset last.
            PushMsgToSendQueue(new CardSelectModel() { cardArea = CardAreaType.Hand, cardAreaIndex = 0, canSelect = false });
            PushMsgToSendQueue(new HostView.Model() { phase = HostView.Model.Phase.GiveUp});
            PushMsgToSendQueue(new GameStageTipsView.Model(SDHGamePhase.GameOver));
            PushMsgToSendQueue(new ChooseHostView.Model(){reset=true});
			PushMsgToSendQueue(new SDH.View.GiveUpView.Model () { isGivenUp = true, voice = RoomData.GetVoiceInfo(seatIndex)});
            PushMsgToSendQueue(new CardCmds() { reset = true, isHistory=isInGameHistroy});
        }

        private void StartOutCard(Advisor advisor, Func<TCardNo[], bool> validator) {
            // The hand selection uses the advisor for hints and the validator to gate the Out
            // action. The selector sends the current RoomData.Round with the chosen cards.
            PushMsgToSendQueue(new CardSelectModel() {
                cardArea = CardAreaType.Hand, cardAreaIndex = 0, action = CardAction.Out, canSelect = true, advisor = advisor, validator = validator,
                selector = cards => {
                    PushMsgToSendQueue(new Comm.Req.DaPai(m_CommDataBase.m_RoomName, m_CommDataBase.m_SeatIdx, RoomData.Round, cards));
                }
            });
        }

        private void OutCardError(int serverSeat, TCardNo[] requireCards, TCardNo[] acceptedCards){
            // Errors are not replayed in history mode.
            if(isInGameHistroy) return;
            TSeatType seat = RoomData.SeatIndexToSeatType(serverSeat);
            // The requested cards are animated out, the error shows after 0.5 s plus 0.15 s per
            // card (4 cards give 1.1 s), and then they move back to hand. The error list comes
            // from RoomData, which records this seat.
            PushMsgToSendQueue(new CardCmds(CardAreaType.Hand, (int)seat, requireCards, CardAction.Out, CardAreaType.Out, (int)seat, isInGameHistroy, isInGameHistroy?null:CardsInCallback(serverSeat)));
            PushMsgToSendQueue(new SDH.View.OutErrorView.Model(){errors = RoomData.UpdateOutCardErrors(serverSeat, true), delaySec = 0.5f + requireCards.Length * 0.15f});
            PushMsgToSendQueue(new CardCmds(CardAreaType.Out, (int)seat, requireCards, CardAction.Out, CardAreaType.Hand, (int)seat, isInGameHistroy));
        }

        private void OutCard(int serverSeat, TCardNo[] cards, TSeatType winnerSeat){
            TSeatType seat = RoomData.SeatIndexToSeatType(serverSeat);
            // For the local seat, hand selection is closed. Interaction stays banned if delegate
            // play is active.
            if (seat == TSeatType.Left){
                PushMsgToSendQueue(new CardSelectModel() { cardArea = CardAreaType.Hand, cardAreaIndex = 0, canSelect = false, banInteract = isInDelegate });
            }
            // The callback built here captures IsRoundLeaderPlaying now, before didReceiveDaPai
            // clears it.
            PushMsgToSendQueue(new CardCmds(CardAreaType.Hand, (int)seat, cards, CardAction.Out, CardAreaType.Out, (int)seat, isInGameHistroy,isInGameHistroy?null:CardsInCallback(serverSeat)));
        }

        private void RoundResult(TSeatType winner, bool isScored, TCardNo[] scoreCards){
            PushMsgToSendQueue(new SDH.View.RoundWinnerView.Model() { winnerSeat = winner });
            // Round errors are cleared along with the round winner display.
            PushMsgToSendQueue(new SDH.View.OutErrorView.Model(){ errors = RoomData.ResetOutCardErrors()});
            int playerCount = RoomData.PlayerCount;
            CardMove[] moves = new CardMove[playerCount];
            // Every out area gets the same scoreCards list moved to the point area. A second pass
            // then discards whatever is left in each out area, with the discard sound.
            for (int i = 0; i < moves.Length; i++) {
                moves[i] = new CardMove(CardAreaType.Out, i, scoreCards, CardAction.GetPoint, CardAreaType.Point, 0, 0);
            }
            PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy));
            moves = new CardMove[playerCount];
            for (int i = 0; i < moves.Length; i++) {
                moves[i] = new CardMove(CardAreaType.Out, i, null, CardAction.DisCard, CardAreaType.Discard, 0, 0);
            }
            PushMsgToSendQueue(new CardCmds(moves, isInGameHistroy, isInGameHistroy?null:CardsInCallback(-1)));
        }

        private void DigResult(TSeatType winner, bool isScored, TCardNo[] scoreCards, int multiple){
            PushMsgToSendQueue(new CardCmds(CardAreaType.Base, 0, scoreCards, CardAction.GetPoint, CardAreaType.Point, 0, isInGameHistroy));
        }

        private void UpdateScore(int score, ScoreRank rank, bool isRankChanged){
            bool isEarlyGameOver = false;
            // An early game over is possible only for the game signs 3DSDH and 3DEDH, when rank
            // PlayerWin3 is reached before the base is dug. It also stops the countdown.
            if(AppController.GameSign == "3DSDH" || AppController.GameSign == "3DEDH"){
                isEarlyGameOver = rank == ScoreRank.PlayerWin3 && !RoomData.IsDigged;
            }
            if(isEarlyGameOver) this.ResetCountdown();
            SDH.View.ScoreView.Model scoreViewMsg = new SDH.View.ScoreView.Model(null, new SDH.View.ScoreView.GotScoreModel() { score = score, rank = rank, isRankChanged = isRankChanged, isHistory = isInGameHistroy, isEarlyGameOver = isEarlyGameOver});
            PushMsgToSendQueue(scoreViewMsg);
            PushMsgToSendQueue(new SDH.View.GotScoreView.Model() { visible = true, score = score, rank = rank, isRankChanged = isRankChanged, isEarlyGameOver = isEarlyGameOver, isHistory = isInGameHistroy});
        }

        private void UpdateScoreCards(TCardNo[] scoreCards){
            // A null list is replaced by an empty array so the pool view always gets cards.
            if (scoreCards == null){
                scoreCards = new TCardNo[0];
            }
            // When the pool already holds cards the view gets Set, and when it is empty it gets
            // Add, with this batch as the cards.
            bool isUpdate = RoomData.ScoreCards.Count > 0;
            PushMsgToSendQueue(new ScoredCardPoolView.Model() { action = isUpdate ? ScoredCardPoolView.Model.Action.Set : ScoredCardPoolView.Model.Action.Add, cards = scoreCards, isHistory = isInGameHistroy});
        }
        private void UpdateHitActivePlayer() {
        }

        private void ShowGameResult(int dealerSeatIndex, ScoreRank rank){
            // The history panel is hidden in every case. In history mode no result view is queued,
            // so this path never sets isGameResultDone.
            PushMsgToSendQueue(new CardHistoryView.Model() { isShow = false });
            CloseUrgePlayerTrashTalkView();
            if (!isInGameHistroy){
                var act = new Action(StartNextGameInGameResultView);
                // The result view's onComplete marks this half of the end-of-game pair. The
                // next-game action passed to it only sets isNeedIgnoreBalance, so the real restart
                // still waits in FinishGameIfCan.
                PushMsgToSendQueue(new GameResultView.Model(){Rank = rank, winLevel=RoomData.WinLevel,onComplete=delegate{
                    isGameResultDone = true;
                    FinishGameIfCan();
                },nextGameModel=m_CommDataBase.GetNextGameModel(!RoomData.IsSelfWin,act, true), isSelfWin=RoomData.IsSelfWin});
            }
        }
        private void StartNextGameInGameResultView(){
            // The flag takes effect only in FinishGameIfCan, once both end-of-game events have
            // arrived.
            isNeedIgnoreBalance = true;
        }
        private void FinishGameIfCan(){
            // 两个消息都到达，再做后续操作
            if (isGameResultDone && isBalanceMsgDone){
                // With the flag set, the balance screens are skipped and a new game starts from a
                // reset view. All three flags are cleared afterwards so the next game starts from
                // scratch.
                if(isNeedIgnoreBalance){
                    ResetGameView();
                    StartNextGame();
                    GAImportRoom.NextGameInGameResult();
                }else{
		        	ShowBalance();
                }
                isNeedIgnoreBalance = false;
                isGameResultDone = false;
                isBalanceMsgDone = false;
            }
        }
        /// <summary>
        /// Card areas are reset first. The screen chosen is self's win panel if self won, otherwise
        /// the first big winner's panel, otherwise straight to the second balance screen with
        /// sharing turned off.
        /// </summary>
        private void ShowBalance(){
            PushToView(new CardCmds() { reset = true, isHistory = isInGameHistroy});
            if(IsLoginPlayerWin()){
                ShowBalance1(RoomData.m_SeatIdx);
            }else{
                List<int> bigWinIndexs = GetBigWinSeatIndexs();
                if(bigWinIndexs.Any()){
                    ShowBalance1(bigWinIndexs[0]);
                }else{
                    shareCtrler.CanShare = false;
                    ShowBalance2();
                }
            }
        }
        void ShowBalance1(int winnerSeatIndex){
            SDH.View.WinBalanceView.Model model = new SDH.View.WinBalanceView.Model();
            // Continuing is held back until any share in progress is done, then it hides the win
            // panel and share model and opens the second balance screen.
            model.continueCallback = shareCtrler.WrapWaitShareDone(delegate{
                PushToView (new SDH.View.WinBalanceView.Model () { isShow = false });
                PushToView (new BigWinShareModel (false));
                ShowBalance2 ();
            });
            model.scoreList = RoomData.ScoreCards;
            model.playerModel = m_CommDataBase.GetPlayerModel(winnerSeatIndex, PlayerModel.Status.Joined);
            // forceWuxing is set to the winner's money before the change, so the panel shows the
            // old amount.
            model.playerModel.forceWuxing = m_CommDataBase.getPlayerInfoBySeatIdx(winnerSeatIndex).MakeInfoChangesModel().oldMoney;
            model.winnerSeat = RoomData.SeatIndexToSeatType(winnerSeatIndex);
            model.isBigWin = IsPlayerBigWin(winnerSeatIndex);
            model.scoreRank = RoomData.GotScoreRank;
            model.level = RoomData.WinLevel;
            model.multiplier = RoomData.Multiplier;
            model.askScore = RoomData.AskScore;
            model.gotScore = RoomData.GotScore;
            model.IsDealerGiveUp = RoomData.IsDealerGiveUp;
            PushToView(model);
            // Sharing is set up only when the shown winner is the local player.
            if(winnerSeatIndex == RoomData.m_SeatIdx){
                shareCtrler.CanShare = true;
                shareCtrler.Init(PushToView,new object[] { new BigWinShareModel(model.playerModel.info.UserInfo.userName,AppController.GameSign,true) });
            }
        }
        bool IsPlayerBigWin(int serverSeat){
            SDHRoomCharacter info = RoomData.getPlayerInfoBySeatIdx (serverSeat);
            if(info == null) return false;
            // cash is winnings plus room tax, divided by the room multiple. For example, m_WonChip
            // 950 and tax 50 with multiple 10 give 100.0. That counts as a big win against a
            // threshold of 100, also within 0.001 to allow for float error.
            float cash = (info.m_WonChip + RoomData.serverInfo.m_Tax) / (float)RoomData.serverInfo.m_Multiple;
            var threshold = Configs.GetBigWinThreshold(AppController.GameSign);
            return cash >= threshold || Mathf.Abs(cash - threshold) < 0.001f;
        }
        List<int> GetBigWinSeatIndexs(){
            List<int> result = new List<int>();
            // Loops over server seat indexes and collects every big winner. ShowBalance uses only
            // the first.
            for(int i=0; i < RoomData.PlayerCount; i++){
                if(IsPlayerBigWin(i)) result.Add(i);
            }
            return result;
        }
        bool IsPlayerWin(int serverSeat){
            SDHRoomCharacter info = RoomData.getPlayerInfoBySeatIdx(serverSeat);
            if(info == null) return false;
            // Tax is added back before the test. For example, m_WonChip -30 with tax 50 gives 20,
            // which counts as a win.
            return info.m_WonChip + RoomData.serverInfo.m_Tax > 0;
        }
		//主角赢了
        bool IsLoginPlayerWin(){
            return IsPlayerWin(RoomData.m_SeatIdx);
        }
        void ShowBalance2(){
            // The game intro switches to its Balance state before the second balance screen opens.
            PushToView (new GameIntroModel (GameIntroModel.State.Balance, false));
            PushToView(new BalanceSecondModel(){
                            isShow=true,
                            seatModel = new PlayerSeatModel(){
                                seatType=PlayerSeatType.Clockwis,
                                playerCount=RoomData.PlayerCount
                            },
                    		playerBalanceSecondModels=getPlayerBalanceSecondModels(),
                    		tax=m_CommDataBase.serverInfo.m_Tax,
                            onContinueGame = shareCtrler.WrapWaitShareDone(delegate{
                                PushToView(new BalanceSecondModel(){isShow=false});
                                ResetGameView();
                                if(OnBalanceFinish != null) OnBalanceFinish();
                                GAImportRoom.NextGameByClickBG();
                            }),
                            nextGameModel=m_CommDataBase.GetNextGameModel(true, delegate{
                                PushToView(new BalanceSecondModel(){isShow=false});
                                ResetGameView();
                                if(StartNextGame != null) StartNextGame();
                                GAImportRoom.NextGameInBalance();
                            }, false),
                            onReturn=ReturnToHome});
        }
        List<PlayerBalanceSecondModel> getPlayerBalanceSecondModels(){
            int playerCount = RoomData.PlayerCount;
            List<PlayerBalanceSecondModel> result = new List<PlayerBalanceSecondModel>();
            // Loops over seat types, so entry i is the display seat i, and maps each one to a
            // server seat with GameImport.getMapSeatIdx.
            for (int i = 0; i < playerCount; i++)
            {
                var model=new PlayerBalanceSecondModel();
                result.Add(model);
                model.seat = (TSeatType)i;
                int seatIdx = GameImport.getMapSeatIdx(selfSeatIdx, (TSeatType)i);
                SDHRoomCharacter roomCharacter=RoomData.getPlayerInfoBySeatIdx(seatIdx);
                if(roomCharacter!=null)
                {
                    model.playerModelBeforeBalance = m_CommDataBase.GetPlayerModel(seatIdx,Common.GameModel.PlayerModel.Status.Joined);
                    model.playerInfoChangesModel = roomCharacter.MakeInfoChangesModel ();
                    if (model.playerModelBeforeBalance.info != null) {
                        // Money before balance is current wuxing minus the change. For example,
                        // 1200 after a +200 change shows 1000.
                        model.playerModelBeforeBalance.forceWuxing = model.playerModelBeforeBalance.info.UserInfo.wuxing - model.playerInfoChangesModel.moneyChange;
                    }
                }
                model.isWon = IsPlayerWin(seatIdx);
                model.isBigWin = IsPlayerBigWin(seatIdx);
                if(model.isBigWin)
                {
                    model.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.BigWin));
                }
                // The dealer (m_MakerSeatIdx) gets the Banker flag, next to BigWin when that
                // applies.
                if (seatIdx == RoomData.m_MakerSeatIdx)
                {
                    model.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.Banker));
                }
            }
            return result;
        }
        private void ResetGameView(){
            PushToView(new CardCmds() { reset = true });
            PushToView(new SDH.View.GameResultView.Model() { Reset = true });
            // Score views are reset with isHistory true, and sentinel values -1 for the multiplier
            // and earned score.
            PushToView(new SDH.View.ScoreView.Model(new SDH.View.ScoreView.AskScoreModel() { phase = SDH.View.ScoreView.AskScoreModel.Phase.None, multiplier = -1, isHistory = true, finalScore = new PlayerScore () {score = 0 }}, new SDH.View.ScoreView.GotScoreModel() { score = -1, isHistory = true}));
            PushToView(new SDH.View.GotScoreView.Model() { visible = false });
            PushToView(new SDH.View.AskScoreView.Model() { visible = false });
            PushToView(new SDH.View.ScoredCardPoolView.Model() { action = SDH.View.ScoredCardPoolView.Model.Action.Set, cards = new TCardNo[0], isHistory = true});
            PushToView(new SDH.View.HostView.Model() { hostType = TCardHostType.chtHost, phase = SDH.View.HostView.Model.Phase.None});
            PushToView(new SDH.View.ShowHostView.Model() { reset = true });
            // The stage tip is reset to whatever phase RoomData holds when the reset runs.
            PushToView(new SDH.View.GameStageTipsView.Model(RoomData.GamePhase));
        }

        #endregion

        void RefreshLastestOutCardHistoryRound(int daPaiResultRound){
            lastestHistoryRound = daPaiResultRound;
            // The history view is created only when the round-0 result arrives. Later results only
            // move the bound.
            if(lastestHistoryRound == 0){
                InitOutCardHistoryView();
            }
        }
        void InitOutCardHistoryView(){
            CardHistoryView.Model model = new CardHistoryView.Model() { isShow = true, GetRoundHistory = GetRoundOutCardHistories, GetLastestHistoryRound = GetLastestHistoryRound};
            PushMsgToSendQueue(model);
        }
        int GetLastestHistoryRound(){
            return lastestHistoryRound;
        }
        CardHistoryView.PlayerHistory[] GetRoundOutCardHistories(int round){
            // Rounds below 0 or after the latest finished round return null. The result is indexed
            // by seat type, not by server seat.
            if(round < 0 ||round > lastestHistoryRound) return null;
            var result = new CardHistoryView.PlayerHistory[RoomData.PlayerCount];
            for(var seatIndex=0; seatIndex<RoomData.PlayerCount; seatIndex++){
                int seatType = (int)RoomData.SeatIndexToSeatType(seatIndex);
				SDHRoomCharacter info = RoomData.getPlayerInfoBySeatIdx(seatIndex);
                result[seatType] = new CardHistoryView.PlayerHistory() { cards = info.getOutCardsByRound(round) };
            }
            return result;
        }
        protected void playerOutCards(int seatIndex, int round, TCardNo[] cards){
            // A missing character is skipped, so its plays are not recorded.
            SDHRoomCharacter roomCharacter = RoomData.getPlayerInfoBySeatIdx(seatIndex);
            if (roomCharacter != null){
                roomCharacter.outCards(round, cards);
            }
        }

        protected void playerDealCards(int seatIndex, TCardNo[] cards){
            // Counts deal messages, not cards, even if the seat has no character.
            RoomData.DealCardCount++;
            PokerRoomCharacter roomCharacter = getPlayerInfoBySeatIdx(seatIndex);
            if (roomCharacter != null){
                roomCharacter.addCards(cards);
            }
        }

        protected bool isDealCardFinish(){
            // True once one deal message per player has arrived, or more.
            return RoomData.DealCardCount >= RoomData.PlayerCount;
        }

        protected BalanceModel.Info MakeBalanceInfo(int serverSeat, bool isWinner){
            SDHRoomCharacter info = RoomData.getPlayerInfoBySeatIdx(serverSeat);
            // Seat, view info, money changes and big-win flag all come from the same character and
            // helpers used by the balance screens.
            return new BalanceModel.Info(){seat = RoomData.SeatIndexToSeatType(serverSeat), playerInfo = info.MakeInfoViewModel(), changes = info.MakeInfoChangesModel(), isBigWin = IsPlayerBigWin(serverSeat), isWinner = isWinner};
        }

		private int RepeatInt(int val, int length){
			return (int)Mathf.Repeat (val, length);
		}
        Action<Components.Card.ICardObject[], CardAction> CardsInCallback(int seatIndex){
            // The leader flag is read when the callback is built, not when the animation finishes,
            // so later changes to RoomData do not affect it.
            bool isRoundLeader = RoomData.IsRoundLeaderPlaying;
            return (c,a)=>PlayCardsAudio(c, a, seatIndex, isRoundLeader);
        }
        void PlayCardsAudio(Components.Card.ICardObject[] cards, CardAction action, int seatIndex, bool isRoundLeader){
            // Only Deal, Out, PutBase and DisCard make a sound. For Out, fewer than 5 cards use
            // sound variant 0 and 5 or more use variant 1, and then the voice line is chosen.
            switch(action){
                case CardAction.Deal:
                    SDHAudioSourceMgr.Instance.PlayDealCards();
                    break;
                case CardAction.Out:
                    // Out callbacks built with seat -1 log an error and still play the sound.
                    if(seatIndex < 0) PrettyLog.Error("Invalid seatIndex for Out ({0})", seatIndex);
                    SDHAudioSourceMgr.Instance.PlayOutCards(cards.Length < 5 ? 0 : 1);
                    TCardNo[] cardNos = cards.Select(c=>(TCardNo)c.Value).ToArray();
                    PlayCardsOutVoice(cardNos, seatIndex, isRoundLeader);
                    break;
                case CardAction.PutBase:
                case CardAction.DisCard:
                    SDHAudioSourceMgr.Instance.PlayOutCards(1);
                    break;
            }
        }
        void PlayCardsOutVoice(TCardNo[] cardNos, int seatIndex, bool isRoundLeader){
            PlayerVoiceInfo voice = RoomData.GetVoiceInfo(seatIndex);
            HostInfo host = RoomData.HostInfo;
            // Pair is checked first, then tractor under the current host info. Only the round
            // leader gets the other lines: one card names its suit, or host when it is host, and a
            // multi-card all-host play uses PlayShuai.
            if (TCardsMacth.IsPair(cardNos)){
                SDHAudioSourceMgr.Instance.PlayPair(voice);
            }else if (TCardsMacth.isTractor(cardNos, host)){
                SDHAudioSourceMgr.Instance.PlayTractor(voice);
            }else if(isRoundLeader){ //相关逻辑：TCardsMacth.IsFollowerMatched, TCardsMacth.MatchRoundLeaderPlay
                if(cardNos.Length == 1){
                    TCardHostType colorIdx = TCardsMacth.IsAllHost(cardNos, host) ? TCardHostType.chtHost : (TCardHostType)CardsCommon.cardNoToCardColor[(int)cardNos[0]];
                    SDHAudioSourceMgr.Instance.PlayOutColor(colorIdx, voice);
                }else if(TCardsMacth.IsAllHost(cardNos, host)){
                    SDHAudioSourceMgr.Instance.PlayShuai(voice);
                }
            }
        }
    }
}
