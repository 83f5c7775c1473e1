/*
 * Turns server messages for one card room into state on RoomData and into view models for the UI,
 * and sends the player's own choices back as request messages. The round runs through these
 * handlers in order: game start resets the deck, the FaPai handlers deal each seat's hand, the
 * JiaoFen handlers settle the dealer seat, BasePaiGet gives that seat the leftover cards, and the
 * DaPai and NullPai handlers cover each turn. After that, WinFan stores the final scores and the
 * game balance message opens the result screens. RoomData.GamePhase is the shared state that
 * decides how seats are drawn, and each handler sets it before refreshing players. Card animations
 * and outgoing requests both go through PushMsgToSendQueue, while other panels use PushToView
 * directly.
 */
using ChinesePokerAI;
using Common;
using Common.GameModel.Flag.View;
using Components;
using static Components.App;
using Components.Card;
using Components.Card.Updater;
using Components.GameAction;
using Components.PlayerInfo;
using Components.PerspectiveBalance;
using GameBase;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Common.PopupMessageSystem;
using Components.Cinematics;
using PDK;
using DDZ;
using DDZ.View;
using Components.Activity.Share;
using DDZ.Model;
using GameOverView = DDZ.Model.View.GameOverView;
using DDZ.View;
using System;
using Components.NotifyCenter;
using Nornerio.Bamboo.Prop.Data.Stored.GameAction;
using Components.User;
using Components.UserStoreInfo;
using Nornerio.Bamboo.Prop.Data;
using GameAnalyticsSDK;
using SysImport = GameBase.SysImport;
using BalanceSimpleModel = GameBase.BalanceSimpleModel;

namespace DDZ
{
    public class DDZRoomController : PokerRoomController<DDZRoomData>
    {
        /// <summary>
        /// Label shared by the own-seat balance summary and every per-seat balance row; the value
        /// shown next to it is always the seat's entry in RoomData.PlayerScores.
        /// </summary>
        const string PlayerScoreUnitName = "总倍数";

        /// <summary>
        /// 分享结果控制器
        /// </summary>
        private ShareGameResultController shareCtrler = new ShareGameResultController();

        #region 阶段管理

        /// <summary>
        /// Base init runs first and the phase is then forced back to NotStarted. Single-player
        /// games skip the seat refresh here.
        /// </summary>
        public override void init(bool isSingleGame)
        {
            base.init(isSingleGame);
            RoomData.GamePhase = DDZGamePhase.NotStarted;
            if (!isSingleGame)
            {
                UpdateRoomPlayers();
            }
        }

        public override void didReceiveGameHistory(GameBase.TGameHistoryMsg msg, long receiveTimeTicks)
        {
            base.didReceiveGameHistory(msg, receiveTimeTicks);
            // 历史记录玩家信息顶部紧凑模式下的信息会被关闭后添加该消息 避免无法显示信息
            if (!msg.IsInHistory)
            {
                PushToView(RoomData.MakeGameInfo());
            }
        }

        /// <summary>
        /// The phase check relies on the enum's declared order, so every phase from GameOver onward
        /// is covered. In those phases the handler returns before the base handler too, so neither
        /// RoomData nor the seat views change once the result is known.
        /// </summary>
        public override void RefreshUserViewOnReceiveMsg(TUpdatePlayerBaseInfoMsg msg)
        {
            if (RoomData.GamePhase >= DDZGamePhase.GameOver)
            {
                return;//这个阶段忽略
            }

            RoomData.updatePlayerBaseInfo(msg.Character);
            UpdateRoomPlayers();
            base.RefreshUserViewOnReceiveMsg(msg);
        }

        /// <summary>
        /// Once m_GameStarted is set, queue updates are dropped entirely, base call included.
        /// Before that, the queue flag only switches the phase between Queueing and NotStarted.
        /// </summary>
        public override void didReceiveSelfIsQueueing(TUpdateSelfQueueMsg msg, long ticks)
        {
            if (RoomData.m_GameStarted) return;
            if (msg.IsQueue)
                RoomData.GamePhase = DDZGamePhase.Queueing;
            else
                RoomData.GamePhase = DDZGamePhase.NotStarted;

            base.didReceiveSelfIsQueueing(msg, ticks);
        }

        public override void didReceivePlayerJoinRoom(TPlayerJoinRoomMsg msg, long receiveTimeTicks)
        {
            // Only the own seat's join moves the phase to Joined; other players joining leave the
            // phase unchanged.
            if (msg.seatIndex == selfSeatIdx)
                RoomData.GamePhase = DDZGamePhase.Joined;

            base.didReceivePlayerJoinRoom(msg, receiveTimeTicks);
        }

        public override void didReceiveGameStarted(GameBase.TGameStartMsg msg, long receiveTimeTicks)
        {
            // The phase is set before the base handler and UpdateRoomPlayers run, so both already
            // see Started, which hides dealer and self info according to the helper rules below.
            RoomData.GamePhase = DDZGamePhase.Started;
            base.didReceiveGameStarted(msg, receiveTimeTicks);
            if (DDZAudioSourceMgr.Instance != null)
            {
                DDZAudioSourceMgr.Instance.PlayBgm(false);
                // Voices are keyed by view seat type, not by server seat index, so each player's
                // voice follows their on-screen position.
                for (int i = 0; i < RoomData.PlayerCount; i++)
                {
                    DDZAudioSourceMgr.Instance.SetVoice(RoomData.SeatIndexToSeatType(i),
                        RoomData.GetVoiceInfo(i));
                }
            }
            UpdateRoomPlayers();
            MakeDeck();
            // The bomb counter restarts at zero every game; didReceiveBomb later overwrites it
            // with the server's total.
            RoomData.BombCount = 0;
            InitUrgePlayerTrashTalkView();
        }

