/*
 * Playing cards removes them from the player's hand, then records them as played in that round.
 */
using Common;
using GameBase;
using ChinesePokerAI;

namespace SDH
{
	// 四打红统一私房每个玩家数据
	public class SDHRoomCharacter : PokerRoomCharacter
	{
		// 出牌
		public void outCards(int round, TCardNo[] cards)
		{
			delCards(cards);
            addOutCards(round, cards);
		}
    }
}
