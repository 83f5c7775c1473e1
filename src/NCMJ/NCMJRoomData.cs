using Mahjong;
using Mahjong.Balance;

namespace NCMJ
{
    /// <summary>
    /// Room data of 3DNCMJ: the round's wildcards (精) as the server names them, each hand's
    /// lower wildcards (by wind) and the win styles of each seat (by seat type). The full set of
    /// 136 tiles is played.
    /// </summary>
    public class NCMJRoomData : NewMahjongRoomData
    {
        public const int NoJingCode = 32;

        public int zhengJing = NoJingCode;
        public int fuJing = NoJingCode;
        public int xiaZhengJing = NoJingCode;
        public int xiaFuJing = NoJingCode;
        public int[][] handXiaJingCodes = new int[4][];
        public int baseScore;
        public WinStyleInfo[][] winStyleInfos = new WinStyleInfo[4][];

        public override void restartGame()
        {
            base.restartGame();
            zhengJing = NoJingCode;
            fuJing = NoJingCode;
            xiaZhengJing = NoJingCode;
            xiaFuJing = NoJingCode;
            handXiaJingCodes = new int[4][];
            baseScore = 0;
            winStyleInfos = new WinStyleInfo[4][];
        }
    }
}
