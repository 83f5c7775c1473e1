/*
 * Holds per-player and per-room data for the variant. Each player has a piao choice and balance,
 * birds and an opening-hand score. The room has piao support, winner and loser seats and the
 * received bird messages, which restartGame returns to their defaults.
 */
using System.Collections.Generic;
using GameBase;
using Mahjong;
using Mahjong.Balance;
using CSMJ.Messages;

namespace CSMJ.Logic
{
    public class CSMJRoomCharacter : Mahjong.MahjongRoomCharacter
    {
        public int qishouhuScore;
        public List<int> birds;
        public bool isPiao;
        public long piaoBalance;  // 飘数 = piao * baseScore
        public bool showPiaoBalance;

        /// <summary>
        /// True only when there is an opening-hand score and the normal and total scores differ.
        /// Example: qishouhu 3, normal 5 and total 8 gives true; qishouhu 3 with normal and total
        /// both at 8 gives false.
        /// </summary>
        public bool HasQiShouHu
        {
            get
            {
                return qishouhuScore > 0 && normalScore != totalScore;
            }
        }
    }

    public class CSMJPlayerBalance : MJPlayerBalance
    {
        public int qishouhuScore;
        public List<int> birds;
        public bool isPiao;
        public long piaoBalance;  // 飘数 = piao * baseScore
        public bool showPiaoBalance;
        public bool HasQiShouHu;  // 起手胡 ? normalScore != gameScore
        public long WonChip;

        /// <summary>
        /// Follows the same rule as HasQiShouHu: the normal score when an opening-hand win is set,
        /// otherwise the game score.
        /// </summary>
        public override int baseScore {
            get { return HasQiShouHu ? normalScore : gameScore; }
        }
    }

    public class CSMJRoomData : NewMahjongRoomData
    {
        public bool isPiaoSupported;
        public int winnerSeatIndex;
        public int loserSeatIndex;
        /// <summary>
        /// Filled in arrival order by the controller's recvBirdPai and emptied in restartGame.
        /// </summary>
        public List<CSMJResp.BirdPai> birdPaiMsgs = new List<CSMJResp.BirdPai>(2);

        public override int TotalTileCount
        {
            get { return 108; }
        }

        public override int RemainTileCount
        {
            get { return 34; }
        }

        protected override TGameRoomCharacter createUserWithBaseInfo(TCharacterBase baseUser)
        {
            // The character is reset before the base info is copied in; a null base gives a reset
            // character with nothing assigned.
            var user = new Mahjong.CSMJRoomCharacter();
            user.reset();
            if (baseUser != null)
            {
                user.assign(baseUser);
            }
            return user;
        }

        public override void restartGame()
        {
            base.restartGame();
            // Piao counts as supported until a server reply says otherwise; -1 marks that no
            // winner or loser is known yet.
            this.isPiaoSupported = true;
            this.winnerSeatIndex = -1;
            this.loserSeatIndex = -1;
            this.birdPaiMsgs.Clear();
        }
    }
}
