using Nornerio.Bamboo.Parsers;

namespace Nornerio.Bamboo.Prop.Data
{
    /// <summary>
    /// Reason keyword of a failed property request (the "reason" key, see Kw). noError and
    /// SERVER_ERROR have no keyword: they are the defaults when the key is absent. The lower-case
    /// names at the end are the same values under the names the newer callers use.
    /// </summary>
    public enum ErrorReason
    {
        noError = 0,
        SERVER_ERROR,
        UNKNOWN,
        [CommField(Kw.NoUser)] USER_INFO_ERROR,
        [CommField(Kw.UserLocked)] USER_LOCKED,
        [CommField(Kw.NotFound)] PROP_NOT_EXIST,
        [CommField(Kw.NotOwner)] PROP_OWNED_BY_OTHER,
        [CommField(Kw.StatusNotOk)] WRONG_USE_TIME,
        [CommField(Kw.NotYourAddress)] ADDRESS_ERROR,
        [CommField(Kw.NotSale)] PROP_OFF_SHELF,
        [CommField(Kw.BalanceNotEnough)] BALANCE_NOT_ENOUGH,
        [CommField(Kw.GemNotEnough)] GEM_NOT_ENOUGH,
        [CommField(Kw.OwnUpperLimit)] ALREADY_OWNED,
        PROP_TAKEN_BY_OTHER,
        [CommField(Kw.NotTransferable)] CANNOT_ACCEPT_GIFT,
        [CommField(Kw.TradeError)] TRADE_ERROR,
        [CommField(Kw.TradeNotFound)] TRADE_NOT_EXIST,
        [CommField(Kw.TradeUnpaid)] TRADE_NOT_PAID,
        [CommField(Kw.VerifyFail)] VERIFY_FAILED,
        [CommField(Kw.NotSupportMoney)] CASH_NOT_SUPPORTED,
        [CommField(Kw.ContainSensitiveWords)] NicknameSensitive,

        propTradeNotDone = TRADE_NOT_PAID,
        gemNotEnough = GEM_NOT_ENOUGH,
        propMoneyNotEnough = BALANCE_NOT_ENOUGH,
        propOwnCntExceedMax = ALREADY_OWNED,
    }
}
