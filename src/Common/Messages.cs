namespace Common
{
    /// <summary>
    /// Texts of the table's bubbles and money effects.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// The bubble over a player by the number of cards left in the hand: index 0 when the
        /// hand is played out, then "剩1张" and on, up to a full 16-card hand.
        /// </summary>
        public static readonly string[] csBubble_Card_Counts =
        {
            "出完了",
            "剩1张", "剩2张", "剩3张", "剩4张", "剩5张", "剩6张", "剩7张", "剩8张",
            "剩9张", "剩10张", "剩11张", "剩12张", "剩13张", "剩14张", "剩15张", "剩16张",
        };

        /// <summary>
        /// The bomb tax line, in the wording of the tax banner (TaxCostView with the bomb tax
        /// type): 炸弹消耗悟性:50.
        /// </summary>
        public static string formatBombTax(long tax)
        {
            return string.Format("炸弹消耗悟性:{0}", tax);
        }
    }
}
