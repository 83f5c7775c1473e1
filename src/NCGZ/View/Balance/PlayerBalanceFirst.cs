using System;
using System.Collections.Generic;
using ChinesePokerAI;
using Components.Balance;

namespace NCGZ.View.Balance
{
    /// <summary>
    /// The big winner's line on the first balance screen: the round's scores, the cards played
    /// and the level (youLevel) reached.
    /// </summary>
    [Serializable]
    public class PlayerBalanceFirst : PlayerBalance
    {
        public PlayerBalanceScores scores;
        public List<TCardNo> cards;
        public int youLevel;
    }
}
