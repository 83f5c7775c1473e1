using System.Collections.Generic;
using System.Linq;
using GameBase;
using Mahjong;
using Mahjong.Balance;
using Mahjong.Model;
using NCMJ.Comm;
using NCMJ.Model;
using NCMJ.Tiles;
using static Mahjong.Messages.Resp;

namespace NCMJ
{
    /// <summary>
    /// Room controller of 3DNCMJ: the mahjong round of NewMahjongRoomController plus the
    /// wildcards (精). The upper wildcards mark every tile's context; the wildcard stack is turned
    /// over (as many stacks from the wall's end as the dice show) once the lower-wildcard
    /// settlement has come; each seat's wildcard settlement and 冲关 multiplier are shown as they
    /// arrive.
    /// </summary>
    public class NCMJRoomController : NewMahjongRoomController<NCMJRoomData>
    {
        /// <summary>
        /// Every tile gets the same context from the current upper wildcards; tiles made before
        /// recvJing carry what Data held then.
        /// </summary>
        protected override object MakeMJTileContext(int code)
        {
            return new NCMJTileContext { zhengJing = Data.zhengJing, fuJing = Data.fuJing };
        }

        public override void didReceiveGameStarted(TGameStartMsg msg, long receiveTimeTicks)
        {
            // Hides any wildcard view left from the previous round before the base class starts
            // the new one.
            PushToView(new FanJingModel { op = FanJingModel.Operation.Hide });
            base.didReceiveGameStarted(msg, receiveTimeTicks);
        }

        public void recvDiceDrop(NCMJResp.DiceDrop msg, long ticks)
        {
            // Kept for the lower-wildcard settlement, which turns over as many stacks as the dice
            // total.
            Data.dicePoints = msg.dicePoints;
            PushToView(new DiceModel
            {
                action = DiceModel.Action.Roll,
                wind = Data.SeatIndex2Wind(msg.seatIndex),
                points = msg.dicePoints,
                isHistory = Data.m_IsInGameHistroy,
            });
        }

        public void recvJing(NCMJResp.Jing msg, long ticks)
        {
            // Only stored here; the view gets the wildcards through later Seize and Show messages.
            Data.zhengJing = msg.zhengJingCode;
            Data.fuJing = msg.fuJingCode;
        }

        public void recvXiaJing(NCMJResp.XiaJing msg, long ticks)
        {
            Data.xiaZhengJing = msg.xiaZhengJingCode;
            Data.xiaFuJing = msg.xiaFuJingCode;
        }

        public void recvHandXiaJing(NCMJResp.HandXiaJing msg, long ticks)
        {
            // Entries beyond the player count are dropped; the arrays are stored by wind, not by
            // seat index.
            for (int i = 0; i < msg.xiaJingCodes.Count && i < Data.PlayerCount; i++)
            {
                Data.handXiaJingCodes[(int)Data.SeatIndex2Wind(i)] = msg.xiaJingCodes[i].ToArray();
            }
        }

        public void recvXiaJingBalance(NCMJResp.XiaJingBalance msg, long ticks)
        {
            // Four entries so the view can index by seat type; seats without a player keep zeros.
            var balances = new PlayerJingBalance[4];
            for (int i = 0; i < balances.Length; i++)
            {
                balances[i] = new PlayerJingBalance();
            }
            for (int i = 0; i < Data.PlayerCount; i++)
            {
                // Server arrays are by seat index and must hold at least PlayerCount entries.
                var pb = balances[(int)Data.SeatIndexToSeatType(i)];
                pb.isBaWang = msg.isBaWang[i];
                pb.jingCount = msg.xiaJingCount[i];
                pb.chongGuanCount = msg.chongGuanCount[i];
                pb.changingValue = msg.winMoney[i];
            }
            // E.g. dice of 3 and 5 give selectIndex 8, the eighth stack from the wall's end.
            PushToView(new FanJingModel
            {
                op = FanJingModel.Operation.Show,
                isHistory = isInGameHistroy,
                selectIndex = Data.dicePoints.Sum(),
                zhengJing = Data.zhengJing,
                fuJing = Data.fuJing,
                XiaZhengJing = Data.xiaZhengJing,
                XiaJingBalanceModel = new JingBalanceModel
                {
                    isHistory = isInGameHistroy,
                    isXiaJingBalance = true,
                    jingBalances = balances,
                    playerXiaJingCodes = Data.handXiaJingCodes,
                },
            });
        }

        public void recvJingBalance(NCMJResp.JingBalance msg, long ticks)
        {
            var balances = new PlayerJingBalance[4];
            for (int i = 0; i < balances.Length; i++)
            {
                balances[i] = new PlayerJingBalance();
            }
            for (int i = 0; i < Data.PlayerCount; i++)
            {
                var pb = balances[(int)Data.SeatIndexToSeatType(i)];
                pb.isBaWang = msg.isBaWang[i];
                pb.jingCount = msg.totalCount[i];
                // winCount becomes changingValue; chongGuanCount stays 0 in this settlement.
                pb.changingValue = msg.winCount[i];
            }
            PushToView(new JingBalanceModel
            {
                isHistory = isInGameHistroy,
                isXiaJingBalance = false,
                jingBalances = balances,
            });
        }

        public void recvChongGuan(NCMJResp.ChongGuan msg, long ticks)
        {
            PushToView(new ChongGuanModel
            {
                seat = Data.SeatIndexToSeatType(msg.seatIndex),
                chongGuanBeiShu = msg.chongGuanBeiShu,
            });
        }

        public void recvWinFan(NCMJResp.WinFan msg, long ticks)
        {
            Data.baseScore = msg.baseScore;
            // Scores are stored by seat type; scores beyond the player count are ignored.
            for (int i = 0; i < msg.winScores.Length && i < Data.PlayerCount; i++)
            {
                Data.BalanceData.totalScore[(int)Data.SeatIndexToSeatType(i)] = msg.winScores[i];
            }
            // Only the winning seat's styles are replaced; other seats keep their earlier values.
            Data.winStyleInfos[(int)Data.SeatIndexToSeatType(msg.seatIndex)] = msg.winStyleInfos;
        }

        public override void recvSeizePai(SeizePai commMsg, long ticks)
        {
            // Base handling runs first; the wildcard recolour is pushed after it.
            base.recvSeizePai(commMsg, ticks);
            // A wildcard drawn into the own hand is lit at once.
            if (commMsg.seatIndex == selfSeatIdx &&
                commMsg.tileCodes.Any(code => code == Data.zhengJing || code == Data.fuJing))
            {
                PushToView(new FanJingModel
                {
                    op = FanJingModel.Operation.Seize,
                    isHistory = isInGameHistroy,
                    zhengJing = Data.zhengJing,
                    fuJing = Data.fuJing,
                });
            }
        }

        protected override List<WinStyleInfo> FormateWinTexts(BalanceData balanceData, TSeatType seatType)
        {
            // A seat with no stored styles gets an empty list rather than null.
            var infos = Data.winStyleInfos[(int)seatType];
            return infos != null ? infos.ToList() : new List<WinStyleInfo>();
        }
    }
}
