/*
 * Buys prop seeds and reports outcomes through public callbacks. Seeds priced in rmb go through
 * pay channel selection, server trade creation and payment before Buy, while other seeds go
 * straight to Buy with a default PayResult. Buy first verifies the payment receipt when
 * finishTrade is set, then polls the server for delivery through RepeatObserve until a step
 * returns -1. A paid purchase whose verification the user postpones is kept in static fields
 * shared by all instances and retried on the next rmb purchase.
 */
using static Components.App;
using Components.Pay;
using Components.Prop.Comm;
using Nornerio.Bamboo.Prop.Data;
using System;
using UniRx;
using UnityEngine.Events;

namespace Components.Prop
{
    public class PropBuyCtrler
    {
        private const string TAG = "#Prop#";

        /// <summary>
        /// These handlers are invoked without null checks when the server reports the matching
        /// error, so they must be set before buying.
        /// </summary>
        public Action<PropertySeed> OnGemNotEnough;
        public Action<PropertySeed> OnNotEnoughMoney;
        public Action<PropertySeed> OnPropOwnUpperLimit;
        public Action<PropertySeed, Property> onBuySucc;


        public PayCtrler payCtrler;
        /// <summary>
        /// At most one paid but unverified purchase is held, and it outlives this instance because
        /// the fields are static.
        /// </summary>
        private static PropertySeed pendingPaidSeed;
        private static PayResult pendingPayResult;
        /// <summary>
        /// When true, a completed payment skips Buy, leaving the purchase undelivered.
        /// </summary>
        public static bool BuyFailTest = false;

        public void BuyPropSeed(PropertySeed seed)
        {
            GAImportProp.BuyPropSeedStart(seed.seedId);
            if (seed.seedPriceType == SeedPriceType.rmb)
            {
                // Any stored pending purchase is retried instead of starting a new payment, even
                // when a different seed was requested.
                if (pendingPaidSeed != null)
                {
                    Buy(pendingPaidSeed, pendingPayResult);
                }
                else
                {
                    payCtrler.SelectPayChannel(seed.name, seed.seedPrice, channel =>
                    {
                        GAImportProp.PayPropSeedStart(channel, seed.seedId);
                        Waiting.CreateInstance("正在创建订单");
                        CreateTrade(seed, channel);
                    });
                }
            }
            else
            {
                Buy(seed, default(PayResult));
            }
        }

        public void CreateTrade(PropertySeed seed, PayChannel channel)
        {
            dataUpdater.CreateTrade(seed.seedId).Subscribe(resp =>
            {
                Waiting.ClearInstance();

                if (resp.HasError)
                {
                    MessageBox.ShowMessage(resp.ErrorMsg);
                    return;
                }

                var trade = resp.respData;
                // The server trade is completed with the seed's Apple product id and the chosen
                // channel before paying.
                trade.appleProductId = seed.seedAppleProductId;
                trade.payChannel = channel;
                payCtrler.Pay(trade, (payResult) =>
                {
                    GAImportProp.PayPropSeedDone(channel, seed.seedId);

                    if (!BuyFailTest) Buy(seed, payResult);
                }, (bool stillWantBuy) =>
                {
                    // When the pay controller reports that the user still wants to buy, the whole
                    // purchase restarts from BuyPropSeed.
                    if (stillWantBuy) BuyPropSeed(seed);
                });
            }, MessageBox.BadNetworkTips);
        }

        private void AskUserRetryOrNot(PropertySeed seed, PayResult payResult, string reason)
        {
            ConfirmationBox.ShowMessage(
                reason + "，是否重试申请发货？\n"
                    + "<color=\"#fff45c/\">稍后点击购买原商品，可再次申请发货。</color>",
                (bool isYes, object obj) =>
            {
                // Retrying reuses the same payResult, whose finishTrade is still set, so
                // verification runs again.
                if (isYes) Buy(seed, payResult);
                else
                {
                    // Postponing replaces the stored pending purchase; a different one being
                    // dropped is only logged.
                    if (pendingPaidSeed != null && pendingPaidSeed != seed)
                    {
                        DebugWrapper.LogErrorFormat("pendingPaidSeed is lost. {0}. {1}", pendingPaidSeed.seedId, PayTrade.AsKeyValues(pendingPayResult.trade));
                    }
                    pendingPaidSeed = seed;
                    pendingPayResult = payResult;
                }
            }, ConfirmationBoxButtons.YesNo, "重试", "稍后");
        }

