/*
 * Holds the PDK per-game state on top of the shared poker room data: dealt-message count, last
 * play, winner and report seats, marker card and the active-play flag. The room controller's
 * handlers write these fields, and restartGame returns them to their start values.
 */
using Common;
using GameBase;
using ChinesePokerAI;

namespace PDK
{
    public class PDKRoomData : PokerRoomData<TPDKRoomCharacter>
    {
        public int m_DealedCardsCount = 0;
        //最后出牌玩家
        public int m_LastPlayedPlayerIdx = -1;
        //最后出的牌
        public TCardNo[] m_LastPlayedCards = null;
        // -1--未完成游戏，其它值--胜利玩家的座位
        public int m_WinnerSeatIndex = -1;
        //王牌
        public TCardNo m_MarkerCard = TCardNo.crBack;
        //报牌的玩家
        public int m_BaoPaiSeatIndex = -1;
        //是否正在出牌
        public bool m_IsActivePlaying = false;
        public bool m_IsBattleRoom = false;

        /// <summary>
        /// Returns 0 when the seat has no character.
        /// </summary>
        public int getRemainCardsCount(int seatIndex)
        {
            TPDKRoomCharacter chr = getPlayerInfoBySeatIdx(seatIndex);
            if (chr != null)
            {
                return chr.remainCardCount;
            }
            return 0;
        }

        public bool getPlayerIsWon(int seatIdx)
        {
            return seatIdx == m_WinnerSeatIndex;
        }
        
        

        /// <summary>
        /// After the base restart, each per-game field gets its declared start value back;
        /// m_IsBattleRoom is not touched.
        /// </summary>
        public override void restartGame()
        {
            base.restartGame();
            m_DealedCardsCount = 0;
            m_LastPlayedPlayerIdx = -1;
            m_WinnerSeatIndex = -1;
            m_BaoPaiSeatIndex = -1;
            m_MarkerCard = TCardNo.crBack;
            m_LastPlayedCards = null;
            m_IsActivePlaying = false;
        }
    }

    

}
