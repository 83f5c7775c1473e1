/*
 * Runs one mahjong room variant on top of NewMahjongRoomController. Server messages arrive through
 * the recv* and didReceive* handlers, which update the shared CSMJRoomData and character state and
 * then push view models. The request* methods and reqEat send the player's choices back through
 * PushToComm. At a round's end, recvWinFan, recvBirdPai and recvPiaoBalance fill per-seat scores
 * and recvWinPai records winner and loser. didReceiveGameBalance then plays the bird animation
 * before PlayBalanceInternal builds the balance screen from that stored data. Piao state flows
 * from recvPiaoSupport and recvPiaoStatus into SendPiaoStatusBeforeGame, which redraws the seat
 * markers and the player's own toggle.
 */
using GameBase;
using Common;
using Mahjong;
using Mahjong.Balance;
using Mahjong.Messages;
using static Mahjong.Messages.Resp;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Common.GameModel;
using Mahjong.Model;
using Components.Game;
using Common.View;
using CSMJ.Messages;
using Debug = DebugWrapper;
using Common.GameModel.Flag;
using Common.GroupAction;
using Components.PerspectiveBalance;
using Components.Cinematics;
using System;
using static CSMJ.Room.PiaoView;
using static CSMJ.Room.PiaoStatusView;
using CSMJ.Room;
using static CSMJ.Room.HaiDiView;
using DG.Tweening;
using static CSMJ.Room.HaiDiResultView;
using static CSMJ.Room.FreeLookSwitch;
using GA;
using Common.GameModel.GyroSwitchView;
using UnityEngine;

namespace CSMJ.Logic
{
    public class CSMJRoomController : NewMahjongRoomController<CSMJRoomData>
    {
        /// <summary>
        /// Set by SkipBalanceToNextGame and read by the bird animation's onFinish callback, so a
        /// player who skipped ahead does not also get the balance screen. It is cleared at the
        /// start of each didReceiveGameBalance.
        /// </summary>
        private bool _skipBalance;

        public override void init(bool isSingleGame)
        {
            base.init(isSingleGame);
            // Asks the server whether piao is available; the reply lands in recvPiaoSupport.
            requestPiaoSupport();
        }

        public override void restartGame()
        {
            base.restartGame();
            // Re-offers the player's own piao toggle; SendSelfPiaoModel shows it only while no
            // game is running.
            SendSelfPiaoModel();
        }

        protected override void ResetGameStates()
        {
            base.ResetGameStates();
            // Marks the gyro view as outside its lifetime; didReceiveGameStarted turns it back on.
            PushToView(new Common.GyroSwitchView.Model { isInLifeTime = false });
        }

        protected override bool showListenViewAfterGangPai()
        {
            return false;
        }

        public override void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            // These view resets run before the base handler, so the piao toggle and the next-game
            // prompt are hidden before the game start is processed; free look is enabled only
            // after it.
            InitUrgePlayerTrashTalkView();
            PushToView(new Common.GyroSwitchView.Model { isInLifeTime = true });
            PushToView(new PiaoModel { show = false });
            PushToView(new NextGameModel(false));
            base.didReceiveGameStarted(msg, receiveTimeTicks);
            PushToView(new FreeLookSwitch.Model {enable = true});
        }

        public void recvContinuouslyDealer(RemainDealer msg, long ticks)
        {
            // Stores the dealer seat and its run count, then shows the dealer flag with that count
            // at the seat's screen position.
            this.Data.m_MakerTimes = msg.times;
            this.Data.m_MakerSeatIdx = msg.seatIndex;
            PushToView(new DealerFlag((int)Data.SeatIndexToSeatType(msg.seatIndex), true, msg.times));
        }

        public void recvPiaoStatus(CSMJResp.PiaoStatus commMsg, long ticks)
        {
            // Finds the player by username rather than by seat, then redraws every seat's piao
            // marker along with the player's own toggle.
            var seatIdx = Data.getSeatIdx(commMsg.username);
            var chara = Data.GetCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>(seatIdx);
            chara.isPiao = commMsg.isOn;
            SendPiaoStatusBeforeGame();
        }

        public void recvPiaoSupport(CSMJResp.PiaoSupport commMsg, long ticks)
        {
            // SendPiaoStatusBeforeGame masks every marker with this flag, so turning support off
            // hides all of them at once.
            Data.isPiaoSupported = commMsg.isSupported;
            SendPiaoStatusBeforeGame();
        }

