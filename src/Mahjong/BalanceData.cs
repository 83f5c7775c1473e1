using GameBase;

namespace Mahjong
{
    /// <summary>
    /// A round's settlement figures, one entry per seat type (seizePaiCount per wind). winType and
    /// winScore stay null for a seat until its WinFan arrives.
    /// </summary>
    public class BalanceData
    {
        public int[] totalScore;
        public string[][] winType;
        public int[][] winScore;
        public int[] seizePaiCount;

        public BalanceData(int playerCount)
        {
            totalScore = new int[playerCount];
            winType = new string[playerCount][];
            winScore = new int[playerCount][];
            seizePaiCount = new int[playerCount];
        }

        public virtual BalanceData Clone<T>() where T : BalanceData, new()
        {
            var data = new T();
            data.totalScore = SysImport.ArrayCopy(totalScore);
            data.seizePaiCount = SysImport.ArrayCopy(seizePaiCount);
            data.winType = new string[winType.Length][];
            data.winScore = new int[winScore.Length][];
            for (int i = 0; i < winType.Length; ++i)
            {
                data.winType[i] = SysImport.ArrayCopy(winType[i]);
                data.winScore[i] = SysImport.ArrayCopy(winScore[i]);
            }
            return data;
        }
    }
}
