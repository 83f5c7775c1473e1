/*
 * Lets the player choose a payment channel and then carries out the payment. SelectPayChannel
 * loads the server's channel list into a cache, keeps only channels the current platform can use
 * and shows a selection window. Pay branches on the channel: Apple purchases go through
 * App.applePayCtrler and report a result whose finishTrade stream asks the server to finish the
 * trade, while app and scan channels first fetch prepay data, then hand an order to the SDK view
 * or show a QR code window. PayTrade and PrepayData hold the keys used to send trades and pull
 * prepay fields.
 */
using System;
using System.Linq;
using Common.Base;
using Common.DataCache;
using Components.Pay.SDKPay;
using Components.Parsers.Json;
using Components.Pay.AppleStore;
using Components.Pay.View;
using Generic.Store;
using GameBase;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;
using static Components.Pay.PayCenterComm;
using Robertluo;
using UniRx;
using UnityEngine;

namespace Components.Pay
{
    public class PayCtrler : SubCtrler
    {
        private const string TAG = "#Pay#PayCtrler";

        /// <summary>
        /// Created on the first SelectPayChannel call and kept afterwards; when it fetches again is
        /// decided by DataCache.
        /// </summary>
        private DataCache<PayChannel[]> supportChannels;

        public void SelectPayChannel(string name, long price, Action<PayChannel> onSelectChannel)
        {
            if (supportChannels == null)
            {
                supportChannels = new DataCache<PayChannel[]>(() =>
                    RespQueryChannels.Pull().Select(GetValid));
            }

            // The second argument handles a failed fetch with the network error box.
            supportChannels.Get(channels =>
            {
                PushToView(new PayChannelView.Model
                {
                    seedName = name,
                    seedPrice = price,
                    supportChannels = channels,
                    onSelect = onSelectChannel,
                });
            }, MessageBox.BadNetworkTips);
        }

        /// <summary>
        /// Filters by platform, checked PC, then Android, then iOS; on Android a server list of
        /// applePay, aliApp and wechatScan becomes just aliApp, and any other platform gets an
        /// empty array.
        /// </summary>
        private static PayChannel[] GetValid(RespQueryChannels resp)
        {
            if (resp == null || resp.channels == null)
            {
                // A missing response or list gives no channels, so the window shows no channel
                // buttons.
                return new PayChannel[] { };
            }

            return Array.FindAll(resp.channels, c =>
            {
                if (FeatureConfig.IsPC)
                {
                    return c == PayChannel.wechatScan || c == PayChannel.aliScan;
                }
                else if (FeatureConfig.IsAndroid)
                {
                    return c == PayChannel.wechatApp || c == PayChannel.aliApp;
                }
                else if (FeatureConfig.IsIOS)
                {
                    return c == PayChannel.applePay;
                }

                return false;
            });
        }