        public void recvDiceDrop(CSMJResp.DiceDrop commMsg, long ticks)
        {
            this.pushDiceDropModel(commMsg.seatIdx, commMsg.rndSeed);
        }
        
        public void recvKaiPaiHu(CSMJResp.KaiPaiHu commMsg, long ticks)
        {
            // Hides any pending action bar before the opening-hand win is shown.
            // showPortraitDelegate lets the view bring the portraits back, passing its own action
            // argument through.
            CloseSelectOptionBar();

            var commCharaMsg = this.Data.getPlayerInfoBySeatIdx(commMsg.seatIndex);

            this.PushToView(new QiShouHuModel {
                reset = false,
                wind = this.Data.SeatIndex2Wind(commMsg.seatIndex),
                type = commMsg.type,
                regionID = commCharaMsg.m_Region.regionID,
                tileCodes = commMsg.tileCodes,
                isHistory = isInGameHistroy,
                showPortraitDelegate = (act) =>
                {
                    this.PushToView(new PortraitsModel(true, act), false);
                }
            });
        }

        public override void recvGangPai(Mahjong.Messages.Resp.GangPai commMsg, long ticks)
        {
            // Reset self interactive
            if (commMsg.seatIndex == this.Data.m_SeatIdx) {
               this.Data.selfInteractive = false;
            }

            base.recvGangPai(commMsg, ticks);
        }

        public override void recvEatPai(Mahjong.Messages.Resp.EatPai commMsg, long ticks)
        {
            CloseSelectOptionBar();

            // Uses the same GenerateEatTileCodes call as buildTileSelectorModelForSelectAction, so
            // the applied meld comes from the same list of plans the selector offered.
            var eats = GenerateEatTileCodes(commMsg.tileCode, commMsg.eatFlag);

            int[] eat;
            if (eats.Count == 0)
            {
                DebugWrapper.LogErrorFormat("没有找到吃牌组合。吃的牌: {0}, EatFlag: {1}", commMsg.tileCode, commMsg.eatFlag);
                // With no matching combination, an error is logged and a zero-filled pair is used
                // so the tile command can still be built.
                eat = new int[2];
            }
            else
            {
                eat = eats[0];
            }

            var tileCmd = TileCmd.BuildMakeGroupCmd(Mahjong.Model.TileAction.Eat,
                this.Data.SeatIndex2Wind(commMsg.seatIndex),
                TileData.Make(commMsg.tileCode, MakeMJTileContext),
                TileDataList.MakeList(eat, MakeMJTileContext));

            // Records the meld on the eating seat using the codes from the built command;
            // buildPlayerBalance later copies these into the balance's hand groups.
            this.Data.GetCharacterBySeatIndex(commMsg.seatIndex).handGroups.Add(
                new HandGroupInfo(GroupType.Eat, tileCmd.tileDataList.TileCodes));

            this.PushToView(new TileModel { cmd = tileCmd, isHistory = this.isInGameHistroy });
        }

        protected override TileSelectorModel buildTileSelectorModelForSelectAction(SelectAction commMsg) {
            var model = base.buildTileSelectorModelForSelectAction(commMsg);

            // EatPlans
            model.selectOption.eatPlans = GenerateEatTileCodes(commMsg.tileCode, commMsg.eatFlag);

            // Copies buList into a new list, so the model does not share the message's list.
            model.selectOption.buPlans = new List<GangInfo>(commMsg.buList);

            return model;
        }

        public void recvSelectHaiDi(SelectHaiDi commMsg, long ticks)
        {
            // 录像时无需处理
            if (AppController.Instance.IsReplay || Data.m_IsInGameHistroy)
            {
                return;
            }

            // A seat on auto-play answers requestHaiDi(false) at once instead of showing the
            // prompt.
            if (Data.isInDelegate)
            {
                requestHaiDi(false);
                return;
            }

            // The view calls requestHaiDi with the player's choice; countdownMs comes straight
            // from the server.
            PushToView(new HaiDiView.Model
            {
                seat = Data.SeatIndexToSeatType(commMsg.seatIndex),
                callback = requestHaiDi,
                countdownMs = commMsg.countdownMs
            });
        }

