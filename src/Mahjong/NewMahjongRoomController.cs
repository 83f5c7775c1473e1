/*
 * Drives the client side of a mahjong round: server messages arrive through the recv and
 * didReceive handlers, update the shared room data and character state, and become view models
 * sent with PushToView. Player choices come back through callbacks stored in those models and
 * leave as requests through PushToComm. A round runs from game start and dice through dealing,
 * draws, discards and claims to a win or a draw, then to balance screens whose callbacks start the
 * next game or return home. Listening mode is tracked in flags shared by several handlers and a
 * delayed coroutine; while it is on, a drawn tile that cannot win is discarded and a winnable
 * claim is sent without asking the player.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using System;
using Mahjong;
using GameBase;
using Mahjong.Balance;
using static Mahjong.Messages.Req;
using static Mahjong.Messages.Resp;
using Mahjong.Messages;
using Components.PlayerInfo;
using Common;
using Common.GameModel;
using Components.Cinematics;
using DG.Tweening;
using Components.Activity.Share;
using Components.PerspectiveBalance;
using Mahjong.Model;

namespace Mahjong
{
    public class NewMahjongRoomController<DATA> : MahjongRoomController<DATA>
		where DATA: NewMahjongRoomData
    {
        /// <summary>
        /// True while the player has switched on listening mode from the listen button;
        /// recvSelectAction and the delayed draw coroutine then answer for the player instead of
        /// showing the option bar.
        /// </summary>
        protected bool m_IsListening;
        /// <summary>
        /// Set when the server reports the own hand ready to win; together with
        /// m_IsShowingOperateBar it decides whether RefreshTingPaiBtnView shows or hides the listen
        /// button.
        /// </summary>
        protected bool m_IsShowingListenCardView;
        protected bool m_IsShowingOperateBar;

        /// <summary>
        /// The last listen model pushed, kept so that RefreshTingPaiBtnView can skip pushing an
        /// identical visible model again.
        /// </summary>
        ListenCardView.Model preListenCardViewModel;
        /// <summary>
        /// The pending coroutine started by recvSeizePai, kept so that a newer draw can stop it
        /// before it acts on an older tile.
        /// </summary>
        private IEnumerator m_DelayListenCardActionCor;
        /// <summary>
        /// Whether the latest select action offered a win. recvSeizePai clears it, recvSelectAction
        /// may set it during the coroutine's delay, and the coroutine reads it and then clears it.
        /// </summary>
        private bool m_IsCanWin = false;

        /// <summary>
        /// A refresh is needed when nothing has been pushed yet, the last push hid the view, or the
        /// listening state has changed since then. The callback below changes m_IsListening but not
        /// the stored model, so a toggle by the player makes the next call push again.
        /// </summary>
        private bool ShouldTingPaiBtnRefresh()
        {
            return preListenCardViewModel == null || !preListenCardViewModel.isShowView || preListenCardViewModel.isListening != m_IsListening;
        }

        /// <summary>
        /// The listen button is visible only while the operate bar is closed and the listen view is
        /// flagged; any other combination pushes a hidden model and records it, so the next visible
        /// case refreshes.
        /// </summary>
        private void RefreshTingPaiBtnView()
        {
            if (!m_IsShowingOperateBar && m_IsShowingListenCardView)
            {
                if (ShouldTingPaiBtnRefresh())
                {
                    ListenCardView.Model model = new ListenCardView.Model();
                    model.isShowView = true;
                    model.listenCallback = (isListening) =>
                    {
                        m_IsListening = isListening;
                    };
                    model.isListening = m_IsListening;
                    preListenCardViewModel = model;
                    PushToView(model);
                }
            }
            else
            {
                ListenCardView.Model model = new ListenCardView.Model();
                model.isShowView = false;
                preListenCardViewModel = model;
                PushToView(model);
            }

        }

        /// <summary>
        /// Clearing m_IsShowingOperateBar before the refresh lets a listen button hidden by the
        /// operate bar appear again.
        /// </summary>
        protected virtual void CloseSelectOptionBar()
        {
            PushToView(new TileSelectorModel()
            {
                cancelSelectOption = true,
            });

            m_IsShowingOperateBar = false;
            RefreshTingPaiBtnView();
        }

        /// <summary>
        /// Unlike RefreshTingPaiBtnView, this leaves preListenCardViewModel unchanged.
        /// </summary>
        protected void CloseListenCardView()
        {
            m_IsShowingListenCardView = false;
            PushToView(new ListenCardView.Model() { isShowView = false });
        }

        /// <summary>
        /// Queue updates are ignored once the game has started, so Data.isQueueing keeps its
        /// pre-game value.
        /// </summary>
        override public void didReceiveSelfIsQueueing(TUpdateSelfQueueMsg commMsg, long ticks)
        {
            if (m_CommDataBase.m_GameStarted)
            {
                return;
            }
            Data.isQueueing = commMsg.IsQueue;
            this.PushToComm(commMsg);
        }

        /// <summary>
        /// Listening flags are reset before the base handler runs, so nothing it triggers sees the
        /// previous round's listening state.
        /// </summary>
        override public void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            PushToView(new Components.Model.WaitStartModel(false));
            m_IsListening = false;
            m_IsCanWin = false;
            m_IsShowingListenCardView = false;
            base.didReceiveGameStarted(msg, receiveTimeTicks);
            if (MahjongAudioSourceManager.Instance != null)
            {
                MahjongAudioSourceManager.Instance.startGame();
                for (int i = 0; i < Data.PlayerCount; i++)
                {
                    // Each seat index is mapped to its seat type on screen, so voices follow the
                    // table layout rather than the server order.
                    MahjongAudioSourceManager.Instance.SetVoice(Data.SeatIndexToSeatType(i), Data.GetVoiceInfo(i));
                }
            }

            InitUrgePlayerTrashTalkView();
        }
        
        /// <summary>
        /// Builds the walls starting from the dealer's wind, sized by the room's total tile count.
        /// </summary>
        override public void onGameStarted(TGameStartMsg msg)
        {
            var model = new TileModel()
            {
                cmd = new TileCmd
                {
                    action = TileAction.MakeWalls,
                    wind = Data.SeatIndex2Wind(msg.MakerSeatIdx),
                    totalTileCount = Data.TotalTileCount,
                },
                isHistory = isInGameHistroy,
            };
            PushToView(model);
        }

        /// <summary>
        /// When the own seat enters delegation, tile input is turned off and stays off until a
        /// later message for this seat clears it; the delegation indicator for all seats is
        /// refreshed in every case.
        /// </summary>
        override public void didReceiveServerDelegate(TPlayerDelegateMsg msg, long receiveTimeTicks)
        {
            TGameRoomCharacter character = Data.getPlayerInfoBySeatIdx(msg.SeatIndex);
            if(character != null)
            {
                character.m_IsInSvrDelegate = msg.IsDelegate;
            }
            if(msg.SeatIndex == selfSeatIdx)
            {
                GAImportRoom.DelegatePlaying(isInDelegate);
                TileInputManager.Instance.canInteract = !isInDelegate;
            }
            UpdateDelegatePlaying();
        }

        /// <summary>
        /// Seeds Unity's global random generator so that the same seed always yields the same two
        /// dice, then restores the previous seed so other users of that generator are unaffected.
        /// Range(1, 7) excludes 7, so each point is 1 to 6.
        /// </summary>
        protected void pushDiceDropModel(int seatIndex, int seed)
        {
            //!!! important, the module using random is not thread safe
            var prevSeed = UnityEngine.Random.seed;
            UnityEngine.Random.seed = seed; // set seed into Unity global
            var points = new int[2];
            for (int i = 0; i < points.Length; ++i)
            {
                points[i] = UnityEngine.Random.Range(1, 7);
            }
            Data.dicePoints = points;
            UnityEngine.Random.seed = prevSeed;
            Data.dicePoints = points;
            PushToView(new DiceModel
            {
                action = DiceModel.Action.Roll,
                wind = Data.SeatIndex2Wind(seatIndex),
                points = points,
                isHistory = Data.m_IsInGameHistroy,
            });
        }

        /// <summary>
        /// Only the own seat's deal is drawn. The tile codes are put in a random display order with
        /// a fresh System.Random; dealing relies on the dealer wind and the dice in
        /// Data.dicePoints, so pushDiceDropModel must have run first.
        /// </summary>
        virtual public void recvFaPai(FaPai commMsg, long ticks)
        {
            ResetCountdown();
            if (commMsg.seatIndex == selfSeatIdx)
            {
                var rd = new System.Random();
                ClearDice();
                var startWind = Data.SeatIndex2Wind(Data.m_MakerSeatIdx);
                var model = new TileModel
                {
                    cmd = TileCmd.BuildDealCmd(
                            wind: startWind,
                            beginDealWind: GetBeginDealWind(startWind, Data.dicePoints),
                            diceMin: Data.dicePoints.Min(),
                            remainCount: -Data.RemainTileCount,
                            datas: TileDataList.MakeList(
                                commMsg.tileCodes.OrderBy(t => rd.Next()).ToArray(),
                                MakeMJTileContext)
                        ),
                    isHistory = isInGameHistroy,
                };
                PushToView(model);
                Data.hasDealedCards = true;
                SetToPlayCard(Data.m_IsInGameHistroy);
            }
        }

        /// <summary>
        /// The arrange command is built before activeSeatIndex is assigned, so it targets the
        /// previously active seat's wind. The player can discard only when the new active seat is
        /// their own and they are interactive.
        /// </summary>
        override public void updateActivePlayer(TUpdateActivePlayerMsg msg, long receiveTimeTicks)
        {
            PushToView(new TileModel
            {
                isHistory = isInGameHistroy,
                cmd = TileCmd.BuildArrangeWindCmd(Data.SeatIndex2Wind(Data.activeSeatIndex)),
            });
            Data.activeSeatIndex = msg.SeatIndex;
            var opts = new TileSelectorModel
            {
                canPlay = msg.SeatIndex == Data.m_SeatIdx && Data.selfInteractive,
                onDiscard = reqDiscard,
            };
            PushToView(opts);

            base.updateActivePlayer(msg, receiveTimeTicks);
        }

        /// <summary>
        /// Subclasses override this to add chow or bu plans; here eating and bu are left empty, and
        /// gang plans are copied from the message.
        /// </summary>
        protected virtual TileSelectorModel buildTileSelectorModelForSelectAction(SelectAction commMsg)
        {
            return new TileSelectorModel()
            {
                selectOption = new TileSelectorModel.SelectOption()
                {
                    canPeng = commMsg.canPeng,
                    canWin = commMsg.canWin,
                    eatPlans = null,
                    gangPlans = new List<GangInfo>(commMsg.gangList),
                    buPlans = null,
                    onPeng = reqPeng,
                    onGangBu = reqGangBu,
                    onEat = reqEat,
                    onWin = reqWin,
                    onCancel = reqCancelAction,
                },
            };
        }
        
        /// <summary>
        /// The action key and tile are stored first because reqPeng, reqWin, reqGangBu and
        /// reqCancelAction all read them. In listening mode no bar appears: a possible win is
        /// claimed at once, and any other option is passed.
        /// </summary>
        virtual public void recvSelectAction(SelectAction commMsg, long ticks)
        {
            if (Data.isInDelegate) { return; }
            if (commMsg.seatIndex != selfSeatIdx) { return; }
            Data.actionKey = commMsg.actionKey;
            Data.actionTile = commMsg.tileCode;
            m_IsCanWin = commMsg.canWin;
            if (!m_IsListening)
            {
                m_IsShowingOperateBar = true;
                RefreshTingPaiBtnView();
                PushToView(buildTileSelectorModelForSelectAction(commMsg));
            }
            else
            {
                if (commMsg.canWin)
                {
                    PushToComm(new Mahjong.Messages.Req.WinPai()
                    {
                        actionKey = Data.actionKey,
                        roomName = Data.m_RoomName,
                        seatIndex = Data.m_SeatIdx,
                        tileCode = Data.actionTile,
                    });
                }
                else
                {
                    this.reqCancelAction();
                }
            }
        }

        /// <summary>
        /// The server withdrew the offer for this seat, so the option bar is closed and the listen
        /// button may return.
        /// </summary>
        virtual public void recvSelectActionCancel(SelectActionCancel commMsg, long ticks)
        {
            if (commMsg.seatIndex != selfSeatIdx) { return; }
            this.CloseSelectOptionBar();
        }

        /// <summary>
        /// Any discard ends the current claim window, so the option bar is closed before the
        /// discard animation is pushed.
        /// </summary>
        virtual public void recvDaPai(Mahjong.Messages.Resp.DaPai commMsg, long ticks)
        {
            this.OutCardHook(commMsg.seatIndex);
            this.CloseSelectOptionBar();
            var model = new TileModel
            {
                cmd = TileCmd.BuildDiscardCmd(
                        wind: Data.SeatIndex2Wind(commMsg.seatIndex),
                        data: TileDataList.MakeList(commMsg.tileCodes, MakeMJTileContext),
                        playable: Data.selfInteractive),
                isHistory = isInGameHistroy,
            };
            PushToView(model);

        }

        /// <summary>
        /// Only the own seat gets a roll button; pressing it sends a dice request for this room and
        /// seat.
        /// </summary>
        virtual public void recvDiceSelect(Mahjong.Messages.Resp.DiceSelect commMsg, long ticks)
        {
            if (commMsg.seatIndex != selfSeatIdx) { return; }
            PushToView(new DiceModel
            {
                action = DiceModel.Action.Request,
                onRoll = () => {
                    PushToComm(new Mahjong.Messages.Req.DiceSelect
                    {
                        roomName = Data.m_RoomName,
                        seatIdx = this.selfSeatIdx,
                    });
                },
            });
        }

        /// <summary>
        /// A peng is recorded as three copies of the claimed tile, so a later ProcessGangBu with
        /// type None can find it and upgrade it.
        /// </summary>
        virtual public void recvPengPai(Mahjong.Messages.Resp.PengPai commMsg, long ticks)
        {
            var character = Data.GetCharacterBySeatIndex(commMsg.seatIndex);
            this.CloseSelectOptionBar();
            character.handGroups.Add(new HandGroupInfo(GroupType.Peng, new[] { commMsg.tileCode, commMsg.tileCode, commMsg.tileCode }));
            var model = new TileModel
            {
                cmd = TileCmd.BuildMakeGroupCmd(
                        action: TileAction.Peng,
                        wind: Data.SeatIndex2Wind(commMsg.seatIndex),
                        target: TileData.Make(commMsg.tileCode, MakeMJTileContext)
                        ),
                isHistory = isInGameHistroy,
            };
            PushToView(model);
        }

        virtual public void recvGangPai(Mahjong.Messages.Resp.GangPai commMsg, long ticks)
        {
            this.ProcessGangBu<Mahjong.Messages.Resp.GangPai>(commMsg, TileAction.Gang);
        }

        virtual public void recvBuZhangPai(Mahjong.Messages.Resp.BuZhangPai commMsg, long ticks)
        {
            this.ProcessGangBu<Mahjong.Messages.Resp.BuZhangPai>(commMsg, TileAction.Bu);
        }

        /// <summary>
        /// Hidden gangs become Hidden groups and all others become Gang groups of four equal codes.
        /// Type None upgrades an existing peng of that tile in place rather than adding a group; if
        /// no such peng exists, the error is logged and a new group is appended, so the hand groups
        /// still hold the four tiles.
        /// </summary>
        protected void ProcessGangBu<T>(T commMsg, TileAction action)
            where T : Mahjong.Messages.IGangBuGameMessage
        {
            this.CloseSelectOptionBar();
            var type = (commMsg.info.type == GangInfo.Type.Hidden) ? GroupType.Hidden : GroupType.Gang;
            var tileCodes = new[] { commMsg.info.tileCode, commMsg.info.tileCode, commMsg.info.tileCode, commMsg.info.tileCode };
            var character = Data.GetCharacterBySeatIndex(commMsg.seatIndex);
            if (commMsg.info.type == GangInfo.Type.None) //碰后补、杠
            {
                var group = character.handGroups.Find(g =>
                        g.type == GroupType.Peng && g.tileCodes.All(c => c == commMsg.info.tileCode));
                if (group != null)
                {
                    group.type = type;
                    group.tileCodes = tileCodes;
                }
                else
                {
                    PrettyLog.Error("GangAfterPeng, But Can't find Peng Tiles at Hand!");
                    character.handGroups.Add(new HandGroupInfo(type, tileCodes));
                }
            }
            else //其他杠、补
            {
                character.handGroups.Add(new HandGroupInfo(type, tileCodes));
            }
            var model = new TileModel
            {
                cmd = TileCmd.BuildMakeGroupCmd(
                        action: action,
                        wind: Data.SeatIndex2Wind(commMsg.seatIndex),
                        target: TileData.Make(commMsg.info.tileCode, MakeMJTileContext),
                        type: commMsg.info.type
                        ),
                isHistory = isInGameHistroy,
            };
            PushToView(model);
        }

        virtual public void recvSeizePai(SeizePai commMsg, long ticks)
        {
            // The draw index depends on the seize type; the three gang-related types give -1 and
            // everything else gives 0.
            var index = GetDrawIndexBySeizeType(commMsg.type);
            this.ClearDice();
            var wind = Data.SeatIndex2Wind(commMsg.seatIndex);

            // Draws are counted per wind in the balance data.
            Data.BalanceData.seizePaiCount[(int)wind]++;

            var model = new TileModel
            {
                cmd = TileCmd.BuildDrawCmd(
                        wind: wind,
                        data: TileDataList.MakeList(commMsg.tileCodes, MakeMJTileContext),
                        index: index,
                        playable: Data.selfInteractive),
                isHistory = isInGameHistroy,
            };
            PushToView(model);
            // Cleared before the coroutine starts, so only a select action arriving during the
            // delay can mark this draw as winnable.
            m_IsCanWin = false;
            if (commMsg.seatIndex == Data.m_SeatIdx)
            {
                if (m_DelayListenCardActionCor != null)
                {
                    Common.AppController.Instance.StopCoroutine(m_DelayListenCardActionCor);
                }
                // A draw for the own seat replaces any pending coroutine, so only the newest draw
                // is acted on after 0.1 seconds.
                m_DelayListenCardActionCor = DelayListenCardActionAfterSelectAction(commMsg,0.1f);
                Common.AppController.Instance.StartCoroutine(m_DelayListenCardActionCor);
            }
        }

        /// <summary>
        /// The delay leaves time for a select action to arrive and set m_IsCanWin. In listening
        /// mode without a win, the first drawn tile is discarded for the player; otherwise, a hand
        /// that is ready to win after a draw without a win offer shows the listen button.
        /// </summary>
        IEnumerator DelayListenCardActionAfterSelectAction(SeizePai commMsg,float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            if (m_IsListening)
            {
                if (!m_IsCanWin)
                {
                    PushToComm(new Mahjong.Messages.Req.DaPai()
                    {
                        roomName = Data.m_RoomName,
                        seatIndex = commMsg.seatIndex,
                        tileCode = commMsg.tileCodes[0],
                    });
                }
                
            }
            else
            {
                if (!m_IsCanWin && commMsg.isReadyToWin)
                {
                    m_IsShowingListenCardView = true;
                    RefreshTingPaiBtnView();
                }
            }
            m_IsCanWin = false;
        }

        /// <summary>
        /// A draw game: delegation and countdown are reset, every overlay is closed and a draw
        /// result is shown. isWinNone makes didReceiveGameBalance skip the score screen.
        /// </summary>
        virtual public void recvWinNone(WinNone commMsg, long ticks)
        {
            Data.isWinNone = true;
            Data.ResetDelegatePlaying();
            this.UpdateDelegatePlaying();
            this.ResetCountdown();
            this.CloseListenCardView();
            this.CloseSelectOptionBar();
            this.CloseUrgePlayerTrashTalkView();
            PushToView(new Common.GyroResetView.Model() { isResetOrigin = true});
            PushToView(new GameOverModel() { isDrawGame = true });
            PushToView(new TileModel() { isReset = true });
        }

        /// <summary>
        /// The listen marker is shown for any seat, with sound muted during history replay. For the
        /// own seat, listening mode ends once the hand is no longer ready; otherwise the button is
        /// offered when ready, and after a gang only if showListenViewAfterGangPai allows it.
        /// </summary>
        virtual public void recvListeningState(ListeningState commMsg,long ticks)
        {
            PushToView(new ListenStateModel()
            {
                seat=Data.SeatIndexToSeatType(commMsg.seatIndex),
                isListen=commMsg.isReadyToWin,
                playSound = !Data.m_IsInGameHistroy
            }); 
            if (commMsg.seatIndex == Data.m_SeatIdx)
            {
                if (m_IsListening)
                {
                    if (!commMsg.isReadyToWin)
                    {
                        m_IsListening = false;
                        m_IsShowingListenCardView = false;
                    }
                }
                else
                {
                    m_IsShowingListenCardView = commMsg.isReadyToWin && (!Data.isGangPai || showListenViewAfterGangPai());
                }
                RefreshTingPaiBtnView();
                GAImportRoom.IsCanTingPai(commMsg.isReadyToWin);
            }
        }

        /// <summary>
        /// Hook that subclasses override to hide the listen button after a gang.
        /// </summary>
        protected virtual bool showListenViewAfterGangPai()
        {
            return true;
        }

        /// <summary>
        /// The winning tiles are stored here because recvHandPai later removes them from the
        /// winner's shown hand. More than one winning tile is logged, and outside replays it is
        /// also reported as a design event.
        /// </summary>
        virtual public void recvWinPai(Mahjong.Messages.Resp.WinPai commMsg, long ticks)
        {
            this.ResetWaitOtherUser(false);
            this.CloseUrgePlayerTrashTalkView();
            Data.isWinNone = false;
            Data.winnerWind = Data.SeatIndex2Wind(commMsg.seatIndex);
            Data.ResetDelegatePlaying();
            this.UpdateDelegatePlaying();

            this.ResetCountdown();
            Data.GetCharacterBySeatIndex(commMsg.seatIndex).isWinner = true;
            Data.GetCharacterBySeatIndex(commMsg.loserSeatIndex).isLoser = true;
            Data.winTileCodes = commMsg.winTileCodes;

            this.CloseListenCardView();
            this.CloseSelectOptionBar();

            if (commMsg.winTileCodes.Length > 1)
            {
                PrettyLog.Error("Mahjong.WinPai.Count:" + commMsg.winTileCodes.Length);
                if (!AppController.Instance.IsReplay)
                {
                    GAImportBase.NewDesignEvent("Mahjong", "WinPai:Count:" + commMsg.winTileCodes.Length);
                }
            }
    
            var model = new TileModel
            {
                cmd = TileCmd.BuildWinCmd(
                        winner: Data.SeatIndex2Wind(commMsg.seatIndex),
                        loser: Data.SeatIndex2Wind(commMsg.loserSeatIndex),
                        data: TileDataList.MakeList(commMsg.winTileCodes, MakeMJTileContext)
                        ),
                isHistory = isInGameHistroy,
            };
            PushToView(model);
            PushToView(new TileSelectorModel() { cancelSelectOption = true });
            PushToView(new TileModel() { isReset = true});
        }

        /// <summary>
        /// The hand is copied into the character for the balance screen. For the winner, each
        /// winning code is removed once, since List.Remove drops only the first match: hand [3, 3,
        /// 5] with winning codes [3] shows [3, 5].
        /// </summary>
        virtual public void recvHandPai(HandPai commMsg, long ticks)
        {
            var character = Data.GetCharacterBySeatIndex(commMsg.seatIndex);
            character.handTileCodes = Utils.CopyArray(commMsg.tileCodes);
            var notWinTileCodes = new List<int>(commMsg.tileCodes);
            if (character.isWinner)
            {
                int[] winTileCodes = Data.winTileCodes;
                if (winTileCodes != null)
                {
                    winTileCodes.ForEach(d => notWinTileCodes.Remove(d));
                }
            }
            var model = new TileModel
            {
                cmd = TileCmd.BuildShowHandCmd(
                        wind: Data.SeatIndex2Wind(commMsg.seatIndex),
                        winWind: Data.winnerWind,
                        data: TileDataList.MakeList(notWinTileCodes.ToArray(), MakeMJTileContext)),
                isHistory = isInGameHistroy,
            };
            PushToView(model);
        }

        /// <summary>
        /// The tile view is cleared and the listen, trash-talk and delegation views are reset
        /// first. A draw game closes the balance right away; otherwise the score screen is built.
        /// </summary>
        override public void didReceiveGameBalance(TGameBalanceMsg msg, long receiveTimeTicks)
        {
            PushToView(new DelayTimeModel(0f, TileManager.Instance.Clear));
            RecordGameTime();
            ResetGameStates();
            if (Data.isWinNone)
            {                
                PushToView(new DelayTimeModel(0f, this.BalanceNormalClose));
            }
            else
            {
                if (MahjongAudioSourceManager.Instance != null)
                {
                    MahjongAudioSourceManager.Instance.gameOver();
                }

                var balanceModel = new WinBalanceModel()
                    { playerBalances = new MJPlayerBalance[Data.PlayerCount] };
                bool playerWasWinner = false;
                for (int i = 0; i < Data.PlayerCount; i++)
                {
                    var character = Data.GetCharacterBySeatIndex(i);
                    var seat = (int) Data.SeatIndexToSeatType(i);

                    // Balances are stored by seat type, not seat index, so each player lands in
                    // their on-screen slot before sorting.
                    var playerBalance = buildPlayerBalance(character, (TSeatType) seat);
                    balanceModel.playerBalances[seat] = playerBalance;

                    if (character.isWinner)
                    {
                        playerBalance.handGroups = character.handGroups.ToArray();
                        playerBalance.handTileCodes = (int[])character.handTileCodes.Clone();
                        playerBalance.winStyleInfos = FormateWinTexts(Data.BalanceData, (TSeatType)seat);
                        playerWasWinner = true;
                    }
                }

                // Sorted by descending game score, since b - a puts larger scores first: scores
                // 10, -5, 20 become 20, 10, -5. After this, array positions no longer match seats.
                Array.Sort(balanceModel.playerBalances, (a, b) => b.gameScore - a.gameScore);
                // With a winner, the first balance screen opens and its callback leads to
                // ShowBalance2; without one, the second screen opens directly.
                if (playerWasWinner)
                {
                    balanceModel.callback = ShowBalance2;
                    PushToView(balanceModel);
                }
                else
                {
                    ShowBalance2();
                }
            }
        }

        virtual protected void ResetGameStates()
        {
            PushToView(new ListenStateModel() { seat = TSeatType.Self, isListen = false, playSound=false });
            this.CloseUrgePlayerTrashTalkView();
            PushToView(new ListenCardView.Model() { isShowView = false });
            PushToView(new Common.DelegatePlayingModel(false, 0, null));
        }

        /// <summary>
        /// Pairs each win type with its score and stops at the shorter array: three types and two
        /// scores give two entries. Any key other than the three named ones gets the generic win
        /// label.
        /// </summary>
        virtual protected List<WinStyleInfo> FormateWinTexts(BalanceData balanceData, TSeatType seatType)
        {
            int _length = Mathf.Min(balanceData.winType[(int)seatType].Length, balanceData.winScore[(int)seatType].Length);
            var winStyleInfos = new List<WinStyleInfo>(_length);
            for (int i = 0; i < _length; i++)
            {
                WinStyleInfo winStyleInfo;
                winStyleInfo = new WinStyleInfo();

                switch (balanceData.winType[(int)seatType][i])
                {
                    case "ZiMo":
                        winStyleInfo.name = "自摸";
                        break;
                    case "QiangGang":
                        winStyleInfo.name = "抢杠";
                        break;
                    case "DiangPao":
                        winStyleInfo.name = "点炮";
                        break;
                    default:
                        winStyleInfo.name = "胡";
                        break;
                }

                winStyleInfo.score = balanceData.winScore[(int)seatType][i].ToString();
                winStyleInfos.Add(winStyleInfo);
            }
            return winStyleInfos;
        }
        
        /// <summary>
        /// The new() constraint lets subclasses build their own balance subtype through the virtual
        /// overload below while sharing these common fields.
        /// </summary>
        protected T buildPlayerBalance<T>(MahjongRoomCharacter character,TSeatType seat)
            where T : MJPlayerBalance, new()
        {
            T playerBalance = new T();
            playerBalance.seat = seat;
            playerBalance.isWinner = character.isWinner;
            playerBalance.isPao = character.IsPao;
            playerBalance.info = character.MakeInfoViewModel();
            playerBalance.changes = character.MakeInfoChangesModel();
            playerBalance.gameScore = Data.BalanceData.totalScore[(int)seat];
            return playerBalance;
        }

        virtual protected MJPlayerBalance buildPlayerBalance(MahjongRoomCharacter character, TSeatType seat)
        {
            return buildPlayerBalance<MJPlayerBalance>(character, seat);
        }

        virtual protected BalanceModel buildBalanceModel()
        {
            BalanceModel movel = new BalanceModel();
            return movel;
        }

        /// <summary>
        /// Exit returns home without clearing tiles. Queue clears the tiles and starts the next
        /// game. Any other action clears the tiles and calls OnBalanceFinish.
        /// </summary>
        virtual protected void BalanceFinish(BalanceAction action)
        {
            if (action == BalanceAction.Exit)
            {
                this.ReturnToHome();
                GAImportRoom.ExitFromBalance();
            }
            else
            {
                TileManager.Instance.Clear();
                if (action == BalanceAction.Queue)
                {
                    this.StartNextGame();
                    GAImportRoom.NextGameInBalance();
                }
                else
                {
                    this.OnBalanceFinish();
                    GAImportRoom.NextGameByClickBG();
                }
            }
        }

        protected void BalanceNormalClose()
        {
            this.BalanceFinish(BalanceAction.None);
        }

        /// <summary>
        /// The flags are indexed by seat type, so a player's delegation shows in their on-screen
        /// slot. The cancel button asks the server to end delegation.
        /// </summary>
        protected void UpdateDelegatePlaying()
        {
            bool[] isDelegatedOnHolders = new bool[Data.PlayerCount];
            for (int i = 0; i < Data.PlayerCount; i++)
            {
                var character = Data.getPlayerInfoBySeatIdx(i);
                var playerHolder = Data.SeatIndexToSeatType(i);
                isDelegatedOnHolders[(int)playerHolder] = character.m_IsInSvrDelegate;
            }

            var cancel = new Action(() => 
            {
                this.requireCancelDelegate(new TRequestDelegateMsg()
                {
                    IsDelegate = false
                }, 0);
            });
            PushToView(new Common.DelegatePlayingModel()
            {
                isDelegated = isDelegatedOnHolders,
                onCancel = cancel
            });
        }

        protected void ClearDice()
        {
            PushToView(new DiceModel
            {
                action = DiceModel.Action.Clear,
            });
        }

        /// <summary>
        /// Hook for a per-tile context passed to TileData; the default gives no context.
        /// </summary>
        virtual protected object MakeMJTileContext(int code)
        {
            return null;
        }

        /// <summary>
        /// Only Gang and Bu map to a request type; any other action is logged and nothing is sent.
        /// The request reuses the action key stored by recvSelectAction.
        /// </summary>
        virtual protected void reqGangBu(TileAction action, GangInfo.Type type, int tileCode)
        {
            Mahjong.Messages.IGangBuGameRequest msg = null;
            if (action == TileAction.Gang)
            {
                msg = new Mahjong.Messages.Req.GangPai();
            }
            else if (action == TileAction.Bu)
            {
                msg = new Mahjong.Messages.Req.BuZhangPai();
            }
            else
            {
                PrettyLog.Error("杠补请求只支持action == Gang或Bu");
                return;
            }
            msg.actionKey = Data.actionKey;
            msg.roomName = Data.m_RoomName;
            msg.seatIndex = Data.m_SeatIdx;
            msg.info = new GangInfo(tileCode, type);
            PushToComm(msg);
        }

        /// <summary>
        /// The pass is sent only if CheckActionKey accepts it, and the key is reset afterwards so
        /// the same offer cannot be answered twice.
        /// </summary>
        virtual protected void reqCancelAction()
        {
            var req = new NullPai
            {
                actionKey = Data.actionKey,
                roomName = Data.m_RoomName,
                seatIndex = Data.m_SeatIdx
            };
            if (!CheckActionKey(req)) { return; }
            PushToComm(req);
            Data.ResetActionKey();
        }

        /// <summary>
        /// Unlike reqPeng and reqCancelAction, the win request is sent without an action key check
        /// and leaves the key as it is.
        /// </summary>
        virtual protected void reqWin()
        {
            var msg = new Mahjong.Messages.Req.WinPai()
            {
                actionKey = Data.actionKey,
                roomName = Data.m_RoomName,
                seatIndex = Data.m_SeatIdx,
                tileCode = Data.actionTile,
            };
            PushToComm(msg);
        }

        virtual protected void reqEat(int[] tileCodes)
        {
        }

        virtual protected void reqPeng()
        {
            var req = new Mahjong.Messages.Req.PengPai
            {
                actionKey = Data.actionKey,
                roomName = Data.m_RoomName,
                seatIndex = Data.m_SeatIdx,
                tileCode = Data.actionTile
            };
            if (!CheckActionKey(req)) { return; }
            PushToComm(req);
            Data.ResetActionKey();
        }

        
        /// <summary>
        /// Manual discards are ignored during delegation.
        /// </summary>
        virtual protected void reqDiscard(int tileCode)
        {
            if (isInDelegate) { return; }
            var req = new Mahjong.Messages.Req.DaPai
            {
                roomName = Data.m_RoomName,
                seatIndex = Data.m_SeatIdx,
                tileCode = tileCode
            };
            PushToComm(req);
        }

        virtual protected int GetDrawIndexBySeizeType(SeizeType type)
        {
            switch (type)
            {
                case SeizeType.GangShangPao:
                case SeizeType.GangShangHua:
                case SeizeType.GangPao:
                    return -1;
                default:
                    return 0;
            }
        }
        
        
        /// <summary>
        /// Shared by the continue button in ShowBalance2 and ResetGameViews, which resets its share
        /// status.
        /// </summary>
        protected Components.Activity.Share.ShareGameResultController shareCtrler = new Components.Activity.Share.ShareGameResultController();

        /// <summary>
        /// Opens the second balance screen with three exits: continue waits for sharing to finish,
        /// then hides the screen, resets views and calls OnBalanceFinish; the next-game model hides
        /// it, resets views and starts the next game; return goes home.
        /// </summary>
        virtual protected void ShowBalance2()
        {
            PushToView(new GameIntroModel(GameIntroModel.State.Balance, false));
            PushToView(new BalanceSecondModel
            {
                isShow = true,
                seatModel = new PlayerSeatModel
                {
                    seatType = PlayerSeatType.Anticlockwise,
                    playerCount = TOnlineGameInfos.instance().minPlayerCount
                },
                playerBalanceSecondModels = getPlayerBalanceSecondModels(),
                tax = m_CommDataBase.serverInfo.m_Tax,
                onContinueGame = shareCtrler.WrapWaitShareDone(() =>
                {
                    PushToView(new BalanceSecondModel() { isShow = false });
                    ResetGameViews();
                    this.OnBalanceFinish?.Invoke();
                    GAImportRoom.NextGameByClickBG();
                }),
                nextGameModel = m_CommDataBase.GetNextGameModel(true, () =>
                {
                    PushToView(new BalanceSecondModel { isShow = false });
                    this.ResetGameViews();
                    this.StartNextGame?.Invoke();
                    GAImportRoom.NextGameInBalance();
                }),
                onReturn = () =>
                {
                    this.ReturnToHome?.Invoke();
                    GAImportRoom.ExitFromBalance();
                },
            });
        }

        /// <summary>
        /// One model is created per seat index, so empty seats still get an entry with their seat
        /// type, and player data is filled in only for occupied seats.
        /// </summary>
        protected List<PlayerBalanceSecondModel> getPlayerBalanceSecondModels()
        {
            int playerNumber = Data.PlayerCount;
            var playerList = new List<PlayerBalanceSecondModel>();
            for (int i = 0; i < playerNumber; i++)
            {
                var playerBalanceSecondModel = new PlayerBalanceSecondModel();
                playerList.Add(playerBalanceSecondModel);
                var seatType = Data.SeatIndexToSeatType(i);
                playerBalanceSecondModel.seat = seatType;
                if (Data.GetCharacterBySeatIndex(i) != null)
                {
                  SetPlayerBalanceSecondModel(playerBalanceSecondModel, i);
                }
            }
            return playerList;
        }

        virtual protected void SetPlayerBalanceSecondModel(PlayerBalanceSecondModel bm, int seatIndex)
        {
            var mjud = Data.GetCharacterBySeatIndex(seatIndex);
            if (mjud == null) return;
            bm.playerModelBeforeBalance = this.Data.GetPlayerModel(seatIndex, Common.GameModel.PlayerModel.Status.Joined);
            bm.playerInfoChangesModel = mjud.MakeInfoChangesModel();
            if (bm.playerModelBeforeBalance.info != null)
            {
                // The value before the balance is rebuilt by subtracting this round's money change
                // from the current value: 1200 after a change of +200 gives 1000.
                bm.playerModelBeforeBalance.forceWuxing = bm.playerModelBeforeBalance.info.UserInfo.wuxing - bm.playerInfoChangesModel.moneyChange;
            }

            bm.isWon = mjud.m_WonChip > 0;
            bm.isBigWin = this.IsPlayerBigWin(seatIndex);
            if (bm.isBigWin)
            {
                bm.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.BigWin));
            }

            if (mjud.IsPao)
            {
                bm.playerFlagDatas.Add(new PlayerFlagData(PlayerFlag.FanPao));
            }

            // The dealer is flagged as continuing banker with the repeat count when m_MakerTimes
            // is positive, or as plain banker otherwise.
            if (Data.m_MakerSeatIdx == seatIndex)
            {
                bm.playerFlagDatas.Add(
                        this.Data.m_MakerTimes > 0
                            ? new PlayerFlagData(PlayerFlag.BankerContinue, this.Data.m_MakerTimes)
                            : new PlayerFlagData(PlayerFlag.Banker)
                );
            }
        }

        /// <summary>
        /// An empty seat never counts as a big win; otherwise the normal score is compared with the
        /// threshold configured for the current game.
        /// </summary>
        virtual protected bool IsPlayerBigWin(int seatIndex)
        {
            var character = this.Data.GetCharacterBySeatIndex(seatIndex);
            if (character == null)
            {
                return false;
            }
            return character.normalScore >= Configs.GetBigWinThreshold(AppController.GameSign);
        }

        /// <summary>
        /// Clears the board and input between rounds; the ready-to-win flag is reset only on the
        /// South hand.
        /// </summary>
        virtual protected void ResetGameViews()
        {
            shareCtrler.ResetShareStatus();
            TileManager.Instance.Clear();
            TileManager.Instance.Hands[WindDirection.South].IsReadyToWin = false;
            TileInputManager.Instance.resetInteract();
            PushToView(new RoomPlayersModel(true));
        }
    }
}