        /// <param name="trade">交易信息</param>
        /// <param name="onPayResult">用于通知调用方一次交易的结果</param>
        /// <param name="onUserCancel">用于通知调用方用户是否取消了交易</param>
        public void Pay(PayTrade trade, Action<PayResult> onPayResult, OnUserCancelBuy onUserCancel = null)
        {
            switch (trade.payChannel)
            {
                case PayChannel.applePay:
                    // Without an Apple product id only a message is shown; onPayResult is not
                    // called.
                    if (string.IsNullOrEmpty(trade.appleProductId))
                    {
                        MessageBox.ShowMessage("该商品正在苹果商店上架中，请稍后再试");
                        break;
                    }

                    App.applePayCtrler.PurchaseProduct(trade.appleProductId, (productId, transactionId, onFinish) =>
                    {
                        // The callback's second argument is the base64 receipt, so it is stored as
                        // the receipt sent to the server.
                        trade.receipt = new PayTrade.Receipt {applyPay = transactionId};
                        // onFinish runs inside the Select, so the Apple transaction is finished
                        // only when the finishTrade stream yields a server response.
                        onPayResult(new PayResult
                        {
                            trade = trade,
                            finishTrade = RespFinishTrade.Pull(trade)
                                .Select(resp =>
                                {
                                    // ok, tradeNotExist, verifyFail and receiptRepeat all finish
                                    // the Apple transaction; any other result leaves it pending
                                    // and cached in ApplePayCtrler.
                                    switch (resp.result)
                                    {
                                        case Result.ok:
                                        case Result.tradeNotExist:
                                        case Result.verifyFail:
                                        case Result.receiptRepeat:
                                            onFinish();
                                            break;
                                    }

                                    return resp;
                                })
                        });
                    });

                    break;
                case PayChannel.wechatApp:
                case PayChannel.aliApp:
                case PayChannel.wechatScan:
                case PayChannel.aliScan:
                    Waiting.CreateInstance("正在获取预支付信息");
                    // The answer clears this waiting indicator; on a network error
                    // BadNetworkTips clears it before showing the error box.
                    RespCreatePrepay.Pull(trade).Subscribe(resp =>
                    {
                        Waiting.ClearInstance();
                        // App channels pay through the SDK view and scan channels through the QR
                        // code window.
                        if (trade.payChannel == PayChannel.wechatApp || trade.payChannel == PayChannel.aliApp)
                        {
                            SDKPay(trade, resp.prepay, onPayResult);
                        }
                        else
                        {
                            QRCodePay(trade, resp.prepay, onPayResult, onUserCancel);
                        }
                    }, MessageBox.BadNetworkTips);
                    break;
                default:
                    MessageBox.ShowMessage("暂不支持此支付方式");
                    break;
            }
        }

        /// <summary>
        /// Reports a result at once with waitingToPay set, so the caller can read isPayCancel later
        /// and call onDeliverDoneOrTradeClose to hide the window.
        /// </summary>
        private void QRCodePay(PayTrade trade, PrepayData prepay, Action<PayResult> onPayResult, OnUserCancelBuy onUserCancel = null)
        {
            // Captured by the closures below; either window button sets it, and isPayCancel reads
            // it.
            var isUserCanel = false;
            PushToView(new PayQRCodeView.Model
            {
                isShow = true,
                payChannel = trade.payChannel,
                url = prepay.url,
                onReturn = () =>
                {
                    isUserCanel = true;
                    if (onUserCancel != null)
                    {
                        // The return button passes true and the close button passes false.
                        onUserCancel.Invoke(true);
                    }
                },
                onCancel = () =>
                {
                    isUserCanel = true;
                    if (onUserCancel != null)
                    {
                        onUserCancel.Invoke(false);
                    }
                },
            });
            onPayResult(new PayResult
            {
                trade = trade,
                waitingToPay = true,
                isPayCancel = () => isUserCanel,
                onDeliverDoneOrTradeClose = () => { PushToView(new PayQRCodeView.Model {isShow = false}); }
            });
        }

        /// <summary>
        /// Builds the SDK order from the prepay fields: WeChat uses the signed fields, Alipay only
        /// the url; other channels stop with a message.
        /// </summary>
        private void SDKPay(PayTrade trade, PrepayData prepay, Action<PayResult> onPayResult)
        {
            PayType payType;
            IOrder order;
            switch (trade.payChannel)
            {
                case PayChannel.wechatApp:
                    payType = PayType.weixin_app;
                    order = new WeChatOrder
                    {
                        appid = prepay.appid,
                        noncestr = prepay.noncestr,
                        package = prepay.package,
                        partnerid = prepay.partnerid,
                        sign = prepay.sign,
                        timestamp = prepay.timestamp,
                        prepayid = prepay.prepayid
                    };
                    break;
                case PayChannel.aliApp:
                    payType = PayType.ali_app;
                    order = new AliOrder
                    {
                        url = prepay.url
                    };
                    break;
                default:
                    MessageBox.ShowMessage("暂不支持此支付方式");
                    return;
            }

            Waiting.CreateInstance("正在调用第三方支付");
            // The callback runs when the SDK view receives the payment finish message.
            PushToView(new SDKPayControllerModel(payType, order, payResult =>
            {
                Waiting.ClearInstance();
                if (!payResult.Success)
                {
                    MessageBox.ShowMessage(payResult.Error);
                    return;
                }

                // Success reports a result carrying only the trade.
                onPayResult(new PayResult {trade = trade});
            }));
        }
    }

