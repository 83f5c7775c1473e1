/*
 * A room controller for the game variants selected by the app's game sign. It turns server
 * messages into room data and view models. During play, its handlers fill MITEDEXBalanceData and
 * the bird record. When the game balance arrives, didReceiveGameBalance picks a path. A round with
 * no winner closes at once. A round with a winner runs the bird view chosen by the rule type, and
 * the balance screens follow. Those screens show a first summary with sharing when some winner
 * reaches the big-win threshold, and then the second balance.
 */
using UnityEngine;
using Common;
using Components;
using Components.PerspectiveBalance;
using Components.Balance;
using Common.GameModel;
using Components.Game;
using Common.ScreenShot;
using Components.PlayerInfo;
using HZZZMJ.Balance.View;
using Mahjong.Balance;
using System.Collections.Generic;
using System.Linq;

using BestHTTP;
using System;
using MITEDEX.Comm;
using GameBase;

using Mahjong;
using Mahjong.Model;
using static Mahjong.Messages.Resp;

namespace MITEDEX
{
    public class MITEDEXRoomController : NewMahjongRoomController<MITEDEXRoomData>
    {
        /// <summary>
        /// Only the 3DHZZZMJ sign makes tile 32 a laizi, highlights it when seized, and adds the
        /// one-second delay for a robbed-kong win.
        /// </summary>
        private bool IsHZMJ { get { return Common.AppController.GameSign == "3DHZZZMJ"; } }
		/// <summary>
		/// Only the 3DMITEDEX sign labels jin scores 筋. Every other sign uses 杠.
		/// </summary>
		private bool IsMITEDEX {get {return Common.AppController.GameSign == "3DMITEDEX";}}

		#region 抓喜/采喜
		/// <summary>
		/// Passes the seat index and seed straight to the dice model; no room data is changed.
		/// </summary>
		public void recvDiceDrop(MITEDEX.Comm.Resp.DiceDrop msg, long ticks)
		{
			pushDiceDropModel (msg.seatIndex, msg.seed);

		}
		#endregion
        /// <summary>
        /// The laizi flag needs both code 32 and the 3DHZZZMJ sign, so under any other sign tile 32
        /// is an ordinary tile.
        /// </summary>
        protected override object MakeMJTileContext(int code)
        {
            return new MahjongContext
            {
                isLaizi = code == 32 && IsHZMJ // 红中嬴赖子里的Laizi的概念，由于ZZMJ里的红中是固定值，所以共用了进来
            };
        }
        public override void recvSeizePai(SeizePai commMsg, long ticks)
        {
            base.recvSeizePai(commMsg, ticks);

            // 处理：红中此时需要明牌，必须听牌时才显示高亮。停摸阶段，红中不需要高亮。服务器返回红中在手牌中，确定是摸到红中了，需要高亮
            if (IsHZMJ && commMsg.seatIndex == selfSeatIdx)
            {
                var seized = commMsg.tileCodes.Contains(32);
                if (seized)
                {
                    PushToView(new TileHighlightModel(TileHighlightType.Laizi, WindDirection.South));
                }
            }
        }

        public void recvSelectAction(MITEDEX.Comm.Resp.SelectAction commMsg, long ticks)
        {
            // Only these six fields are copied into the shared SelectAction message. No other
            // field of the variant message reaches the base handler.
            var msg = new Mahjong.Messages.Resp.SelectAction()
            {
                canWin = commMsg.canWin,
                canPeng = commMsg.canPeng,
                seatIndex = commMsg.seatIndex,
                tileCode = commMsg.tileCode,
                actionKey = commMsg.actionKey,
                gangList = commMsg.gangList
            };
            base.recvSelectAction(msg, ticks);
        }

        /// <summary>
        /// Stores the jin tiles at the seat-type slot, not the seat index; buildPlayerBalance later
        /// reads them by seat. This relies on the balance data being MITEDEXBalanceData, which
        /// buildBananceData creates.
        /// </summary>
        public void recvJinPai(MITEDEX.Comm.Resp.JinPai msg, long ticks)
        {
            (Data.BalanceData as MITEDEXBalanceData).jinCards[(int)Data.SeatIndexToSeatType(msg.seatIndex)] = msg.tiles;
        }

        public void recvBirdRule(MITEDEX.Comm.Resp.BirdRule msg, long ticks)
        {
            // Replaces RemainTileCount, which starts at 6 in MITEDEXRoomData.
            Data.remainTileCount = msg.remainTileCount;
            // The rule type stored here later picks the bird view in ShowBirdView and the big-win
            // threshold in GetBigWinThreshold.
            Data.BirdData.ruleType = msg.ruleType;

            PushToView(new GameRuleModel(Common.AppController.GameSign, msg.ruleType));
        }