        public void recvSelectHaiDiSelect(SelectHaiDiResult commMsg, long ticks)
        {
            // Only a taken last tile is shown; a refusal or a history review shows nothing.
            if (Data.m_IsInGameHistroy || !commMsg.isGet)
            {
                return;
            }                       
  
            PushToView(new HaiDiResultView.Model
            {
                wind = Data.SeatIndex2Wind(commMsg.getterSeatIndex),
                tileCode = commMsg.tileCode,
            });
        }

        public override void didReceiveUpdateAllPlayerCountdown(TUpdateAllPlayerCountdownMsg msg, long receiveTimeTicks) {
            base.didReceiveUpdateAllPlayerCountdown(msg, receiveTimeTicks);
            // Resets the urge trash-talk send timer each time the countdowns are refreshed.
            ResetUrgeTrashTalkLastSendTime();
        }

        public override void recvWinPai(Mahjong.Messages.Resp.WinPai commMsg, long ticks)
        {
            // Gyro, portraits and free look are reset before the base handler draws the win.
            PushToView(new Common.GyroResetView.Model { isResetOrigin = true });
            PushToView(new PortraitsModel(false) { isHistory = isInGameHistroy });
            PushToView(new FreeLookSwitch.Model { enable = false });

            base.recvWinPai(commMsg, ticks);

            CloseUrgePlayerTrashTalkView();

            // Stored after the base call and read in didReceiveGameBalance to choose the next-game
            // prompt and whether the bird flow is cut short.
            Data.winnerSeatIndex = commMsg.seatIndex;
            Data.loserSeatIndex = commMsg.loserSeatIndex;
        }

        public override void didReceiveGameBalance(TGameBalanceMsg msg, long ticks)
        {
            // ResetGameStates runs first, so the gyro view is switched off before any balance view
            // appears.
            RecordGameTime();
            ResetGameStates();
            // Copied into a local so the onFinish callback sees this round's value even if Data
            // changes later.
            bool isWinNone = Data.isWinNone;
            _skipBalance = false;
            if (isWinNone == false)
            {
                SaveBalanceSimpleModel();
                bool isWinner = Data.winnerSeatIndex == Data.m_SeatIdx;
                // The first argument is true for everyone except the winner. SkipBalanceToNextGame
                // is passed as the skip action.
                PushToView(m_CommDataBase.GetNextGameModel(isWinner == false, SkipBalanceToNextGame, true));

                // True only when the winner and loser differ and the local player is neither.
                // Example: winner 1, loser 2 and self 0 gives true, so the bird animation is told
                // to skip its flow; with self at 2 it gives false.
                bool isBackPao = Data.winnerSeatIndex != Data.loserSeatIndex && isWinner == false &&
                    Data.loserSeatIndex != Data.m_SeatIdx;

                var zhaNiaoModel = new ZhaNiaoModel
                {
                    Birds = new List<ZhaNiaoModel.SingleModel>(Data.birdPaiMsgs.Count),
                    isHistory = isInGameHistroy,
                    skipFlow = isBackPao,
                    onFinish = () =>
                    {
                        // Skipped when SkipBalanceToNextGame has already run, because that path
                        // has already reset the views and queued the next game.
                        if (!isWinNone && !_skipBalance)
                        {
                            ZhaNiaoFinish();
                            PlayBalanceInternal();
                        }
                    }
                };
                foreach (var birdPai in Data.birdPaiMsgs)
                {
                    zhaNiaoModel.Birds.Add(new ZhaNiaoModel.SingleModel
                    {
                        tileCode = birdPai.tileCode,
                        wind = Data.SeatIndex2Wind(birdPai.seatIndex),
                        birdType = birdPai.birdType
                    });
                }
                PushToView(zhaNiaoModel);
            }
            else
            {
                // A round with no winner clears the saved summary, waits 2 seconds, turns the
                // intro off and then closes through BalanceNormalClose. No birds or balance screen
                // are shown.
                m_CommDataBase.m_BalanceSimpleModel = null;
                PushToView(new DelayTimeModel(2f));
                PushToView(new GameIntroModel(GameIntroModel.State.Off, false));
                PushToView(new DelayTimeModel(0, BalanceNormalClose));
            }
        }