    /// <summary>
    /// Trade data sent to the server; the constants are the keys used for its fields.
    /// </summary>
    public class PayTrade
    {
        public const string KeyTradeId = "trade/id";
        public const string KeyTradeChannel = "trade/channel";
        public const string KeyTradeReceipt = "trade/notify";

        [CommField(KeyTradeId)]
        public string tradeId;

        public PayChannel payChannel;

        public string appleProductId;
        public Receipt receipt;

        /// <summary>
        /// Only the trade id is requested back when pulling a trade.
        /// </summary>
        public static Edn AllKeysToPull()
        {
            return EdnHelper.KwVector(new[] {KeyTradeId});
        }

        /// <summary>
        /// A null trade gives a null pair; otherwise the trade id is sent as a uuid value.
        /// </summary>
        public static Pair IdKeyValues(PayTrade payTrade)
        {
            if (payTrade == null)
            {
                return null;
            }

            return EdnHelper.KwUuidPair(KeyTradeId, payTrade.tradeId);
        }

        /// <summary>
        /// Returns id, channel and receipt pairs; for a trade without a receipt the third entry is
        /// null, and a null trade gives null.
        /// </summary>
        public static Pair[] AsKeyValues(PayTrade payTrade)
        {
            var receipt = payTrade == null ? null : Receipt.AsKeyValues(payTrade.receipt);
            return payTrade == null ? null : new[]
            {
                IdKeyValues(payTrade),
                EdnHelper.KwKwPair(KeyTradeChannel, JsonSmartParser.EnumToJsonString(payTrade.payChannel)),
                receipt == null ? null : EdnHelper.Pair(EdnHelper.ParseKw(KeyTradeReceipt), EdnHelper.Map(receipt))
            };
        }

        public class Receipt
        {
            public const string KeyApplyPay = "base64EncodedTransactionReceipt";

            public string applyPay;

            public static Pair AsKeyValues(Receipt receipt)
            {
                // No receipt or no receipt string gives null, which becomes the null third entry
                // in PayTrade.AsKeyValues.
                return receipt == null || receipt.applyPay == null
                    ? null
                    : EdnHelper.KwStrPair(KeyApplyPay, receipt.applyPay);
            }
        }
    }

    /// <summary>
    /// Prepay answer from the server: the WeChat app order uses appid to package, while Alipay and
    /// the QR window use only url.
    /// </summary>
    public class PrepayData
    {
        public const string KeyAppid = "appid";
        public const string KeyPartnerid = "partnerid";
        public const string KeyPrepayid = "prepayid";
        public const string KeyNoncestr = "noncestr";
        public const string KeyTimestamp = "timestamp";
        public const string KeySign = "sign";
        public const string KeyPackage = "package";
        public const string KeyUrl = "url";

        public string appid;

        public string partnerid;

        public string prepayid;

        public string noncestr;

        public long timestamp;

        public string sign;

        public string package;

        public string url;

        /// <summary>
        /// Requests every prepay field, whatever the channel.
        /// </summary>
        public static Edn AllKeysToPull()
        {
            return EdnHelper.KwVector(new[]
            {
                KeyAppid,
                KeyPartnerid,
                KeyPrepayid,
                KeyNoncestr,
                KeyTimestamp,
                KeySign, 
                KeyPackage, 
                KeyUrl
            });
        }
    }
}
