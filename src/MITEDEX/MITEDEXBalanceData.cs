/*
 * Holds the end-of-round scores for a four-seat game. It adds pai, bird and jin scores, plus each
 * seat's jin tiles, to the base balance data. It answers win-type questions by searching a seat's
 * winType strings. MITEDEXPlayerBalance carries one seat's bird and jin values into the per-player
 * balance.
 */
using GameBase;
using System.Linq;
using Mahjong;

namespace MITEDEX
{
    public class MITEDEXBalanceData : Mahjong.BalanceData
    {
        public int[] paiScore;
        public int[] birdScore;
        public int[] jinScore;
        public int[][] jinCards;

        public MITEDEXBalanceData() : base(4)
        {
            paiScore = new int[4];
            birdScore = new int[4];
            jinScore = new int[4];
            jinCards = new int[4][];
        }
        public override BalanceData Clone<T>()
        {
            var data = base.Clone<MITEDEXBalanceData>() as MITEDEXBalanceData;
            data.paiScore = GameBase.SysImport.ArrayCopy(this.paiScore);
            data.birdScore = GameBase.SysImport.ArrayCopy(this.birdScore);
            data.jinScore = GameBase.SysImport.ArrayCopy(this.jinScore);
            // Each row of the jagged array is copied on its own. Copying only the outer array
            // would leave the clone and this instance sharing the same rows.
            data.jinCards = new int[this.jinCards.GetLength(0)][];
            for (int i = 0; i < this.jinCards.GetLength(0); ++i)
            {
                data.jinCards[i] = GameBase.SysImport.ArrayCopy(this.jinCards[i]);
            }
            return data;
        }

        public bool IsShaGui(TSeatType seatType)
        {
            // Seat values of 4 and above return false before winType is indexed. The test is a
            // substring match, so any win-type string that contains QingKou counts.
            return (int)seatType < 4 && winType[(int)seatType].Contains("QingKou");
        }
        public bool IsZiMo(TSeatType seatType)
        {
            return (int)seatType < 4 && winType[(int)seatType].Contains("ZiMo");
        }
        public bool IsQiangGangHu(TSeatType seatType)
        {
            return (int)seatType < 4 && winType[(int)seatType].Contains("QiangGang");
        }
        public bool HasQiangGangHu()
        {
            for(int seatType = 0; seatType < 4; seatType++)
            {
                if (IsQiangGangHu((TSeatType)seatType))
                    return true;
            }
            return false;
        }
    }

    public class MITEDEXPlayerBalance : Mahjong.Balance.MJPlayerBalance
    {
        public int birdScore;
        public int jinScore;
        public int[] jinCards;
    }
}