        public void recvBirdFlop(MITEDEX.Comm.Resp.BirdFlop msg, long ticks)
        {
            PushToView(new ListenCardView.Model(){ isShowView = false });
            // The flop tile and point are only recorded here. They reach the bird view through
            // BirdData, which ZhaNiaoViewModel receives whole.
            Data.BirdData.moTile = msg.tile;
            Data.BirdData.moPoint = msg.flopPoint;
        }

        public void recvBird(MITEDEX.Comm.Resp.BirdPai msg, long ticks)
        {
            PushToView(new ListenCardView.Model(){ isShowView = false });
            // Clearing first means a repeated bird message replaces both lists instead of
            // appending to them.
            Data.BirdData.tiles.Clear();
            Data.BirdData.hits.Clear();
            for (int i = 0; i < msg.tiles.Length; i++)
            {
                Data.BirdData.tiles.Add(msg.tiles[i]);
            }
            for (int i = 0; i < msg.hits.Length; i++)
            {
                Data.BirdData.hits.Add(msg.hits[i]);
            }
        }

        // overwrite
        public override void recvWinPai(Mahjong.Messages.Resp.WinPai commMsg, long ticks)
        {
            // Resets the listening-view flag as well as hiding the view, before the base handler
            // processes the win.
            m_IsShowingListenCardView = false;
            PushToView(new ListenCardView.Model(){ isShowView = false });
            base.recvWinPai(commMsg, ticks);
        }

        public void recvWinFan(MITEDEX.Comm.Resp.WinFan msg, long ticks)
        {
            PushToView(new ListenCardView.Model(){ isShowView = false });
            var seatType = Data.SeatIndexToSeatType(msg.seatIndex);
            var balanceData = Data.BalanceData as MITEDEXBalanceData;
            // Every value is written at the seat-type slot, so one WinFan per seat fills the
            // four-slot arrays. The winTypes are later substring-tested by IsZiMo, IsShaGui and
            // IsQiangGangHu.
            balanceData.totalScore[(int)seatType] = msg.totalScore;
            balanceData.birdScore[(int)seatType] = msg.birdScore;
            balanceData.jinScore[(int)seatType] = msg.jinScore;
            balanceData.winType[(int)seatType] = msg.winTypes.ToArray();
            balanceData.winScore[(int)seatType] = msg.winScores.ToArray();
            balanceData.paiScore[(int)seatType] = msg.paiScore;
            // Only a positive bird score updates the shared bird record. A later seat's zero or
            // negative score therefore keeps an earlier positive one, and that value is what the
            // Fan6Niao view shows.
            if (msg.birdScore > 0)
            {
                Data.BirdData.birdScore = msg.birdScore;
            }
        }

        // overwrite
        public override void recvHandPai(HandPai commMsg, long ticks)
        {
            base.recvHandPai(commMsg, ticks);
            // Counts hand reveals in the round; restartGame resets the count to zero. With four
            // players, the fourth HandPai raises it to 4 and queues the 1.6-second delay. Because
            // the test is >=, any further HandPai before a restart queues another delay.
            if (++Data.showHandCount >= Data.PlayerCount)
            {
				PushToView (new DelayTimeModel (1.6f));
            }
        }


        /// <summary>
        /// Builds the base player balance through the generic overload, then adds the seat's bird
        /// score, jin score and jin tiles from the balance data.
        /// </summary>
        protected override Mahjong.Balance.MJPlayerBalance buildPlayerBalance(MahjongRoomCharacter character, TSeatType seat)
        {
            MITEDEXPlayerBalance balance = this.buildPlayerBalance<MITEDEXPlayerBalance>(character, seat);
            var balanceData = Data.BalanceData as MITEDEXBalanceData;
            balance.birdScore = balanceData.birdScore[(int)seat];
            balance.jinScore = balanceData.jinScore[(int)seat];
            balance.jinCards = balanceData.jinCards[(int)seat];
            return balance;
        }

