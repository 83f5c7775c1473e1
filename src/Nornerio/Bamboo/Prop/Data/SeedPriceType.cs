using System;
using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    /// <summary>
    /// No explicit numbers, so Wuxing is 0 and is also the default. Reordering the members changes
    /// any stored numeric value.
    /// </summary>
    [Serializable]
    public enum SeedPriceType
    {
        [CommField(Kw.NsPriceType.Wuxing)] Wuxing,
        [CommField(Kw.NsPriceType.Gem)] Gem,
        [CommField(Kw.NsPriceType.Money)] Money,

        // The same values under the names other callers use.
        wuxing = Wuxing,
        gem = Gem,
        RMB = Money,
        rmb = Money,
        crystal = Gem,

        // Prices with no keyword, after the others so the numbers above stay.
        Apple = Money + 1,
        RechargeAmount = Money + 2,
    }
}
