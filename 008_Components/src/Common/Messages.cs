namespace Common
{
    /// <summary>
    /// Texts of the table's money effects.
    /// </summary>
    public static class Messages
    {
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