        // overwrite
        public override void didReceiveGameBalance(TGameBalanceMsg msg, long receiveTimeTicks)
        {
            ResetGameStates();
            PushToView(new ListenCardView.Model(){ isShowView = false });
            // A round with no winner clears the saved simple model, records the game time and
            // closes the balance through a zero delay. It gets no bird view and no balance
            // screens.
            if (Data.isWinNone)
            {
                m_CommDataBase.m_BalanceSimpleModel = null;
                RecordGameTime();

                PushToView(new DelayTimeModel(0, BalanceNormalClose));
                return;
            }
            SaveBalanceSimpleModel();
            // OnWall is the default winner. It stays OnWall when no character has won, which makes
            // BirdData.isWinner false.
            Data.BirdData.winner = WindDirection.OnWall;
            bool isGameOver = false;
            // Takes the first winning character in seat-index order. Any later winner is not
            // recorded in BirdData.
            for (int i = 0; i < Data.PlayerCount; i++)
            {
                var character = Data.GetCharacterBySeatIndex(i);
                if (character.isWinner)
                {
                    isGameOver = true;
                    Data.BirdData.winner = Data.SeatIndex2Wind(i);
                    break;
                }
            }
            if (isGameOver)
            {
                PushToView(new TileBubbleModel() { isReset = true });

                // For a robbed-kong win under 3DHZZZMJ, a one-second delay is queued and the bird
                // view is skipped; the balance screens follow directly.
                if (IsHZMJ && (Data.BalanceData as MITEDEXBalanceData).HasQiangGangHu())
                {
                    //抢杠胡最后一张扎鸟牌弃牌显示不出来，回合结束抢杠胡观看回放可以，怀疑与服务器的回放日志等时间与前端源码有关，先延迟1s进入扎鸟，不影响整体观感
                    PushToView(new DelayTimeModel(1));
                    CallBaseGameBalance(msg, receiveTimeTicks);
                    return;
                }

                ShowBirdView(msg, receiveTimeTicks);
            }
            else
            {
                // There is balance data but no winning character, so the balance screens show
                // without a bird view.
                CallBaseGameBalance(msg, receiveTimeTicks);
            }
        }

        private void SaveBalanceSimpleModel()
        {
            // The summary is for the local player. Its multiple is that seat's total score, and it
            // counts as a win only when the won chip is positive.
            var seatType = Data.SeatIndexToSeatType(selfSeatIdx);
            var character = Data.GetCharacterBySeatIndex(selfSeatIdx);
            m_CommDataBase.m_BalanceSimpleModel = new BalanceSimpleModel()
            {
                unitName = "",
                multiple = Data.BalanceData.totalScore[(int)seatType],
                moneyChange = character.m_WonChip,
                isWinner = character.m_WonChip > 0,
            };
        }

        void ShowBirdView(TGameBalanceMsg msg, long receiveTimeTicks)
        {
            // Fan6Niao queues one bird model whose callback opens the balance screens. Fan1Niao
            // gives non-winners a next-game model and then queues the bird view. Any other value
            // logs an error and goes straight to the balance screens.
            switch (Data.BirdData.ruleType)
            {
                case MITEDEX.Comm.BirdRuleType.Fan6Niao:
                    {
                        BirdPaiModel birdPaiModel = new BirdPaiModel()
                        {
                            isWinner = Data.BirdData.isWinner,
                            tiles = Data.BirdData.tiles,
                            hits = Data.BirdData.hits,
                            birdScore = Data.BirdData.birdScore,
                            onReceiveGameBalance = CallBaseGameBalance,
                            balanceMsg = msg,
                            receiveTimeTicks = receiveTimeTicks,

                            NextGameModel = m_CommDataBase.GetNextGameModel(!Data.BirdData.isWinner, GotoNextGame), // 不中鸟的用户显示下一张/等待下一轮自动开始
                        };
                        PushToView(birdPaiModel);
                    }
                    break;
                case MITEDEX.Comm.BirdRuleType.Fan1Niao:
                    // The next-game action shows the ZhaNiaoViewModel with false and no callback,
                    // then starts the next game. The ZhaNiaoViewModel with true below is queued
                    // for every player, winner or not, and its callback opens the balance screens.
                    if (!Data.BirdData.isWinner)
                    {
                        PushToView(m_CommDataBase.GetNextGameModel(true, () =>
                            {
                                // 尝试其他人的扎鸟
                                PushToView(new ZhaNiaoViewModel(false, Data.BirdData, null));
                                GotoNextGame();
                            }));
                    }
                    PushToView(new ZhaNiaoViewModel(true, Data.BirdData, () =>
                        {
                            CallBaseGameBalance(msg, receiveTimeTicks);
                        }));
                    break;
                default:
                    DebugWrapper.LogErrorFormat("Invalid BirdRuleType {0}", (int)Data.BirdData.ruleType);
                    CallBaseGameBalance(msg, receiveTimeTicks);
                    break;
            }
        }