        public override void didReceivePlayerExitRoom(TPlayerExitRoomMsg msg, long receiveTimeTicks)
        {
            base.didReceivePlayerExitRoom(msg, receiveTimeTicks);
            var isSelf = msg.SeatIndex == selfSeatIdx;
            // If the own player left, every other seat is blanked. Otherwise only the leaving seat
            // is blanked. For example, with three seats and seat 1 being self, self leaving clears
            // seats 0 and 2, while seat 2 leaving clears only seat 2.
            UpdateRoomPlayers((seatIndex, player) =>
            {
                if (isSelf && seatIndex != msg.SeatIndex)
                {//如果被移除的是自己就不再使用之前的玩家信息
                    player.info = PlayerInfoViewModel.Empty;
                }
                else if (!isSelf && seatIndex == msg.SeatIndex)
                {//如果被移除的不是自己就不再使用这个位置的玩家信息
                    player.info = PlayerInfoViewModel.Empty;
                }
            });
        }

        protected override void processUpdateAllUserInfos()
        {
            UpdateRoomPlayers();
        }

        #endregion

        #region 托管逻辑
        public override void didReceivePlayerRunaway(TPlayerRunawayMsg msg, long receiveTimeTicks)
        {
            base.didReceivePlayerRunaway(msg, receiveTimeTicks);
            // Runaway and comeback change a seat's status, so all seats are redrawn with the
            // current phase flags.
            UpdateRoomPlayers();
        }

        public override void didReceivePlayerComeback(TPlayerComebackMsg msg, long receiveTimeTicks)
        {
            base.didReceivePlayerComeback(msg, receiveTimeTicks);
            UpdateRoomPlayers();
        }
        #endregion

        #region 玩家信息

        bool IsFakeDealer(DDZGamePhase phase)
        {
            // True for every phase up to and including AskingScore in enum order, that is, while
            // no dealer seat has been settled by didReceiveJiaoFenresult.
            return phase <= DDZGamePhase.AskingScore;
        }