        private void SaveBalanceSimpleModel()
        {
            // Summary of the local player's result. multiple is the total score, and isWinner is
            // decided by chip change rather than by seat, so an m_WonChip of 0 or less gives
            // false.
            var chara = Data.GetCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>(selfSeatIdx);

            m_CommDataBase.m_BalanceSimpleModel = new BalanceSimpleModel()
            {
                unitName = "",
                multiple = chara.totalScore,
                moneyChange = chara.m_WonChip,
                isWinner = chara.m_WonChip > 0,
            };
        }

        public void recvBirdPai(CSMJResp.BirdPai commMsg, long ticks)
        {
            // Birds are stored as +1 or -1 (-1 for NoEffect) so that SetPlayerBalanceSecondModel
            // can pick the hit or no-hit flag by sign. The raw message is also kept for the bird
            // animation in didReceiveGameBalance.
            Data.GetCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>(commMsg.seatIndex).birds.Add(commMsg.birdType == BirdType.NoEffect ? -1 : 1);
            Data.birdPaiMsgs.Add(commMsg);
        }

        private void ZhaNiaoFinish()
        {
            // Resets the views left on screen at the round's end. It is called both when the bird
            // animation finishes and when the player skips.
            PushToView(new ZhaNiaoModel { reset = true });
            PushToView(new NextGameModel(false));
            PushToView(new QiShouHuModel { reset = true });
            PushToView(new TileBubbleModel { isReset = true });
        }

        void SkipBalanceToNextGame()
        {
            // Set before the reset so that the bird animation's onFinish, if it still fires, does
            // not open the balance screen.
            _skipBalance = true;
            ZhaNiaoFinish();
            BalanceFinish(BalanceAction.Queue);
        }

        public void recvWinFan(CSMJResp.WinFan commMsg, long ticks)
        {
            var chara = Data.GetCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>(commMsg.seatIndex);
            chara.totalScore = commMsg.totalScore;
            chara.qishouhuScore = commMsg.qishouhuScore;
            chara.normalScore = commMsg.normalScore;
            // Stored as a separate array; buildPlayerBalance turns it into the win style list.
            chara.winInfos = Utils.CopyArray(commMsg.winInfos.ToArray());
        }

        public void SendPiaoStatusBeforeGame()
        {
            // Has one entry per player, indexed by wind rather than by server seat. An entry is
            // true only when piao is supported and that player chose it. Example: with support on
            // and only seat 2 joined, only the entry at seat 2's wind is true.
            var showArray = new bool[Data.PlayerCount];
            foreach (var kv in Data.ForeachCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>())
            {
                showArray[(int)Data.SeatIndex2Wind(kv.Key)] = Data.isPiaoSupported && kv.Value.isPiao;
            }
            PushToView(new PiaoStatusView.Model { isShow = showArray });

            SendSelfPiaoModel();
        }

        void SendSelfPiaoModel()
        {
            var chara = Data.self as Mahjong.CSMJRoomCharacter;
            // The toggle is offered only while piao is supported, the local character is a
            // Mahjong.CSMJRoomCharacter and no game has started. Otherwise nothing is pushed, so a
            // toggle already on screen is not hidden here.
            if (Data.isPiaoSupported && chara != null && Data.m_GameStarted == false)
            {
                PushToView(new PiaoModel
                {
                    show = true,
                    isPiao = chara.isPiao,
                    onClick = requestPiaoStatus
                });
            }
        }

        public void recvPiaoBalance(CSMJResp.PiaoBalance commMsg, long ticks)
        {
            Data.PrintJoinedPlayers();

            foreach (var kv in Data.ForeachCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>())
            {
                long balance = 0;
                // Seats beyond the received scores get 0. Parse always allocates four entries, so
                // this only affects seat indices of 4 or more.
                if (kv.Key < commMsg.scores.Length)
                {
                    balance = commMsg.scores[kv.Key];
                }
                kv.Value.piaoBalance = balance;
            }
        }

        public void requestPiaoSupport()
        {
            // 飘是否支持：默认支持，初始化收到飘必不支持的消息时改变成支持/不支持
            PushToComm(new CSMJReq.PiaoSupport());
        }

