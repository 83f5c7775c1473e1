/*
 * Builds EDN event maps that one client sends to another, posts them to an event collector and
 * returns the parsed result as an observable. The typed senders build a content map with type,
 * message, show duration and a button hyperlink. SendEventToOtherClient wraps that map with the
 * recipient and event type, and SendOfflineEvent appends an expiration given either as a duration
 * in milliseconds or as an absolute timestamp. SendEvent then nests all pairs under event/content
 * and posts them as EDN text.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using GameBase.Http;
using Nornerio.Bamboo;
using Nornerio.Bamboo.Network;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop.Data;
using Components.Parsers.Json;
using Robertluo;
using UnityEngine;
using Cheers;
using UniRx;

namespace Components.ServerEvent
{
    public static class ClientSendEventComm
    {
        /// <summary>
        /// used for create EdnContents for ClientSendEventComm.SendEvent
        /// </summary>
        private struct BaseEdnContents
        {
            public Edn eventType;
            public Edn eventMsg;
            public Edn showTime;
            public Edn eventInteraction;
        }

        const string Tag = "#ClientSendEventComm#";
        /// <summary>
        /// Computed once when the class is first used. The host part comes from the
        /// CLIENT_EVENT_SERVER environment variable or a loopback default, and only the path of the
        /// fixed URI is appended, so that URI's own host is dropped.
        /// </summary>
        static readonly string ApiUrl = (Environment.GetEnvironmentVariable("CLIENT_EVENT_SERVER") ?? "http://127.0.0.1") + new Uri("https://app.eventhub.example/client-event-collector").AbsolutePath;

        /// <summary>
        /// Shared by every post this class makes.
        /// </summary>
        static HttpTimeoutOption timeoutOption = new HttpTimeoutOption(TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(5));
        /// <summary>
        /// Show time for transfer-prop events only; the record and letter events use a literal 8
        /// seconds.
        /// </summary>
        static float transferEventShowTimeInSecond = 8f;

        public static IObservable<SendEventResp> SendEventToOtherClient(string toUserName, Edn sentContent)
        {
            // A zero duration is sent as expired-value 0 with the duration type.
            return SendEventToOtherClient(toUserName, sentContent, TimeSpan.Zero);
        }

        public static IObservable<SendEventResp> SendEventToOtherClient(string toUserName, Edn sentContent, TimeSpan duration)
        {
            // Every client message uses the fixed type event/message. The caller's map goes under
            // content and the recipient's identifier under to.
            return SendOfflineEvent(duration,
                new Tuple<Edn, Edn>("to".ParseKw(), Edn.NewEString(toUserName)),
                new Tuple<Edn, Edn>("type".ParseKw(), "event/message".ParseKw()),
                new Tuple<Edn, Edn>("content".ParseKw(), sentContent)
            );
        }

        public static IObservable<SendEventResp> SendEventToOtherClient(string toUserName, Edn sentContent, long validTimeStamp)
        {
            return SendOfflineEvent(validTimeStamp,
                new Tuple<Edn, Edn>("to".ParseKw(), Edn.NewEString(toUserName)),
                new Tuple<Edn, Edn>("type".ParseKw(), "event/message".ParseKw()),
                new Tuple<Edn, Edn>("content".ParseKw(), sentContent)
            );
        }

        public static IObservable<SendEventResp> SendOfflineEvent(TimeSpan duration, params Tuple<Edn, Edn>[] keyValues)
        {
            // Milliseconds are truncated to a long, which holds durations beyond int range: 30
            // days becomes 2,592,000,000 and 180 days becomes 15,552,000,000.
            return SendOfflineEvent("time.type/duration", (long)duration.TotalMilliseconds, keyValues);
        }

        public static IObservable<SendEventResp> SendOfflineEvent(long timeStamp, params Tuple<Edn, Edn>[] keyValues)
        {
            return SendOfflineEvent("time.type/absolute", timeStamp, keyValues);
        }

        /// <summary>
        /// Both public overloads funnel here. expiredType becomes a keyword such as
        /// time.type/duration, and expiredValue becomes its integer.
        /// </summary>
        private static IObservable<SendEventResp> SendOfflineEvent(string expiredType, long expiredValue, params Tuple<Edn, Edn>[] keyValues)
        {
            Edn expiration = Edn.MapOf(
                new Tuple<Edn, Edn>("expired-type".ParseKw(), expiredType.ParseKw()),
                new Tuple<Edn, Edn>("expired-value".ParseKw(), Edn.NewEInteger(expiredValue))
            );

            var expirationKv = new Tuple<Edn, Edn>("expiration".ParseKw(), expiration);

            // A null pair array becomes an array holding only the expiration. Otherwise the
            // expiration is added as the last pair, after to, type and content.
            if (keyValues == null)
            {
                keyValues = new Tuple<Edn, Edn>[] { expirationKv };
            }
            else
            {
                keyValues = keyValues.Add(expirationKv);
            }

            return SendEvent(keyValues);
        }

        /// <summary>
        /// 送出的遊戲事件內容將經由後端使用 post request 的方式轉送至別個客戶端
        /// 
        /// 客戶端如要送出事件:
        /// :to 是對方的 identifier
        /// :type 事件的類別
        /// :content 客戶端內容的 一個 Map
        /// :expiration 事件的有效期限
        /// </summary>
        public static IObservable<SendEventResp> SendEvent(params Tuple<Edn, Edn>[] keyValues)
        {
            // All pairs become one inner map under event/content, shaped like event/content → {to,
            // type, content, expiration}, which is posted as EDN text.
            Edn eventContentEdn = Edn.MapOf(
                new Tuple<Edn, Edn>("event/content".ParseKw(), Edn.MapOf(keyValues))
            );

            // The response is then parsed as JSON into SendEventResp through the Select.
            return RootTokenComm.PostEdnRequest(ApiUrl, eventContentEdn.ToString(), true, timeoutOption)
                .Select(JsonSmartParser.Parse<SendEventResp>);
        }

        public static IObservable<SendEventResp> SendTransferPropEvent(string toUserName, Property prop)
        {
            var eventMsg = $"送给您{prop.name}道具";
            // 8 seconds becomes 8000 ms for show/duration.
            var turnMs = (int)(TimeSpan.FromSeconds(transferEventShowTimeInSecond)).TotalMilliseconds;
            var hyperLink = Edn.MapOf(
                new Tuple<Edn, Edn>("hyperlink/type".ParseKw(), "hyperlink.type/prop".ParseKw()),
                new Tuple<Edn, Edn>("prop/id".ParseKw(), Edn.NewEString(prop.propId))
            );

            // The prop id goes into the button hyperlink and also into an extra event/prop-ids
            // vector, which is appended after the four base entries.
            var clientEventContents = GetClientSendEvent(
                new BaseEdnContents
                {
                    eventType = GetType("transfer-prop"),
                    eventMsg = GetMsg(eventMsg),
                    showTime = GetShowTime(turnMs),
                    eventInteraction = GetInteraction("查看", hyperLink)
                },

                new Tuple<Edn, Edn>("event/prop-ids".ParseKw(),
                    Edn.VecOf(new Edn[] { Edn.NewEString(prop.propId) })
                )
            );

            // 有效期限使用道具的有效時間
            return SendEventToOtherClient(toUserName, clientEventContents, prop.validTo);
        }

        public static IObservable<SendEventResp> SendRecordEvent(string toUserName, GameRecord.GameRecordHeader recordHeader)
        {
            var eventType = "game-record";
            // The record ID appears in the message text and again as the hyperlink's record code.
            var eventMsg = $"给您分享精彩牌局！牌局码：{recordHeader.ID}";
            var turnMs = (int)(TimeSpan.FromSeconds(8)).TotalMilliseconds;
            var hyperLink = Edn.MapOf(
                new Tuple<Edn, Edn>("hyperlink/type".ParseKw(), "hyperlink.type/record".ParseKw()),
                new Tuple<Edn, Edn>("record/record-code".ParseKw(), Edn.NewEString(recordHeader.ID))
            );

            var clientEventContents = GetClientSendEvent(
                new BaseEdnContents()
                {
                    eventType = GetType(eventType),
                    eventMsg = GetMsg(eventMsg),
                    showTime = GetShowTime(turnMs),
                    eventInteraction = GetInteraction("收藏", hyperLink)
                }
            );

            // 30天後失效
            return SendEventToOtherClient(toUserName, clientEventContents, TimeSpan.FromDays(30));
        }

        public static IObservable<SendEventResp> SendLetterEvent(string toUserName, string senderName, string textContent)
        {
            var eventMsg = $"给您送来一封信件";
            var turnMs = (int)(TimeSpan.FromSeconds(8)).TotalMilliseconds;
            // The letter's text and sender travel inside the hyperlink map rather than in the
            // event message, which stays a fixed line.
            var hyperLink = Edn.MapOf(
                new Tuple<Edn, Edn>("hyperlink/type".ParseKw(), "hyperlink.type/message-contents".ParseKw()),
                new Tuple<Edn, Edn>("message/content-text".ParseKw(), Edn.NewEString(textContent)),
                new Tuple<Edn, Edn>("message/sender-user".ParseKw(), Edn.NewEString(senderName))
            );

            var clientEventContents = GetClientSendEvent(
                new BaseEdnContents()
                {
                    eventType = GetType("letter-message"),
                    eventMsg = GetMsg(eventMsg),
                    showTime = GetShowTime(turnMs),
                    eventInteraction = GetInteraction("接收", hyperLink)
                }
            );

            // 180天後失效
            return SendEventToOtherClient(toUserName, clientEventContents, TimeSpan.FromDays(180));
        }


        private static Edn GetType(string eventType)
        {
            // The event type string becomes a keyword, for example letter-message.
            return eventType.ParseKw();
        }

        private static Edn GetMsg(string eventMsg)
        {
            return Edn.NewEString(eventMsg);
        }

        private static Edn GetShowTime(int showMs)
        {
            // Wraps the milliseconds in a map under show/duration, so 8000 gives {show/duration
            // 8000}.
            return Edn.MapOf(
                new Tuple<Edn, Edn>("show/duration".ParseKw(), Edn.NewEInteger(showMs))
            );
        }

        private static Edn GetInteraction(string btnText, Edn onInteractionHyperlink)
        {
            // The button title and the hyperlink it opens are paired in one interaction map.
            return Edn.MapOf(
                new Tuple<Edn, Edn>("interaction/title".ParseKw(), Edn.NewEString(btnText)),
                new Tuple<Edn, Edn>("interaction/on-click".ParseKw(), onInteractionHyperlink)
            );
        }

        private static Edn GetClientSendEvent(BaseEdnContents baseEdnContents, params Tuple<Edn, Edn>[] extraContents)
        {
            // The base entries come first in fixed order, followed by any extras. An empty extras
            // array adds nothing.
            return Edn.MapOf(
                new List<Tuple<Edn, Edn>>
                {
                    new Tuple<Edn, Edn>("event/type".ParseKw(), baseEdnContents.eventType),
                    new Tuple<Edn, Edn>("event/message".ParseKw(), baseEdnContents.eventMsg),
                    new Tuple<Edn, Edn>("event/show".ParseKw(), baseEdnContents.showTime),
                    new Tuple<Edn, Edn>("event/interaction".ParseKw(), baseEdnContents.eventInteraction)
                }.Concat(extraContents).ToArray()
            );
        }
    }

    public class SendEventResp
    {
        [CommField("result", null)]
        public bool result = false;
    }
}
