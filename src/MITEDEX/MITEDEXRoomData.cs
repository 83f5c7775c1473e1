/*
 * Room data for these variants: the total tile count set by game sign, a remaining count the
 * server sets, a hand-reveal counter, and a lazily created bird record that is replaced on each
 * restart.
 */
using Common;

namespace MITEDEX
{
    public class MITEDEXRoomData : Mahjong.NewMahjongRoomData
    {
        public int showHandCount;
        /// <summary>
        /// 112 tiles for 3DHZZZMJ, and 108 for any other sign.
        /// </summary>
        public override int TotalTileCount { get { return Common.AppController.GameSign == "3DHZZZMJ" ? 112 : 108; } }
		public override int RemainTileCount { get { return remainTileCount; } }
		public int remainTileCount = 6;
        protected override Mahjong.BalanceData buildBananceData()
        {
            return new MITEDEXBalanceData();
        }

        public override void restartGame()
        {
            base.restartGame();
            m_BirdData = new MITEDEXBirdResultData();
            showHandCount = 0;
        }

        public MITEDEXBirdResultData BirdData
        {
            // Creates the record on first access, so callers never see null before the first
            // restart.
            get { if (m_BirdData == null) m_BirdData = new MITEDEXBirdResultData(); return m_BirdData; }
        }
        private MITEDEXBirdResultData m_BirdData = null;
    }
}
