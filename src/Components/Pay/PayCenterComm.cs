/*
 * Wraps three pay center requests: channel query, prepay creation and trade finish. Each one is a
 * static Pull that builds an EDN pull payload, posts it to one base URL and parses the JSON reply
 * into the matching response class. Each response field carries a CommField key, and the same key
 * constants feed the pull selector, so the request asks for the fields the parser fills. The
 * channel query posts through ObservableHttp directly, while the two trade calls go through
 * RootTokenComm. The Result enum maps the pay center's status keywords to values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;
using Components.Parsers.EDN;
using Components.Parsers.Json;
using Components.UI.Modal;
using GameBase;
using GameBase.Http;
using UniRx;

namespace Components.Pay
{
    /// <summary>
    /// 与支付中心通讯
    /// </summary>
    public static class PayCenterComm
    {
        private const string TAG = "#PayCenterComm#";
        
        /// <summary>
        /// The base comes from the PAY_CENTER_SERVER environment variable or a local default, and
        /// only the path part of the fixed URI is appended to it.
        /// </summary>
        private static readonly string url = (Environment.GetEnvironmentVariable("PAY_CENTER_SERVER") ?? "http://127.0.0.1") + new Uri("https://pay-center.example/pay-center/").AbsolutePath;

        /// <summary>
        /// 支付中心结果返回错误码
        /// </summary>
        public enum Result
        {
            /// <summary>
            /// As the first member, this is the value of any Result field left at its default, such
            /// as RespFinishTrade.result before parsing.
            /// </summary>
            unknow,

            [CommField("ok")] ok,

            /// <summary>
            /// 交易不存在
            /// </summary>
            [CommField("trade-not-exist")] tradeNotExist,

            /// <summary>
            /// 验证超时
            /// </summary>
            [CommField("verify-time-out")] verifyTimeOut,

            /// <summary>
            /// 验证失败
            /// </summary>
            [CommField("verify-fail")] verifyFail,

            /// <summary>
            /// 收据重复
            /// </summary>
            [CommField("receipt-repeat")] receiptRepeat,
        }
        
        /// <summary>
        /// 支付中心结果返回
        /// </summary>
        public class RespQueryChannels
        {
            private const string KeyChannels = "channels";

            [CommField(KeyChannels)]
            public PayChannel[] channels = default;


            /// <summary>
            /// 封装请求
            /// </summary>
            public static IObservable<RespQueryChannels> Pull()
            {
                // The selector is generated from this class's CommField keys, and no parameter
                // pairs are sent.
                var reqString = Parsers.EDN.Pull.Payload.Create("channels/query"
                    , EdnHelper.GeneratePullStr<RespQueryChannels>(false), Array.Empty<Pair>());

                // Posts with an EDN content header and a JSON return header, then parses each
                // reply into a RespQueryChannels.
                return ObservableHttp.Post(url, reqString, true, null,
                        ObservableHttp.ednContentHeader, ObservableHttp.jsonReturnHeader)
                    .Select(JsonSmartParser.Parse<RespQueryChannels>);
            }
        }

        /// <summary>
        /// 创建预支付
        /// </summary>
        public class RespCreatePrepay
        {

            private const string KeyPrepay = "prepay";

            [CommField(KeyPrepay)]
            public PrepayData prepay = default;


            /// <summary>
            /// QRCodeSize is only sent for the aliScan channel.
            /// </summary>
            public static IObservable<RespCreatePrepay> Pull(PayTrade trade, int QRCodeSize = 128)
            {
                // For aliScan, two qr pairs are added: a mode and a width equal to QRCodeSize,
                // which is 128 by default. Other channels add no pairs.
                var qrPairsStr = trade.payChannel != PayChannel.aliScan ? 
                Enumerable.Empty<Pair>() : new List<Pair>()
                {
                    new Pair(Robertluo.Edn.Kw("qr", "mode"), Robertluo.Edn.NewEString("4")),
                    new Pair(Robertluo.Edn.Kw("qr", "width"), Robertluo.Edn.NewEInteger(QRCodeSize))
                }
                ;

                // Asks for the prepay map with every PrepayData key. The parameters are the
                // trade's key values followed by any qr pairs.
                var reqString =
                    Parsers.EDN.Pull.Payload.Create("prepay/create"
                        , EdnHelper.Vector(EdnHelper.KwMap(KeyPrepay,
                            PrepayData.AllKeysToPull())), PayTrade.AsKeyValues(trade).Concat(qrPairsStr));

                return RootTokenComm.PostEdnRequest(url, reqString, true, null)
                    .Select(JsonSmartParser.Parse<RespCreatePrepay>);
            }
        }

        /// <summary>
        /// 支付完成确认返回
        /// </summary>
        public class RespFinishTrade
        {

            private const string KeyResult = "result";
            private const string KeyMsg = "msg";

            [CommField(KeyResult)]
            public Result result = default;

            [CommField(KeyMsg)]
            public string msg = default;

            /// <summary>
            /// A fixed keyword pair that is appended to every finish request.
            /// </summary>
            private static readonly Pair companyPair =
                new Pair(Robertluo.Edn.Kw("trade", "company"), Robertluo.Edn.Kw("company", "flhs"));

            public static IObservable<RespFinishTrade> Pull(PayTrade trade)
            {
                // Requests only result and msg; the parameters are the trade's key values plus the
                // company pair.
                var reqString = Parsers.EDN.Pull.Payload.Create("trade/finish"
                    , EdnHelper.KwVector(KeyResult ,KeyMsg), PayTrade.AsKeyValues(trade).Append(companyPair));

                return RootTokenComm.PostEdnRequest(url, reqString, true, null)
                    .Select(JsonSmartParser.Parse<RespFinishTrade>);
            }
        }
    }
}