        private void Buy(PropertySeed seed, PayResult payResult)
        {
            // A set finishTrade means the payment receipt still needs verification before delivery
            // is requested.
            if (payResult.finishTrade != null)
            {
                Waiting.CreateInstance(pendingPaidSeed == seed ? string.Format("存在\"{0}\"历史订单，正在验证", seed.name) : "正在验证订单");
                payResult.finishTrade.Subscribe((PayCenterComm.RespFinishTrade resp) =>
                {
                    Waiting.ClearInstance();
                    switch (resp.result)
                    {
                        case PayCenterComm.Result.ok:
                            // Clearing finishTrade before recursing makes the second Buy skip
                            // straight to the delivery polling below.
                            payResult.finishTrade = null;
                            Buy(seed, payResult);
                            break;
                        case PayCenterComm.Result.tradeNotExist:
                        case PayCenterComm.Result.verifyFail:
                            payResult.finishTrade = null;
                            ConfirmationBox.ShowMessage("支付验证失败");
                            GAImportProp.VerifyPayPropSeedFail(payResult.trade.payChannel, seed.seedId);
                            break;
                        case PayCenterComm.Result.receiptRepeat:
                            payResult.finishTrade = null;
                            ConfirmationBox.ShowMessage(resp.msg);
                            GAImportProp.VerifyPayPropSeedRepeat(payResult.trade.payChannel, seed.seedId);
                            break;
                        // Timeouts and unknown results return before the pending fields are
                        // cleared, so the purchase stays retryable.
                        case PayCenterComm.Result.verifyTimeOut:
                            AskUserRetryOrNot(seed, payResult, "apple验证超时");
                            return;
                        case PayCenterComm.Result.unknow:
                        default:
                            AskUserRetryOrNot(seed, payResult, resp.msg ?? "未知异常");
                            return;
                    }
                    // Reached only on a final verification outcome, so the stored pending purchase
                    // is settled and cleared.
                    if (pendingPaidSeed == seed)
                    {
                        pendingPaidSeed = null;
                        pendingPayResult = default(PayResult);
                    }
                }, (exp) =>
                {
                    Waiting.ClearInstance();
                    AskUserRetryOrNot(seed, payResult, "网络异常");
                });
                return;
            }


            // Each attempt calls BuyProp; the step callback returns -1 to stop polling, and any
            // other value is handed back to RepeatObserve for the next attempt.
            ObservableExt.RepeatObserve(() =>
            {
                // While payment is still in progress, the waiting tip is not shown on each poll.
                if (!payResult.waitingToPay)
                {
                    Waiting.CreateInstance(string.Format("正在确认\"{0}\"订单", seed.name));
                }
                return dataUpdater.BuyProp(seed, payResult.trade);
            }, (RespWithError<Property> resp, int times) =>
            {
                if (!payResult.waitingToPay)
                {
                    Waiting.ClearInstance();
                }

                switch (resp.errorReason)
                {
                    case ErrorReason.propTradeNotDone:
                        if (payResult.waitingToPay)
                        {
                            // While payment is pending, a cancelled payment stops polling;
                            // otherwise times 2 through 51 return 1 and other times return 5, so
                            // times 0 gives 5 and times 10 gives 1.
                            if (payResult.isPayCancel()) return -1;

                            return 2 <= times && times < 52 ? 1 : 5;
                        }

                        // After payment, times 0 to 8 return times+1 (1, 2, up to 9); at times 9
                        // polling gives up with a timeout message.
                        if (times <= 8)
                        {
                            return times + 1;
                        }
                        MessageBox.ShowMessage("订单查询超时，请稍后在道具包中确认");
                        GAImportProp.BuyPropSeedFail(seed.seedId, resp.errorReason.ToString());
                        return -1;
                    case ErrorReason.gemNotEnough:
                        OnGemNotEnough(seed);
                        break;
                    case ErrorReason.propMoneyNotEnough:
                        OnNotEnoughMoney(seed);
                        break;
                    case ErrorReason.propOwnCntExceedMax:
                        OnPropOwnUpperLimit(seed);
                        break;
                    default:
                        if (resp.HasError)
                        {
                            MessageBox.BadServerRespTips(resp.ErrorMsg);
                        }
                        else
                        {
                            onBuySucc(seed, resp.respData);
                        }
                        break;
                }

                // Runs for every final server response except the propTradeNotDone cases, which
                // return early.
                if (payResult.onDeliverDoneOrTradeClose != null)
                {
                    payResult.onDeliverDoneOrTradeClose();
                }

                if (resp.HasError)
                {
                    GAImportProp.BuyPropSeedFail(seed.seedId, resp.errorReason.ToString());
                }
                else
                {
                    GAImportProp.BuyPropSeedSucc(seed.seedId, seed.seedPrice, seed.seedPriceType);
                }
                return -1;
            }, (err) =>
            {
                GAImportProp.BuyPropSeedFail(seed.seedId, "badNetwork");
                MessageBox.BadNetworkTips(null);
            });
        }
    }
}
