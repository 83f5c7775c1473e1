/*
 * Keeps the state of one room of this card game for one round, built on the generic poker room
 * data. It holds the game phase, the bidding model, bomb and spring multipliers, scores, base
 * cards, a face-down deck placeholder and the DaoFanModel choices. Win and dealer checks compare a
 * seat with the base class's m_MakerSeatIdx. MakeGameInfo copies a few of these values into a
 * GameInfoModel for the view. restartGame puts every field declared here back to its starting
 * value, so one instance serves one round after another.
 */
using ChinesePokerAI;
using Common;
using GameBase;
using UnityEngine.Assertions;
using LitJson;
using UnityEngine;

namespace DDZ
{
    public class DDZRoomData : PokerRoomData<PokerRoomCharacter>
    {
        public DDZGamePhase GamePhase;
		public int DealtCardsPlayerCount;
		public Model.AskScoreModel AskScoreModel = new Model.AskScoreModel();
		/// <summary>
		/// -1 means no bid has been made yet. 0 is read as giving up by IsGiveup and by
		/// MakeGameInfo.
		/// </summary>
		public int AskedScore = -1;
		/// <summary>
		/// 炸弹计数，-1是不显示的意思
		/// </summary>
		public int BombCount = -1;
        /// <summary>
        /// These start at 1 and 0. MakeGameInfo reports spring only when SpringMultiplier is above
        /// 1, so both 0 and 1 read as no spring.
        /// </summary>
        public int BombMultiplier = 1;
        public int SpringMultiplier = 0;
        public int[] PlayerScores = null;
        public bool isDealerWin = false;
        public TCardNo[] BaseCards = null;
        public Model.DaoFanModel DaoFanModel = new Model.DaoFanModel();
        public bool IsLeadingRound = true;
        /// <summary>
        /// Stays null until the first SetFengDing call, which sizes it to PlayerCount.
        /// </summary>
        public bool[] IsPlayersFengDing = null;
        /// <summary>
        /// Filled by ResetDeck and cleared to null by restartGame.
        /// </summary>
        public TCardNo[] DeckCards = null;
       
        public override string CountdownTip => string.Empty;

        public bool IsGiveup => this.AskedScore == 0;

        /// <summary>
        /// The maker seat wins exactly when isDealerWin is true, and every other seat wins when it
        /// is false. For example, with maker seat 1 and isDealerWin false, seats 0 and 2 win and
        /// seat 1 loses.
        /// </summary>
        public bool IsWin(int seatIndex)
        {
            return seatIndex == this.m_MakerSeatIdx ? this.isDealerWin : !this.isDealerWin;
        }

        public bool IsSelfWin => this.IsWin(this.m_SeatIdx);

        public bool IsSelfDealer => this.IsDealer(this.m_SeatIdx);

        public bool IsDealer(int seatIndex)
        {
            return this.m_MakerSeatIdx == seatIndex;
        }

		public Model.CardCountModel CardCountModel = new Model.CardCountModel();

        /// <summary>
        /// Builds 54 entries that are all crBack. It stores the same array it returns, so changes
        /// the caller makes to the result also show in DeckCards.
        /// </summary>
        public TCardNo[] ResetDeck()
        {
            TCardNo[] result = new TCardNo[54];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = TCardNo.crBack;
            }

            DeckCards = result;
            return result;
        }
        public Model.GameInfoModel MakeGameInfo()
        {
            // baseCards shares this room's array rather than a copy. isGiveUp and isSpring are
            // derived the same way as IsGiveup and the spring check above.
            return new Model.GameInfoModel
            {
                askedScore = this.AskedScore,
                bombCount = this.BombCount,
                baseCards = this.BaseCards,
                isHistory = this.m_IsInGameHistroy,
                isGiveUp = (this.AskedScore == 0),
                isSpring = (this.SpringMultiplier > 1),
            };
        }

        public void SetFengDing(int seatIndex)
        {
            // The array is created on the first call. seatIndex must lie in [0, PlayerCount).
            if (IsPlayersFengDing == null)
                IsPlayersFengDing = new bool[PlayerCount];
            IsPlayersFengDing[seatIndex] = true;
        }

        /// <summary>
        /// The base reset runs first. Fresh model instances are then assigned rather than cleared,
        /// so anything still holding an old model keeps that model's old values.
        /// </summary>
        public override void restartGame()
        {
            base.restartGame();

            this.AskScoreModel = new Model.AskScoreModel();
            this.GamePhase = DDZGamePhase.NotStarted;
            DealtCardsPlayerCount = 0;
            DeckCards = null;
            this.CardCountModel = new Model.CardCountModel();
            this.AskedScore = -1;
			this.BombCount = -1;

            this.BombMultiplier = 1;
            this.SpringMultiplier = 0;

            this.PlayerScores = null;

            isDealerWin = false;
            BaseCards = null;
            this.DaoFanModel = new Model.DaoFanModel();
            this.IsLeadingRound = true;
            this.IsPlayersFengDing = null;
        }
    }
}