        /// <summary>
        /// Hides the next-game model, then runs the balance screens. Its parameters let it serve as
        /// BirdPaiModel's onReceiveGameBalance callback.
        /// </summary>
        void CallBaseGameBalance(TGameBalanceMsg msg, long receiveTimeTicks)
        {
            PushToView(new NextGameModel(false));
            ShowHZZZMJBalances();
        }
        /// <summary>
        /// Hides the next-game model, clears the tile manager and starts the next game, then
        /// notifies GAImportRoom.
        /// </summary>
        void GotoNextGame()
        {
            PushToView(new NextGameModel(false));
            TileManager.Instance.Clear();
            StartNextGame();
            GAImportRoom.NextGameInGameResult();
        }

        void ShowHZZZMJBalances()
        {
            // sortedChars 顺序为服务器发送的胜利者、平手、玩家的结算顺序
            var sortedChars = GetSortedCharacterIndex();

            var model = GetHZZZMJBalanceFirstModel(sortedChars);
            shareCtrler.Init(PushToView);
            // The first summary shows only when some winner reaches the big-win threshold. Its
            // finish callback waits for sharing to end, hides the summary and shows the second
            // balance. Otherwise sharing is turned off and the second balance shows at once.
            if (model.balanceInfos.Any(x => x.isBigWin))
            {
                shareCtrler.CanShare = true;
                model.finishCallback = shareCtrler.WrapWaitShareDone(() =>
                    {
                        PushToView(new BalanceFirstModel() { isShow = false });
                        ShowBalance2();
                    });
                GAImportRoom.ShowBalanceFirst();
                PushToView(model);
            }
            else
            {
                shareCtrler.CanShare = false;
                ShowBalance2();
            }
        }

        private List<KeyValuePair<int, MahjongRoomCharacter>> GetSortedCharacterIndex()
        {
            var characters = new List<KeyValuePair<int, MahjongRoomCharacter>>();
            for (int i = 0; i < Data.PlayerCount; i++)
            {
                var character = Data.GetCharacterBySeatIndex(i);
                characters.Add(new KeyValuePair<int, MahjongRoomCharacter>(i, character));
            }

            // Sort order: winners first, then higher total score, then lower seat-type value.
            // Example: a winner at +12 comes first, and three losers tied at -4 follow in
            // seat-type order.
            var sortedChars =
                characters.OrderByDescending(x => x.Value.isWinner ? 1 : 0)       // 1. 胜利者优先
                    .ThenByDescending(x =>    // 2. 算分值
                        {
                            var seat = (int)Data.SeatIndexToSeatType(x.Key);
                            return Data.BalanceData.totalScore[seat];
                        })
                        .ThenBy(x => (int)Data.SeatIndexToSeatType(x.Key)) // 3. 下家、对家、上家
                        
                    .ToList();
            
            return sortedChars;
        }
        
        private BalanceFirstModel GetHZZZMJBalanceFirstModel(List<KeyValuePair<int, MahjongRoomCharacter>> sortedChars)
        {
            var m_FirstModel = new BalanceFirstModel()
            {
                isShow = true,
                playerInfos = new PlayerInfoModel[sortedChars.Count],
                balanceInfos = new Components.Balance.PlayerBalance[sortedChars.Count]
            };

            var balanceData = Data.BalanceData as MITEDEXBalanceData;

            for (int i = 0; i < sortedChars.Count; i++)
            {
                var seatIndex = sortedChars[i].Key;
                var character = sortedChars[i].Value;
                var seat = (int)Data.SeatIndexToSeatType(seatIndex);

                // The jin score fills the gangScore field. isBigWin needs both a win and a total
                // at or above the threshold; under Fan6Niao, a winner with 15 qualifies.
                var balanceInfo = new HZMJPlayerBalance()
                {
                    birdScore = balanceData.birdScore[seat], // 鸟分
                    gangScore = balanceData.jinScore[seat],
                    totalScore = balanceData.totalScore[seat],
                    isWinner = character.isWinner,
                    isBigWin = character.isWinner && (balanceData.totalScore[seat] >= GetBigWinThreshold()),

                    playerModel = m_CommDataBase.GetPlayerModel(seatIndex, PlayerModel.Status.Joined),
                    isPao = character.IsPao,
                    isZimo = balanceData.IsZiMo((TSeatType)seat),
                    isShaGui = balanceData.IsShaGui((TSeatType)seat),
                    handGroups = character.handGroups.ToArray(),
                    handTileCodes = character.handTileCodes,
                    winStyleInfos = GetWinStyleInfos(balanceData.winType[seat], balanceData.paiScore[seat], balanceData.jinScore[seat], balanceData.birdScore[seat]),
                };

                m_FirstModel.balanceInfos[i] = balanceInfo;

                m_FirstModel.playerInfos[i] = new PlayerInfoModel()
                {
                    seat = (TSeatType)seat,
                    info = character.MakeInfoViewModel()
                };

                // 能量值保险
                m_FirstModel.balanceInfos[i].playerModel.forceWuxing = sortedChars[i].Value.m_Chip - sortedChars[i].Value.m_WonChip;
            }
            return m_FirstModel;
        }

