namespace SITUAN.Comm
{
    /// <summary>
    /// Texts of the game's bubbles.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// The bubble of a seat's show-hand step, indexed by ShowHandCardType; the menu-only stages
        /// have none.
        /// </summary>
        public static readonly string[] showHandCardTypeStr = { "", "求亮牌", "同意亮牌", "", "不同意" };
    }
}