        bool CanHideSelfInfo(DDZGamePhase phase)
        {
            // Own info can be hidden only during an active round. The waiting phases and the two
            // result phases always return false.
            switch (phase)
            {
                case DDZGamePhase.NotStarted:
                case DDZGamePhase.Queueing:
                case DDZGamePhase.Joined:
                case DDZGamePhase.GameOver:
                case DDZGamePhase.ShowBalance:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Both flags are derived from the phase at call time, so callers must update GamePhase
        /// first. dataHandler receives each seat index and its model and may edit it, as the exit
        /// handler does.
        /// </summary>
        void UpdateRoomPlayers(Action<int, PlayerInfoModel> dataHandler = null, bool populateChanges = false)
        {
            UpdateRoomPlayers(IsFakeDealer(RoomData.GamePhase), CanHideSelfInfo(RoomData.GamePhase),
                dataHandler, populateChanges);
        }

        #endregion

        #region 地主
        protected override void UpdateDealer()
        {
            // Reads m_MakerSeatIdx and converts it to a view seat, so it must run after that field
            // is set.
            PushToView(new FlagDDZDealerView.DDZDealerFlag()
            {
                index = (int)RoomData.SeatIndexToSeatType(RoomData.m_MakerSeatIdx),
                isDealer = true
            });
        }
        #endregion

        #region 牌局

        void MakeDeck()
        {
            // The deck reset here is the starting point that DealCardsToPlayer shrinks. Whatever
            // is left after every hand is dealt becomes the base cards.
            RoomData.ResetDeck();
        }

        protected override void DealCardsToPlayer(int seatIndex, TCardNo[] cards)
        {
            base.DealCardsToPlayer(seatIndex, cards);
            // The counter is compared with PlayerCount in didReceiveFaPai. The base-card grant in
            // didReceiveBasePaiGet also passes through here, so the count keeps rising after the
            // deal.
            RoomData.DealtCardsPlayerCount += 1;
            // Each call drops the dealt count from the deck length. For example, a 54-card deck
            // dealt three hands of 17 leaves 3. Array.Resize throws if the result would be
            // negative, so a hand may never exceed the remaining deck.
            Array.Resize(ref RoomData.DeckCards, RoomData.DeckCards.Length - cards.Length);
        }

        #region 底牌

        void ShowBaseCards(TCardNo[] cards)
        {
            // Lays the cards face up in the base area and then locks that area's layout switching
            // with an immediate switch.
            PushMsgToSendQueue(new CardCmds(CardAreaType.Base, 0, cards, CardAction.PutBase,
                CardAreaType.Base, 0, isInGameHistroy));
            ChangeBaseLayout(false, true);
        }

        void ChangeBaseLayout(bool canSwitch, bool switchNow = false)
        {
            // SwitchRight targets only the base area; can allows or forbids later switching and
            // switchNow applies it at once.
            PushMsgToSendQueue(new SwitchRight()
            {
                type = CardAreaType.Base,
                can = canSwitch,
                switchNow = switchNow
            });
        }

        #endregion

        void PlayerOutCards(int seatIndex, TCardNo[] cards)
        {
            // Seats with no character are skipped silently. Otherwise the cards leave the hand and
            // are recorded as out cards under the round after LastRound.
            PokerRoomCharacter ch = RoomData.getPlayerInfoBySeatIdx(seatIndex);
            if (ch != null)
            {
                ch.delCards(cards);
                ch.addOutCards(ch.LastRound + 1, cards);
            }
        }

        void AfterOutOrPass(int seatIndex)
        {
            // Other seats need no input change. For self, interaction is banned only while
            // delegated play is on.
            if (RoomData.SeatIndexToSeatType(seatIndex) == TSeatType.Self)
            { // 用户出牌后取消可选状态，也禁止交互
                PushMsgToSendQueue(new CardSelectModel()
                {
                    cardArea = CardAreaType.Hand,
                    cardAreaIndex = 0,
                    canSelect = false,
                    canPass = false,
                    banInteract = isInDelegate
                });
            }
        }

        void ClearAllCards()
        {
            // Builds two moves per seat, one for the hand area and one for the out area, both into
            // the discard pile. With three players that is six moves in a single command.
            List<CardMove> cms = new List<CardMove>();
            for (int i = 0; i < RoomData.PlayerCount; i++)
            {
                TSeatType vs = RoomData.SeatIndexToSeatType(i);
                cms.AddRange(new CardMove[]{
                    new CardMove(CardAreaType.Hand, (int)vs, null, CardAction.DisCard,
                        CardAreaType.Discard, 0, 0),
                    new CardMove(CardAreaType.Out, (int)vs, null, CardAction.DisCard,
                        CardAreaType.Discard, 0, 0)
                });
            }
            PushMsgToSendQueue(new CardCmds(cms.ToArray(), isInGameHistroy));
        }

        void ShowHands()
        {
            // Every seat index below PlayerCount must have a character, since remainCards is read
            // without a check. Each hand moves to the show area at the same view seat.
            CardMove[] cms = new CardMove[RoomData.PlayerCount];
            for (int i = 0; i < RoomData.PlayerCount; i++)
            {
                PokerRoomCharacter chr = RoomData.getPlayerInfoBySeatIdx(i);
                TSeatType seat = RoomData.SeatIndexToSeatType(i);
                CardMove cm = new CardMove(CardAreaType.Hand, (int)seat,
                        chr.remainCards, CardAction.DisCard,
                        CardAreaType.HandShow, (int)seat, 0);
                cms[i] = cm;

            }
            PushMsgToSendQueue(new CardCmds(cms, isInGameHistroy));
        }

        void DiscardAll()
        {
            // Uses the loop index directly as the out area index, with one move per seat into the
            // discard pile.
            CardMove[] cms = new CardMove[RoomData.PlayerCount];
            for (int i = 0; i < RoomData.PlayerCount; i++)
            {
                cms[i] = new CardMove(CardAreaType.Out, i, null, CardAction.DisCard,
                    CardAreaType.Discard, 0, 0);
            }
            PushMsgToSendQueue(new CardCmds(cms, isInGameHistroy));
        }

        #endregion

        #region 本局结果
        public override void didReceiveGameBalance(TGameBalanceMsg msg, long receiveTimeTicks)
        {
            // The summary is saved before anything is cleared. It reads PlayerScores filled by
            // didReceiveWinFan and the own seat's won chips.
            SaveBalanceSimpleModel();
            RecordGameTime();

            RoomData.GamePhase = DDZGamePhase.ShowBalance;
            ResetCountdown();

            // 关闭托管
            RoomData.ResetDelegatePlaying();
            // Delegated play is reset in RoomData first, then the view is told, so the result
            // screens are not driven by delegation.
            UpdateDelegatePlaying();

            ClearAllCards();

            // 游戏结束界面
            var gameInfoModel = RoomData.MakeGameInfo();
            PushToView(gameInfoModel);

            bool isGiveup = gameInfoModel.isGiveUp;
            // On a give-up, remaining hands are not revealed.
            if (!isGiveup)
            {
                ShowHands();
            }

            var model = new GameOverView.Model
            {
                isReset = false,
                isGiveUp = isGiveup,
                nextGameModel = m_CommDataBase.GetNextGameModel(!RoomData.IsSelfWin || isGiveup),
                onFinish = skipBalance =>
                {
                    // onFinish has three paths: skipBalance starts the next game at once; a
                    // give-up goes straight to GameFinish and skips both balance screens;
                    // otherwise the winner panel chain starts at ShowBalance1.
                    if (skipBalance)
                    {
                        FastStartNextGame();
                        GAImportRoom.NextGameInGameResult();
                    }
                    else
                    {
                        if (isGiveup)
                        {
                            GameFinish();
                        }
                        else
                        {
                            ShowBalance1();
                        }
                    }
                }
            };
            PushToView(model);
        }

        void SaveBalanceSimpleModel()
        {
            // On a give-up the previous m_BalanceSimpleModel is left in place. The character read
            // below is the own seat's, even though the variable is named dealer.
            if (RoomData.IsGiveup) return;
            PokerRoomCharacter dealer = RoomData.getPlayerInfoBySeatIdx(selfSeatIdx);
            m_CommDataBase.m_BalanceSimpleModel
                = new BalanceSimpleModel()
                {
                    unitName = PlayerScoreUnitName,
                    multiple = RoomData.PlayerScores[selfSeatIdx],
                    moneyChange = dealer.m_WonChip,
                    isWinner = RoomData.IsWin(selfSeatIdx)
                };
        }

        void ShowBalance1()
        {
            // The winner seat comes from WinSeatIndex, and bWin compares its score with the
            // per-game threshold. For example, with a threshold of 10, a score of 12 counts as a
            // big win.
            int winSeatIndex = WinSeatIndex();
            PokerRoomCharacter p = RoomData.getPlayerInfoBySeatIdx(winSeatIndex);
            int wseat = (int)RoomData.SeatIndexToSeatType(winSeatIndex);
            int wmul = RoomData.PlayerScores[winSeatIndex];
            bool bWin = wmul >= Configs.GetBigWinThreshold(AppController.GameSign);

            // 没有赢家的时候判断玩家是否是大赢家
            if (!RoomData.IsSelfWin && !bWin)
            {
                ShowBalance2();
                return;
            }

            shareCtrler.Init(PushToView);

            // Sharing is offered only when the own player both won and reached the big-win
            // threshold. A big win by another player still shows the panel, but without sharing.
            shareCtrler.CanShare = bWin && RoomData.IsSelfWin;
            var win = new DDZPlayerBalance()
            {
                seat = (TSeatType)wseat,
                changes = p != null ? p.MakeInfoChangesModel() : new PlayerInfoChangesModel(),
                score = wmul,
                isBigWin = bWin,
                isSelfWin = RoomData.IsSelfWin,
                isDiZhu = RoomData.IsDealer(winSeatIndex),
                daoFanType = RoomData.DaoFanModel.opType[winSeatIndex],
                isSpring = RoomData.SpringMultiplier > 1,
                bombCount = RoomData.BombCount,
                askScore = RoomData.AskedScore
            };

            var balanceModel = new DDZBalanceModel1()
            {
                show = true,
                winerBalance = win,
                playerModel = m_CommDataBase.GetPlayerModel(winSeatIndex),
                cards = p != null ? p.getAllCards() : new List<TCardNo>(),
                onFinish = shareCtrler.WrapWaitShareDone(() =>
                {
                    PushToView(new DDZBalanceModel1(false));
                    ShowBalance2();
                })
            };
            // The winner's portrait starts from its money before the change, taken from oldMoney
            // of the changes model.
            balanceModel.playerModel.forceWuxing = balanceModel.winerBalance.changes.oldMoney;
            PushToView(balanceModel);
        }

        /// <summary>
        /// 获取赢家
        /// </summary>
        /// <returns>赢家座位号</returns>
        int WinSeatIndex()
        {
            // Exactly one seat is returned. When the own player won, it is the own seat. When the
            // own player was dealer and lost, it is the seat mapped to the Right view position.
            // Otherwise it is the dealer seat, since the farmers lost.
            if (RoomData.IsSelfWin)
            {//自己赢
                return RoomData.m_SeatIdx;
            }
            else if (RoomData.IsSelfDealer)
            {//自己是地主输
                return GameImport.getMapSeatIdx(selfSeatIdx, TSeatType.Right);
            }
            else
            {//自己是农民输
                return RoomData.m_MakerSeatIdx;
            }
        }

        void ShowBalance2()
        {
            // Closes the intro panel in its balance state before the second balance screen opens.
            PushToView(new GameIntroModel(GameIntroModel.State.Balance, false));

            // The second screen has three exits. Continue waits for sharing, hides the screen and
            // calls GameFinish. Next game hides it and calls FastStartNextGame. Return goes home.
            PushToView(new BalanceSecondModel
            {
                isShow = true,
                seatModel = new PlayerSeatModel
                {
                    seatType = PlayerSeatType.Clockwis,
                    playerCount = TOnlineGameInfos.instance().minPlayerCount
                },
                playerBalanceSecondModels = getPlayerBalanceSecondModels(),
                tax = m_CommDataBase.serverInfo.m_Tax,
                onContinueGame = shareCtrler.WrapWaitShareDone(() =>
                {
                    PushToView(new BalanceSecondModel() { isShow = false });
                    GameFinish();
                    GAImportRoom.NextGameByClickBG();
                }),
                nextGameModel = m_CommDataBase.GetNextGameModel(true, () =>
                {
                    PushToView(new BalanceSecondModel() { isShow = false });
                    FastStartNextGame();
                    GAImportRoom.NextGameInBalance();
                }, false),
                onReturn = ReturnToHome
            });
        }

        /// <summary>
        /// 获取所有玩家的数据模型
        /// </summary>
        /// <returns>所有玩家的数据模型</returns>
        List<PlayerBalanceSecondModel> getPlayerBalanceSecondModels()
        {
            // Loops over view seats and maps each to a server seat, so model.seat is the screen
            // position and seatIndex is used for every RoomData lookup.
            int playerCount = RoomData.PlayerCount;
            List<PlayerBalanceSecondModel> resultModels = new List<PlayerBalanceSecondModel>();

            for (int i = 0; i < playerCount; ++i)
            {
                var model = new PlayerBalanceSecondModel();
                resultModels.Add(model);

                // 对应的位置将显示该玩家
                model.seat = (TSeatType)i;

                // 座位号
                int seatIndex = GameImport.getMapSeatIdx(selfSeatIdx, (TSeatType)i);
                model.isWon = RoomData.IsWin(seatIndex);

                /* --开始Ui模型-- */
                PokerRoomCharacter p = RoomData.getPlayerInfoBySeatIdx(seatIndex);

                // A seat with no character keeps only its seat, win flag and possibly the dealer
                // flag. isBigWin stays false, so no big-win flag is added.
                if (p != null)
                {
                    model.playerModelBeforeBalance = m_CommDataBase.GetPlayerModel(seatIndex);
                    model.playerInfoChangesModel = p.MakeInfoChangesModel();
                    if (model.playerModelBeforeBalance.info != null)
                    {
                        // Current money minus this game's change gives the money before the
                        // balance. For example, 1500 now with a change of +300 shows 1200.
                        model.playerModelBeforeBalance.forceWuxing = model.playerModelBeforeBalance.info.UserInfo.wuxing - model.playerInfoChangesModel.moneyChange;
                    }

                    model.isBigWin = RoomData.PlayerScores[seatIndex] >= Configs.GetBigWinThreshold(AppController.GameSign);
                    model.balanceItems.Add(new BalanceItem(PlayerScoreUnitName, RoomData.PlayerScores[seatIndex]));
                }

                /* --标识数据模型-- */
                if (model.isBigWin)
                {
                    model.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.BigWin));
                }
                // The dealer flag carries m_MakerTimes alongside it.
                if (RoomData.m_MakerSeatIdx == seatIndex)
                {
                    model.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.DiZhu,
                        RoomData.m_MakerTimes));
                }
                /* -结束标识数据模型- */
                /* ---结束ui模型--- */
            }
            return resultModels;
        }

        void GameFinish()
        {
            // Both exits from the result screens share ResetGameViews. This one then ends the
            // balance, while FastStartNextGame below starts another game right away.
            ResetGameViews();
            OnBalanceFinish();
        }

        void FastStartNextGame()
        {
            ResetGameViews();
            StartNextGame();
        }

        void ResetDesktop()
        {
            // Starts at index 1 so the own hand area is left alone. The other hands go back to the
            // default layout without animation, undoing the visible layout set in
            // didReceiveCardCount.
            for (int i = 1; i < RoomData.PlayerCount; i++)
            {
                PushMsgToSendQueue(new LayoutChangerModel()
                {
                    layout = LayoutType.OtherHandDefault,
                    showAnim = false,
                    areaType = CardAreaType.Hand,
                    areaIndex = i
                });
            }
        }

        void ResetGameViews()
        {
            ResetDesktop();
            // Pushes an empty DaoFan model, a card reset, and game info with -1 for score and bomb
            // count as reset markers.
            PushToView(new DaoFanModel());
            PushToView(new CardCmds() { reset = true });
            PushToView(new GameInfoModel() { askedScore = -1, bombCount = -1 });
            // Walks view seat types from Self upward and clears the dealer flag on each, as the
            // counterpart of UpdateDealer.
            for (TSeatType i = TSeatType.Self; (int)i < RoomData.PlayerCount; i++)
            {
                PushToView(new FlagDDZDealerView.DDZDealerFlag()
                {
                    index = (int)i,
                    isDealer = false
                });
            }
        }
        #endregion

        //从这里是业务消息的处理回调

        #region 消息 发牌 
        public void didReceiveFaPai(DDZ.Comm.Resp.FaPai msg, long receiveTimeTicks)
        {
            // Both phase writes happen in the same call, so only AskingScore remains once this
            // method returns.
            RoomData.GamePhase = DDZGamePhase.DealCards;
            ResetCountdown();

            RoomData.GamePhase = DDZGamePhase.AskingScore;
            DealCardsToPlayer(msg.seatIndex, msg.cards);
            // Each message carries one seat's hand. The deal animation waits until every seat has
            // been dealt and then plays all hands in one batch.
            if (RoomData.DealtCardsPlayerCount >= RoomData.PlayerCount)
            {
                int playerCount = RoomData.PlayerCount;
                CardMove[] cms = new CardMove[playerCount];
                int adu = 0;
                for (int i = 0; i < playerCount; i++)
                {
                    var chInfo = getPlayerInfoBySeatIdx(i);
                    var cards = chInfo.remainCards;
                    cms[i] = new CardMove(CardAreaType.Init, 0, cards, CardAction.Deal,
                        CardAreaType.Hand, (int)RoomData.SeatIndexToSeatType(i), 0);
                    // adu totals every hand plus the leftover deck. For example, three hands of 17
                    // and 3 leftover give 54, which is passed to the dealer animation.
                    adu += cards.Length;
                }
                var baseCards = RoomData.DeckCards;
                adu += baseCards.Length;
                PushMsgToSendQueue(new CardDealerModel(adu, isInGameHistroy));
                PushMsgToSendQueue(new CardCmds(cms, isInGameHistroy));
                // The leftover deck cards are dealt into the base area, and didReceiveBasePaiGet
                // later moves them to the dealer.
                PushMsgToSendQueue(new CardCmds(CardAreaType.Init, 0, baseCards, CardAction.Deal,
                    CardAreaType.Base, 0, isInGameHistroy));
                PushMsgToSendQueue(new GameInfoModel());
                SetToPlayCard(RoomData.m_IsInGameHistroy);
            }
        }
        #endregion

        #region 消息 叫分/加倍
        public void didReceiveJiaoFenSelect(DDZ.Comm.Resp.JiaoFenSelect msg,
            long receiveTimeTicks)
        {
            // Only the own seat gets a choice panel. The model is RoomData's shared instance, so
            // its state carries over between score messages.
            if (RoomData.SeatIndexToSeatType(msg.seatIndex) == TSeatType.self)
            {
                var model = RoomData.AskScoreModel;

                model.AskScoreState = AskScoreState.NotSelected;
                model.canNotAskScore = msg.canNotAskScore;
                model.minScore = msg.minScore;
                model.onAskScoreClick = jiaoFenCallback;
                model.onUpdateBubble = (seat, info) =>
                {
                    PushToView(new GameBubbleModel(seat, info));
                };

                PushMsgToSendQueue(model);
            }
        }

        /// <summary>
        /// Scores are stored at the view seat position, and view seat 0 is the own player, whose
        /// panel switches to Selected.
        /// </summary>
        public void didReceiveJiaoFen(DDZ.Comm.Resp.JiaoFen msg, long receiveTimeTicks)
        {
            int seat = (int)RoomData.SeatIndexToSeatType(msg.seatIndex);
            var model = RoomData.AskScoreModel;
            if (seat == 0)
            {
                model.AskScoreState = AskScoreState.Selected;
            }
            model.askScores[seat] = msg.score;
            // The callbacks are set again on every push along with the new score.
            model.onAskScoreClick = jiaoFenCallback;
            model.onUpdateBubble = (viewSeat, info) =>
            {
                PushToView(new GameBubbleModel(viewSeat, info));
            };
            PushMsgToSendQueue(model);
        }

        public void didReceiveJiaoFenresult(DDZ.Comm.Resp.JiaoFenResult msg,
            long receiveTimeTicks)
        {
            // The phase moves past AskingScore here, so IsFakeDealer turns false on the next seat
            // refresh.
            RoomData.GamePhase = DDZGamePhase.AskScoreEnd;
            ResetCountdown();

            var model = RoomData.AskScoreModel;
            model.AskScoreState = AskScoreState.Over;

            model.onAskScoreClick = jiaoFenCallback;
            model.onUpdateBubble = (viewSeat, info) =>
            {
                PushToView(new GameBubbleModel(viewSeat, info));
            };

            PushMsgToSendQueue(model);

            RoomData.AskedScore = msg.score;
            // UpdateDealer reads m_MakerSeatIdx, so it is set before the call at the end.
            RoomData.m_MakerSeatIdx = msg.seatIndex;

            RoomData.DaoFanModel.dealerSeat = RoomData.SeatIndexToSeatType(msg.seatIndex);

            UpdateDealer();
        }

        public void jiaoFenCallback(int score)
        {
            var msg = new DDZ.Comm.Req.JiaoFenSelect();

            // The request carries the own seat index, the room name and the clicked score.
            msg.seatIndex = RoomData.m_SeatIdx;
            msg.roomId = RoomData.m_RoomName;
            msg.score = score;

            PushMsgToSendQueue(msg);
        }
        #endregion

        #region 消息 地主获得底牌
        public void didReceiveBasePaiGet(DDZ.Comm.Resp.BasePaiGet msg, long receiveTimeTicks)
        {
            // Routing the base cards through DealCardsToPlayer adds them to the dealer's hand and
            // also shrinks DeckCards and raises the dealt counter.
            DealCardsToPlayer(msg.seatIndex, msg.cards);
            ShowBaseCards(msg.cards);
            PushMsgToSendQueue(new CardCmds(new CardMove[]{
                new CardMove(CardAreaType.Base, 0, msg.cards, CardAction.GetBase,
                    CardAreaType.Hand, (int)RoomData.SeatIndexToSeatType(msg.seatIndex), 0)
            }, isInGameHistroy));
            // A copy is stored, so later changes to the message array do not reach
            // RoomData.BaseCards.
            RoomData.BaseCards = SysImport.ArrayCopy(msg.cards);
            PushMsgToSendQueue(RoomData.MakeGameInfo());
            RoomData.GamePhase = DDZGamePhase.Playing;
            // The dealer's first play is a lead, which matters for how didReceiveDaPai labels a
            // bomb.
            RoomData.IsLeadingRound = true;
        }
        #endregion

        #region 出牌消息

        TCardNo[] SelfHandCard
        {
            get
            {
                // Reads the own seat's cards at access time, so each call reflects cards already
                // played.
                return getPlayerInfoBySeatIdx(RoomData.m_SeatIdx).remainCards;
            }
        }

        public void didReceiveDaPaiSelect(DDZ.Comm.Resp.DaPaiSelect msg,
            long receiveTimeTicks)
        {
            // Other seats' turns and turns while delegated play is on show no selection UI.
            if (msg.seatIndex != selfSeatIdx || isInDelegate) return;

            var hands = SelfHandCard;
            var validCards = msg.ValidCards;
            var validator = DDZAI.GetValidator(validCards);
            // Both helpers are built from the server's list of valid plays. The advisor also sees
            // the current hand.
            var advisor = DDZAI.GetAdvisor(hands, validCards);

            PushMsgToSendQueue(new CardSelectModel()
            {
                cardArea = CardAreaType.Hand,
                cardAreaIndex = 0,
                action = CardAction.Out,
                canSelect = msg.ValidCards.Count > 0,
                canPass = !msg.isLeader,
                advisor = advisor,
                validator = validator,
                selector = (cards) =>
                {
                    // A null or empty selection is sent as a pass request. Any other selection is
                    // sent as a play with those cards.
                    if (cards == null || cards.Length == 0)
                    {
                        PushMsgToSendQueue(new DDZ.Comm.Req.NullPai(RoomData.m_RoomName,
                            selfSeatIdx));
                    }
                    else
                    {
                        PushMsgToSendQueue(new DDZ.Comm.Req.DaPai(RoomData.m_RoomName,
                            selfSeatIdx, cards));
                    }
                }
            });
        }

        public void didReceiveDaPai(DDZ.Comm.Resp.DaPai msg, long receiveTimeTicks)
        {
            // The hook runs before the cards leave the hand.
            OutCardHook(msg.seatIndex);

            PlayerOutCards(msg.seatIndex, msg.cards);
            AfterOutOrPass(msg.seatIndex);

            TSeatType viewSeat = RoomData.SeatIndexToSeatType(msg.seatIndex);

            OutComboType comboType = msg.comboType;
            // A bomb or rocket played as a lead keeps the server's combo only for the scene lookup
            // below. The display value and the voice use Invalid instead.
            if (comboType == OutComboType.Bomb || comboType == OutComboType.Rocket)
            {
                if (RoomData.IsLeadingRound)
                {
                    comboType = OutComboType.Invalid;
                }
            }

            // The seat's previous out cards go to the discard pile before the new play is shown.
            PushToView(new CardCmds(CardAreaType.Out, (int)viewSeat, null, CardAction.DisCard,
                CardAreaType.Discard, 0, isInGameHistroy));

            PokerRoomCharacter p = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);
            // The scene is computed from msg.comboType, so the lead downgrade above does not
            // affect it.
            StoredGameActionScene gameActionScene = CardCombToActionType(msg.comboType, msg.isBomb);
            OutCardEffectModel model = new PDK.OutCardEffectModel
            {
                viewSeat = viewSeat,
                cardNos = msg.cards,
                cardsInfo = (int)comboType,
                isBombExploded = msg.isBomb,
                isInGameHistroy = isInGameHistroy,
                onStartAction = () =>
                {
                    if (isInGameHistroy)
                        return;

                    DDZAudioSourceMgr.Instance.PlayCardAliasVoice(comboType, viewSeat);
                },
                gameActionScene = gameActionScene
            };

            // A sentinel of -1 means no special action. In that case, or during history replay,
            // the plain card commands are shown.
            if (gameActionScene != (StoredGameActionScene)(-1) && !isInGameHistroy)
            {
                PushToView(new GameActionModel<OutCardEffectModel>{
                    Scene = gameActionScene,
                    Action = database.UserInfos[p.m_Name]?.PropInfo?.GetValidGameAction(database, gameActionScene) ?? default(StoredGameAction),
                    Data = model
                });
            }
            else
            {
                PushToView(model.GetCardCmds());
            }

            // Any play ends the lead, so a later bomb in this trick keeps its combo type.
            RoomData.IsLeadingRound = false;
        }

        public StoredGameActionScene CardCombToActionType(OutComboType outCardType,
            bool isBombExploded)
        {
            // A bomb or rocket maps to its scene only when the server marks it exploded. Planes
            // with wings or pairs always map. For example, an unexploded Bomb returns -1.
            if (outCardType == OutComboType.Bomb && isBombExploded)
            {
                return StoredGameActionScene.CardBomb;
            }

            if (outCardType == OutComboType.TriplesWithWings ||
               outCardType == OutComboType.TriplesWithPairs)
            {
                return StoredGameActionScene.CardPlane;
            }

            if (outCardType == OutComboType.Rocket && isBombExploded)
            {
                return StoredGameActionScene.DDZRocket;
            }
            return (StoredGameActionScene)(-1);
        }

        public void didReceiveNullPai(DDZ.Comm.Resp.NullPai msg, long receiveTimeTicks)
        {
            // The hook runs before input is disabled. The pass shows for every seat, but the
            // bubble text shows only outside history replay.
            PassCardHook(msg.seatIndex);
            AfterOutOrPass(msg.seatIndex);
            TSeatType tr = RoomData.SeatIndexToSeatType(msg.seatIndex);
            PushMsgToSendQueue(new PassModel
            {
                seat = tr,
                isHistory = isInGameHistroy
            });
            if (!isInGameHistroy)
            {
                PushMsgToSendQueue(new GameBubbleModel((int)tr, "不要"));
            }
        }

        public void didReceiveDaPaiResult(DDZ.Comm.Resp.DaPaiResult msg,
            long receiveTimeTicks)
        {
            // Clears every out area by loop index once a trick ends, and the next play becomes a
            // lead.
            CardMove[] cms = new CardMove[RoomData.PlayerCount];
            for (int i = 0; i < cms.Length; i++)
            {
                cms[i] = new CardMove(CardAreaType.Out, i, null, CardAction.DisCard,
                    CardAreaType.Discard, 0, 0);
            }
            PushMsgToSendQueue(new CardCmds(cms, isInGameHistroy));
            RoomData.IsLeadingRound = true;
        }
        #endregion

        #region 倒番阶段
        public void didReceiveDaoFanSelect(DDZ.Comm.Resp.DaoFanSelect msg,
            long receiveTimeTicks)
        {
            // The option type is recorded on RoomData's model by view seat. The callbacks are then
            // set on a clone, so the shared model itself never holds them.
            RoomData.DaoFanModel.SetOpType(RoomData.SeatIndexToSeatType(msg.seatIndex),
                msg.type);
            var model = RoomData.DaoFanModel.Clone();
            model.onRequest = () =>
            {
                // The request always names the own seat, whichever seat the message was about.
                PushMsgToSendQueue(new DDZ.Comm.Req.DaoFan(RoomData.m_RoomName,
                    selfSeatIdx));
            };
            model.onUpdateBubble = (seat, info) =>
            {
                PushToView(new GameBubbleModel(seat, info));
            };
            PushMsgToSendQueue(model);
        }

        public void didReceiveDaoFan(DDZ.Comm.Resp.DaoFan msg, long receiveTimeTicks)
        {
            foreach (var pm in msg.playerMultipliers)
            {
                // Entries with a negative seat index are skipped. Every other entry records its
                // multiplier under the message's type.
                if (pm.seatIndex < 0)
                {
                    continue;
                }
                RoomData.DaoFanModel.SetPlayerDaoFan(RoomData.SeatIndexToSeatType(
                    pm.seatIndex), msg.type, pm.multiplier);
            }
            var model = RoomData.DaoFanModel.Clone();
            model.onUpdateBubble = (seat, info) =>
            {
                PushToView(new GameBubbleModel(seat, info));
            };
            PushMsgToSendQueue(model);
        }
        #endregion

        #region 炸弹
        public void didReceiveBomb(DDZ.Comm.Resp.Bomb msg, long receiveTimeTicks)
        {
            // The server's total replaces the local count rather than adding to it.
            RoomData.BombCount = msg.bombCount;
            PushMsgToSendQueue(RoomData.MakeGameInfo());
        }
        #endregion

        #region 剩余牌数量
        public void didReceiveCardCount(DDZ.Comm.Resp.CardCount msg, long receiveTimeTicks)
        {
            int vseat = (int)RoomData.SeatIndexToSeatType(msg.seatIndex);
            // A negative count marks a seat that has not reported yet, so only the first report
            // per view seat is applied and later ones are ignored.
            if (RoomData.CardCountModel.cardCount[vseat] < 0)
            {
                RoomData.CardCountModel.cardCount[vseat] = msg.cardCount;
                // Only other players' hands (view seat above 0) switch to the visible layout.
                // ResetDesktop reverts this.
                if (vseat > 0)
                {
                    PushMsgToSendQueue(new LayoutChangerModel()
                    {
                        layout = LayoutType.OtherHandVisible,
                        areaType = CardAreaType.Hand,
                        areaIndex = vseat,
                        showAnim = true
                    });
                }
                // The bubble is pushed only for a positive count; zero records the value silently.
                if (msg.cardCount > 0)
                {
                    var model = RoomData.CardCountModel;
                    model.onUpdateBubble = (seat, info) =>
                    {
                        PushToView(new GameBubbleModel(seat, info));
                    };
                    PushMsgToSendQueue(model);
                }
            }
        }
        #endregion

        #region 手牌
        public void didReceiveHandPai(DDZ.Comm.Resp.HandPai msg, long receiveTimeTicks)
        {
            // The seat's hand is replaced outright with the server's cards rather than merged.
            PokerRoomCharacter info = RoomData.getPlayerInfoBySeatIdx(msg.seatIndex);
            info.clearCards();
            info.addCards(msg.handCards);
        }
        #endregion

        #region 胜利翻倍
        public void didReceiveWinFan(DDZ.Comm.Resp.WinFan msg, long receiveTimeTicks)
        {
            // Setting GameOver here makes RefreshUserViewOnReceiveMsg ignore later base-info
            // updates. The scores copied below feed the balance screens.
            RoomData.GamePhase = DDZGamePhase.GameOver;
            RoomData.m_MakerSeatIdx = msg.dealerSeatIndex;
            RoomData.isDealerWin = msg.isDealerWin;
            RoomData.AskedScore = msg.askedScore;
            RoomData.SpringMultiplier = msg.springMultiplier;
            RoomData.BombMultiplier = msg.bombMultiplier;
            RoomData.PlayerScores = SysImport.ArrayCopy(msg.playerScores);
        }
        #endregion

        #region 封顶

        public void didReceiveFengDing(DDZ.Comm.Resp.FengDing msg, long receiveTimeTicks)
        {
            // The capped seat is handed to RoomData.SetFengDing, and nothing is pushed to the view
            // here.
            RoomData.SetFengDing(msg.seatIndex);
        }

        #endregion
    }
}