        public void requestPiaoStatus(bool isJoin)
        {
            // This is the PiaoModel click handler. Joining also enters the queue with IsQueue =
            // true before PiaoJoin is sent; leaving sends only PiaoExit and does not touch the
            // queue.
            if (isJoin)
            {
                MahjongAudioSourceManagerGeneric<CSMJAudioSourceManager>.Instance.PlayPiaoSfx();
                GAImportRoom.PiaoButton();
                requireQueueJoinRoom(new TRequestQueueMsg { IsQueue = true }, 0);
                PushToComm(new CSMJReq.PiaoJoin());
            }
            else
            {
                PushToComm(new CSMJReq.PiaoExit());
            }
        }

        protected override void reqEat(int[] obj)
        {
            // eat
            Array.Sort(obj);
            // Array.Sort reorders obj in place, so the caller's array changes too.
            var tiles = obj;
            EatFlag eatFlag;
            // With the two hand tiles sorted, the flag is Head when the claimed tile is below
            // both, Tail when it is above both, and Middle otherwise. Example: a claimed 5 with
            // {6,7} gives Head, with {3,4} gives Tail, and with {4,6} gives Middle. obj needs at
            // least two entries.
            if (tiles[0] > Data.actionTile)
            {
                eatFlag = EatFlag.Head;
            }
            else if (tiles[1] < Data.actionTile)
            {
                eatFlag = EatFlag.Tail;
            }
            else
            {
                eatFlag = EatFlag.Middle;
            }
            var msg = new Mahjong.Messages.Req.EatPai
            {
                actionKey = Data.actionKey,
                roomName = Data.m_RoomName,
                seatIndex = Data.m_SeatIdx,
                tileCode = Data.actionTile,
                eatFlag = eatFlag
            };
            // The request is dropped when the action key check fails. The key is reset only after
            // the message is sent.
            if (!CheckActionKey(msg))
                return;
            PushToComm(msg);
            Data.ResetActionKey();
        }

        void SetPiaoVisibility()
        {
            // Piao balances are shown only when more than one player chose piao; with one or none,
            // every player's balance is hidden. This must run before buildBalanceModel, which
            // copies showPiaoBalance.
            bool isShow = Data.ForeachCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>().Count(kv => kv.Value.isPiao) > 1;
            foreach (var kv in Data.ForeachCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>())
            {
                kv.Value.showPiaoBalance = isShow;
            }
        }

        protected override int GetDrawIndexBySeizeType(SeizeType type)
        {
            // Gang draws use minus (smallest die + 1), so dice of 3 and 5 give -4. Zimo and
            // Zimohua use -1, and every other type uses 0.
            switch(type) {
                case SeizeType.Gang:
                    return -1 * (Data.dicePoints.Min() + 1);
                case SeizeType.Zimo:
                case SeizeType.Zimohua:
                    return -1;
                default:
                    return 0;            
            }
        }

        protected void PlayBalanceInternal()
        {
            // Sharing is turned off on this screen. SetPiaoVisibility must run before
            // buildBalanceModel, and the dealer flags and piao markers are cleared after the model
            // is pushed.
            shareCtrler.Init(PushToView, null);
            shareCtrler.CanShare = false;

            SetPiaoVisibility();
            PushToView(buildBalanceModel());
            // Clears the dealer flag for each index from 0 to PlayerCount - 1.
            for (int i = 0; i < Data.PlayerCount; i++)
            {
                this.PushToView(new DealerFlag(i, false));
            }
            
            PushToView(new PiaoStatusView.Model { isShow = new bool[Data.PlayerCount] });
        }

        protected override BalanceModel buildBalanceModel()
        {
            var balanceModel = new BalanceModel();
            balanceModel.tax = Data.serverInfo.m_Tax;
            // The balance screen reports back through BalanceFinish and opens its second page
            // through ShowBalance2.
            balanceModel.callback = BalanceFinish;
            balanceModel.toBalance2 = ShowBalance2;
            balanceModel.playerBalances = new MJPlayerBalance[Data.PlayerCount];
            balanceModel.enterIntroCall = () =>
            {
                PushToView(new GameIntroModel(GameIntroModel.State.Balance, false));
            };
            for (int i = 0; i < Data.PlayerCount; i++)
            {
                Mahjong.CSMJRoomCharacter roomCharacter = Data.GetCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>(i);
                // Filled by screen seat type, not by server seat index.
                int seat = (int)Data.SeatIndexToSeatType(i);
                balanceModel.playerBalances[seat] = buildPlayerBalance(roomCharacter, (TSeatType)seat, i);
            }

            // 按分数排序
            System.Array.Sort(balanceModel.playerBalances, (a, b) => b.gameScore - a.gameScore);
            // After the descending sort, array order no longer matches seats; each entry keeps its
            // own seat field. Example: scores 2, 8, -5, 0 become 8, 2, 0, -5.
            return balanceModel;
        }