        private List<WinStyleInfo> GetWinStyleInfos(string[] winTypes, int paiScore, int gangScore, int birdScore)
        {
            var winStyleInfos = new List<WinStyleInfo>();

            #region 获取算法类型
            // If several types match, the last one decides the name, so ZiMo followed by QiangGang
            // gives 抢杠胡. If none match, no pai-score entry is added.
            string winStyleName = null;
            foreach (var t in winTypes)
            {
                switch (t)
                {
                    case "ZiMo":
                        winStyleName = "自摸";
                        break;
                    case "DiangPao":
                        winStyleName = "点炮";
                        break;
                    case "QiangGang":   // 目前只有红中有该算法类型
                        winStyleName = "抢杠胡";
                        break;
                }
            }
            if (winStyleName != null)
            {
                // The format +#;-#;0 prints a positive number with a plus sign, a negative one
                // with a minus sign, and zero as 0. For example, 5 becomes +5 and -3 stays -3.
                var scoreStyleInfo = new WinStyleInfo()
                {
                    name = winStyleName,
                    score = paiScore.ToString("+#;-#;0")
                };
                winStyleInfos.Add(scoreStyleInfo);
            }
            #endregion

            // The gang and bird entries are added only when non-zero. A player with zero scores
            // and no matched win type therefore gets an empty list.
            if (gangScore != 0)
            {
				// The label depends on the variant: IsMITEDEX uses "筋", everything else uses "杠".
				var gangWinStyleInfo = new WinStyleInfo(){ name = IsMITEDEX ? "筋" : "杠", score = gangScore.ToString("+#;-#;0")};
                winStyleInfos.Add(gangWinStyleInfo);
            }
            if (birdScore != 0)
            {
                var birdWinStyleInfo = new WinStyleInfo()
                {
                    name = "扎鸟",
                    score = birdScore.ToString("+#;-#;0")
                };
                winStyleInfos.Add(birdWinStyleInfo);
            }

            return winStyleInfos;
        }

        protected override void SetPlayerBalanceSecondModel(PlayerBalanceSecondModel bm, int seatIndex)
        {
            base.SetPlayerBalanceSecondModel(bm, seatIndex);
            var seat = bm.seat;
            // The local player gets a breakdown: the pai score always, tagged 杀鬼 when IsShaGui,
            // then jin and bird scores only when non-zero. Every other player gets one unlabeled
            // total.
            if (selfSeatIdx == seatIndex)
            {
                var balanceData = Data.BalanceData as MITEDEXBalanceData;
                bm.balanceItems.Add(new BalanceItem("牌" + (balanceData.IsShaGui(seat) ? "(杀鬼)" : ""), balanceData.paiScore[(int)seat]));
                if (balanceData.jinScore[(int)seat] != 0)
                {
					bm.balanceItems.Add(new BalanceItem(IsMITEDEX ? "筋" : "杠", balanceData.jinScore[(int)seat]));
                }
                if (balanceData.birdScore[(int)seat] != 0)
                {
                    bm.balanceItems.Add(new BalanceItem("扎鸟", balanceData.birdScore[(int)seat]));
                }
            }
            else
            {
                bm.balanceItems.Add(new BalanceItem("", Data.BalanceData.totalScore[(int)seat]));
            }
        }

        protected override bool IsPlayerBigWin(int seatIndex)
        {
            var seatType = Data.SeatIndexToSeatType(seatIndex);
            // Any player, winner or not, counts as a big win here once their total reaches the
            // threshold.
            return Data.BalanceData.totalScore[(int)seatType] >= GetBigWinThreshold();
        }

        private int GetBigWinThreshold()
        {
            // Fan6Niao uses a fixed threshold of 15, so a total of 15 is a big win and 14 is not.
            // Other rules use the configured value for the current game sign.
            if (Data.BirdData.ruleType == MITEDEX.Comm.BirdRuleType.Fan6Niao)
            {
                return 15;
            }
            return Configs.GetBigWinThreshold(Common.AppController.GameSign);
        }
    }
}
