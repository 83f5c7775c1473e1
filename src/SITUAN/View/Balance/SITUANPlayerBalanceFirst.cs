using System;
using System.Collections.Generic;
using ChinesePokerAI;
using Components.Balance;

namespace SITUAN.View.Balance
{
	/// <summary>
	/// The winner's line on the first balance screen: the hand it was dealt, the place it finished
	/// in (youLevel), whether its team won by shuang-guan, and its team's score.
	/// </summary>
	[Serializable]
	public class SITUANPlayerBalanceFirst : PlayerBalance
	{
		public List<TCardNo> cards;
		public int youLevel;
		public bool isShuangGuan;
		public int teamScore;
	}
}
