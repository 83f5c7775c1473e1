/*
 * Per-hand SDH room state kept alongside the generic poker room data: asked scores, host and base
 * cards, collected score cards, score and rank, play errors and the current phase. restartGame
 * puts each of these fields back to its unset value, and several fields use -1 or null for a value
 * not yet set. Seat-indexed arrays are stored by seat index but returned reordered by seat type.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using GameBase;
using ChinesePokerAI;
using UnityEngine;

namespace SDH
{
    // 四打红统一私房数据
    public class SDHRoomData : PokerRoomData<SDHRoomCharacter>
    {
        // 以下为四打红游戏内数据定义
        public int DealCardCount;
        public int AskScore;
        /// <summary>
        /// Null until the first score is recorded, which is what IsNotAskScoreYet checks; after
        /// that it holds one slot per seat, each starting at -1.
        /// </summary>
        protected int[] PlayerAskedScores;
        public int GotScore;
        public ScoreRank GotScoreRank;
        public HostInfo HostInfo;
        public TCardNo[] BaseCards;

        public List<TCardNo> ScoreCards = new List<TCardNo>();
        public bool[] OutCardErrors;
        public int Round;
        public int Multiplier = -1;
        public bool IsRoundLeaderPlaying = true;
        public bool IsDealerGiveUp;
        public int WinLevel;
        public bool IsDigged;
        public SDHGamePhase GamePhase;

        public bool IsNotAskScoreYet { get { return PlayerAskedScores == null; } }
        public override string CountdownTip
        {
            get
            {
                if (GamePhase == SDHGamePhase.AskingScore) return "叫分中";
                if (GamePhase == SDHGamePhase.ChooseHostBegin) return "叫主中";
                if (GamePhase == SDHGamePhase.PickBaseCardsBegin) return "扣底中";
                return string.Empty;
            }
        }

        /// <summary>
        /// Ranks ordered before Player in the enum count as a dealer win.
        /// </summary>
        public bool IsDealerWin { get { return (int)GotScoreRank < (int)ScoreRank.Player; } }

        public void AddScoreCards(IEnumerable<TCardNo> cards)
        {
            ScoreCards.AddRange(cards);
        }

        // 更新得分信息，返回的是得分等级是否发生了变化
        public bool UpdateGotScore(int score, ScoreRank scoreRank)
        {
            GotScore = score;
            bool isChanged = scoreRank != GotScoreRank;
            GotScoreRank = scoreRank;
            return isChanged;
        }

        public void SetHostInfo(TCardColor hostColor)
        {
            HostInfo = HostInfo.Create(hostColor);
        }

        public void ResetPlayerAskedScoresIfNecessary()
        {
            // Creates the array only once per hand; later calls keep the recorded scores until
            // restartGame sets the array back to null.
            if (PlayerAskedScores == null)
            {
                PlayerAskedScores = new int[PlayerCount];
                for (int i = 0; i < PlayerAskedScores.Length; i++)
                    PlayerAskedScores[i] = -1;
            }
        }

        public void UpdatePlayerAskedScores(int seatIndex, int score)
        {
            ResetPlayerAskedScoresIfNecessary();

            // An out-of-range seat is ignored, but the array has still been created, so
            // IsNotAskScoreYet turns false.
            if(seatIndex >= 0 && seatIndex < PlayerCount)
                PlayerAskedScores[seatIndex] = score;
        }

        // 注意，分数为-1的话表示他没叫分
        public PlayerScore[] GetAskedScores()
        {
            // PlayerAskedScores must already exist (see ResetPlayerAskedScoresIfNecessary), or
            // reading it below throws. Each seat index i is written at its seat-type slot, so the
            // result is ordered by seat type rather than by seat.
            var ret = new PlayerScore[PlayerCount];
            for (int i = 0; i < ret.Length; i++)
            {
                var info = getPlayerInfoBySeatIdx(i);
                var playerScore = new PlayerScore(PlayerAskedScores[i], info.VoiceInfo);
                ret[(int)SeatIndexToSeatType(i)] = playerScore;
            }
            return ret;
        }

        public bool IsNotAskedYet()
        {
            // Also needs PlayerAskedScores to exist; returns true when every slot is still -1.
            foreach (var score in PlayerAskedScores)
                if (score != -1)
                    return false;
            return true;
        }

        // 重置出牌错误信息
        public bool[] ResetOutCardErrors()
        {
            OutCardErrors = new bool[PlayerCount];
			return SysImport.ArrayCopy(OutCardErrors);
		}

		// 更新出牌错误信息
		public bool[] UpdateOutCardErrors(int seatIndex, bool isError)
        {
            // Created on demand when still null; seatIndex must lie in 0..PlayerCount-1, since
            // there is no range check.
            if (OutCardErrors == null)
                OutCardErrors = new bool[PlayerCount];
            OutCardErrors[seatIndex] = isError;

            bool[] ret = new bool[OutCardErrors.Length];
            // The returned copy is reordered from seat index to seat type, as in GetAskedScores.
            for(int i = 0; i < ret.Length; i++)
                ret[(int)SeatIndexToSeatType(i)] = OutCardErrors[i];
            return ret;
        }

        // 是否是自己赢
        public bool IsSelfWin
        {
            get
            {
                // && binds tighter than ||, so the maker wins on ranks up to DealerWin1 and every
                // other seat wins on ranks from Player upward.
                return m_MakerSeatIdx == m_SeatIdx && (int)GotScoreRank <= (int)ScoreRank.DealerWin1 ||
                    m_MakerSeatIdx != m_SeatIdx && (int)GotScoreRank >= (int)ScoreRank.Player;
            }
        }

        #region Data Method
        /// <summary>
        /// Resets per-hand state after the base reset. GotScoreRank starts at DealerWin3, and the
        /// asked-score array is dropped so the next hand starts with no scores.
        /// </summary>
        public override void restartGame()
        {
            base.restartGame();
            ScoreCards = new List<TCardNo>();
            BaseCards = null;
            HostInfo = null;
            AskScore = -1;
            Multiplier = -1;
            PlayerAskedScores = null;
            GotScore = -1;
            GotScoreRank = ScoreRank.DealerWin3;
            IsDealerGiveUp = false;
            DealCardCount = 0;
            IsDigged = false;
            GamePhase = SDHGamePhase.NotStarted;
            Round = 0;
            IsRoundLeaderPlaying = true;
            OutCardErrors = new bool[PlayerCount];
        }
        #endregion
    }
}
