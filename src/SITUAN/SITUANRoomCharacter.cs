using ChinesePokerAI;
using GameBase;

namespace SITUAN
{
	/// <summary>
	/// Player of the game: besides the cards, the dun it holds, the points it won, and whether it has
	/// shown its hand.
	/// </summary>
	public class SITUANRoomCharacter : PokerRoomCharacter
	{
		public int DunCount;
		public TCardNo[] DunCards;
		/// <summary>
		/// Points won in this game; the room only ever raises it.
		/// </summary>
		public int Score;
		/// <summary>
		/// Set when the seat shows its hand (liang-pai).
		/// </summary>
		public bool IsLiangPai;
		/// <summary>
		/// Set the first time the seat's shown hand is played on the table.
		/// </summary>
		public bool HasShowHand;

		/// <summary>
		/// Clears this game's dun, points and show-hand state; the cards are cleared by Reset.
		/// </summary>
		public void Clear()
		{
			DunCount = 0;
			DunCards = null;
			Score = 0;
			IsLiangPai = false;
			HasShowHand = false;
		}
	}
}
