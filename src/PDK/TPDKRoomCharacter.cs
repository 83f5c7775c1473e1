/*
 * Adds PDK state to a poker room character: a flag for the one-time remaining-card announcement
 * and the WinFanInfo score used at balance. reset and correctInfo both clear it, and restoreInfo
 * copies it only from another TPDKRoomCharacter.
 */
using GameBase;
using ChinesePokerAI;
using Common;
using Components.PlayerInfo;

namespace PDK
{
    public class TPDKRoomCharacter : PokerRoomCharacter
    {
        //不要出牌了，先报剩余牌数
        public bool m_HasShownRemainCount = false;
        //赢牌信息
        public WinFanInfo m_WinFanInfo;

        public override TCharacterBase deepCopy()
        {
            // The copy is built as a new TPDKRoomCharacter and filled through assign.
            TPDKRoomCharacter charBase = new TPDKRoomCharacter();
            charBase.assign(this);
            return charBase;
        }

        public override void reset()
        {
            base.reset();
            // m_WinFanInfo is a struct field, so reset changes it in place.
            m_WinFanInfo.reset();
            m_HasShownRemainCount = false;
        }

        public override void correctInfo()
        {
            base.correctInfo();
            m_WinFanInfo.reset();
            m_HasShownRemainCount = false;
        }

        protected override void restoreInfo(PokerRoomCharacter chr)
        {
            base.restoreInfo(chr);
            if (chr is TPDKRoomCharacter)
            {
                TPDKRoomCharacter pdkChr = (TPDKRoomCharacter)chr;
                m_HasShownRemainCount = pdkChr.m_HasShownRemainCount;
                // WinFanInfo is a struct, so this assignment copies its values.
                m_WinFanInfo = pdkChr.m_WinFanInfo;
            }
        }
    }

    /// <summary>
    /// Scoring row per seat; the balance screens read sumCardCount, and the completion handler
    /// rewrites sumCardCount and cardCount.
    /// </summary>
    public struct WinFanInfo
    { public int seatIndex;
        public int cardCount;
        public int betNum;
        //报牌
        public bool isBaoPai;
        public int sumCardCount;

        public void reset()
        {
            // -1 marks no seat, matching the other -1 seat defaults in room data.
            seatIndex = -1;
            cardCount = 0;
            betNum = 0;
            isBaoPai = false;
            sumCardCount = 0;
        }
    }
}
