/*
 * Payment types. PayChannel maps each channel to a CommField string, with unknown having none.
 * PayResult bundles a trade with an observable finish response and callbacks.
 */
using System;
using Nornerio.Bamboo.Parsers;

namespace Components.Pay
{
    public delegate void OnUserCancelBuy(bool stillWantBuy);

    public enum PayChannel
    {
        unknown = 0,
        [CommField("ios-app", null)]
        applePay = 1,
        [CommField("wx-app", null)]
        wechatApp = 2,
        [CommField("ali-app", null)]
        aliApp = 3,
        [CommField("wx-scan", null)]
        wechatScan = 4,
        [CommField("ali-scan", null)]
        aliScan = 5,
    }

    public struct PayResult
    {
        public PayTrade trade;
        public IObservable<PayCenterComm.RespFinishTrade> finishTrade;
        public Action onDeliverDoneOrTradeClose;
        public bool waitingToPay;
        /// <summary>
        /// A Func, so the cancel state is read each time it is called.
        /// </summary>
        public Func<bool> isPayCancel;
    }
}
