using System;
using ChinesePokerAI;
using Common;
using Common.GameModel;
using Common.GameModel.GameResult;

namespace SITUAN
{
	/// <summary>
	/// Room data of the game. Two teams of partners sitting opposite each other: team ids are
	/// counted from a start seat, the start seat and every second seat after it are team 0, the
	/// others team 1.
	/// </summary>
	public class SITUANRoomData : PokerRoomData<SITUANRoomCharacter>
	{
		public const int TeamCount = 2;

		/// <summary>
		/// Team id of each view seat.
		/// </summary>
		public int[] teamIDs;
		/// <summary>
		/// Finishing place of each seat index, -1 while the seat still holds cards.
		/// </summary>
		public int[] youLevel;
		/// <summary>
		/// Every seat's score of the last result that did not settle the game, shown when the next
		/// game starts.
		/// </summary>
		public int[] lastScores;
		/// <summary>
		/// The card turned up before the deal.
		/// </summary>
		public TCardNo makerCard;
		public TeamScoreResult teamResult;
		public TaxCostModel taxCost = new TaxCostModel();

		public static int GetTeamID(int seatIndex, int startSeat)
		{
			return Math.Abs(seatIndex - startSeat) % TeamCount;
		}

		/// <summary>
		/// Sums the seats' scores (by seat index) into their teams' scores.
		/// </summary>
		public static int[] GetTeamScore(int[] scores, int startSeat)
		{
			int[] teamScores = new int[TeamCount];
			for (int i = 0; i < scores.Length; i++)
			{
				teamScores[GetTeamID(i, startSeat)] += scores[i];
			}
			return teamScores;
		}

		/// <summary>
		/// The team with the highest score, or -1 when the top score is shared.
		/// </summary>
		public static int GetWinnerTeamID(int[] teamScores)
		{
			int winner = -1;
			int best = int.MinValue;
			for (int i = 0; i < teamScores.Length; i++)
			{
				if (teamScores[i] > best)
				{
					best = teamScores[i];
					winner = i;
				}
				else if (teamScores[i] == best)
				{
					winner = -1;
				}
			}
			return winner;
		}
	}
}
