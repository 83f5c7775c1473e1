using System.Collections.Generic;
using System.Linq;
using GameBase;

namespace Mahjong
{
    /// <summary>
    /// Room data of the "New" room controllers: the round's dice, winner and settlement figures.
    /// Winds are seen from the local seat: its own seat is South, and play goes on to East, North
    /// and West.
    /// </summary>
    public class NewMahjongRoomData : MahjongRoomData
    {
        public int[] dicePoints = new int[2];
        public int activeSeatIndex = -1;
        public bool isWinNone;
        public WindDirection winnerWind = WindDirection.OnWall;
        public int[] winTileCodes;

        /// <summary>
        /// The full set with honours; a game with another set overrides it.
        /// </summary>
        public virtual int TotalTileCount
        {
            get { return 136; }
        }

        /// <summary>
        /// Tiles left in the wall when the round ends undrawn.
        /// </summary>
        public virtual int RemainTileCount
        {
            get { return 0; }
        }

        public BalanceData BalanceData
        {
            get
            {
                if (m_BalanceData == null) m_BalanceData = buildBananceData();
                return m_BalanceData;
            }
        }
        private BalanceData m_BalanceData = null;

        protected virtual BalanceData buildBananceData()
        {
            return new BalanceData(4);
        }

        public WindDirection SeatIndex2Wind(int seatIndex)
        {
            return (WindDirection)(((seatIndex - m_SeatIdx) % 4 + 4) % 4);
        }

        /// <summary>
        /// The table's seats holding a character of type T, by seat index.
        /// </summary>
        public IEnumerable<KeyValuePair<int, T>> ForeachCharacterBySeatIndex<T>() where T : TGameRoomCharacter
        {
            for (int i = 0; i < PlayerCount; i++)
            {
                var character = GetCharacterBySeatIndex<T>(i);
                if (character != null)
                {
                    yield return new KeyValuePair<int, T>(i, character);
                }
            }
        }

        public void PrintJoinedPlayers()
        {
            PrettyLog.Log("Joined players: {0}", string.Join(", ",
                m_JoinedPlayerIdxsDic.Keys.OrderBy(k => k).Select(k => k + ":" + getPlayerInfoBySeatIdx(k).m_Name)));
        }

        public override void restartGame()
        {
            base.restartGame();
            dicePoints = new int[2];
            activeSeatIndex = -1;
            isWinNone = false;
            winnerWind = WindDirection.OnWall;
            winTileCodes = null;
            m_BalanceData = buildBananceData();
        }
    }
}