        protected CSMJPlayerBalance buildPlayerBalance(Mahjong.CSMJRoomCharacter character, TSeatType seat, int serverSeatIdx)
        {
            var balanceData = new CSMJPlayerBalance();
            balanceData.seat = seat;
            balanceData.info = character.MakeInfoViewModel();
            balanceData.changes = character.MakeInfoChangesModel();
            balanceData.playerModel = m_CommDataBase.GetPlayerModel(serverSeatIdx, PlayerModel.Status.Joined);
            // forceWuxing is set to the money held before this round's change.
            balanceData.playerModel.forceWuxing = balanceData.changes.oldMoney;
            // Each win entry becomes a style line, with its score turned into text.
            System.Array.ForEach(character.winInfos,
				(winInfo) => { balanceData.winStyleInfos.Add(new WinStyleInfo { raw = winInfo.type, score = winInfo.score.ToString() }); });

            balanceData.gameScore = character.totalScore;
            balanceData.normalScore = character.normalScore;
            balanceData.isWinner = character.isWinner;
            balanceData.isPao = character.IsPao;
            balanceData.isZimo = character.IsZimo;
            balanceData.handGroups = character.handGroups.ToArray();
            balanceData.handTileCodes = character.handTileCodes;
            balanceData.qishouhuScore = character.qishouhuScore;
            // Copied into a new list so the balance does not share the character's list.
            balanceData.birds = new List<int>(character.birds);
            // 飘
            balanceData.isPiao = character.isPiao;
            balanceData.piaoBalance = character.piaoBalance;
            balanceData.showPiaoBalance = character.showPiaoBalance;
            // 起手胡
            balanceData.HasQiShouHu = character.HasQiShouHu;
            balanceData.WonChip = character.m_WonChip;

            return balanceData;
        }

        protected override void SetPlayerBalanceSecondModel(PlayerBalanceSecondModel bm, int seatIndex)
        {
            base.SetPlayerBalanceSecondModel(bm, seatIndex);

            // A seat without a character keeps only what the base method added.
            Mahjong.CSMJRoomCharacter character = Data.GetCharacterBySeatIndex<Mahjong.CSMJRoomCharacter>(seatIndex);
            if (character == null)
            {
                return;
            }

            // The piao flag needs both the player's own choice and the shared visibility set by
            // SetPiaoVisibility.
            if (character.isPiao && character.showPiaoBalance)
            {
                bm.playerFlagDatas.Add(
                    new PlayerFlagData(PlayerFlag.Piao, character.piaoBalance)
                );
            }

            // The first bird gives the Bird1Hit or Bird1NoHit flag and the second the Bird2 pair, each by
            // its sign.
            if (character.birds.Count >= 1)
            {
                bm.playerFlagDatas.Add(
                    new PlayerFlagData(character.birds[0] > 0 ? PlayerFlag.Bird1Hit : PlayerFlag.Bird1NoHit));

            }
            if (character.birds.Count >= 2)
            {
                bm.playerFlagDatas.Add(
                    new PlayerFlagData(character.birds[1] > 0 ? PlayerFlag.Bird2Hit : PlayerFlag.Bird2NoHit));
            }

            // 起手胡
            if (character.HasQiShouHu)
            {
                bm.balanceItems.Add(new BalanceItem("起手", character.qishouhuScore));
            }
            // When there is an opening-hand win, it gets its own line and the main line carries
            // normalScore instead of totalScore. Example: total 8 with qishouhu 3 and normal 5
            // gives lines of 3 and 5; without an opening-hand win there is one line of 8.
            int businessScore = character.HasQiShouHu ? character.normalScore : character.totalScore;
            // Non-winners get an empty label; winners are labelled self-drawn or plain win
            // according to IsZimo.
            bm.balanceItems.Add(new BalanceItem(character.isWinner ? (character.IsZimo ? "自摸" : "胡") : "", businessScore));
        }
    }
}
