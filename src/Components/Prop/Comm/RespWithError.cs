/*
 * Wraps a server response. The reason and error-msg fields describe a failure, and the payload of
 * type T is parsed from the same JSON object. SafeParse turns a raw string into JSON and hands it
 * to ParseJson, which catches parse exceptions and records their message in errorMsg. HasError,
 * HasServerError and ErrorMsg then read errorReason and errorMsg, with SERVER_ERROR serving as the
 * field's default reason.
 */
using System;
using Components.Parsers.Json;
using Nornerio.Bamboo.Parsers;
using Nornerio.Bamboo.Prop;
using Nornerio.Bamboo.Prop.Data;
using LitJson;
using UnityEngine;

namespace Components.Prop.Comm
{
    /// <summary>
    ///     An generic structure containing a data payload for a specified type (T)
    ///     in addition to error information.
    /// </summary>
    [Obsolete("改用ErrorRespException")]
    [Serializable]
    public class RespWithError<T>
    {
        //the type of error
        [CommField("reason", ErrorReason.SERVER_ERROR)]
        public ErrorReason errorReason;

        //the payload data
        public T respData;

        [CommField("error-msg")]
        public string errorMsg;

        /// <summary>
        /// Because SERVER_ERROR is the default, it counts as an error only when errorMsg is
        /// non-empty. For example, SERVER_ERROR with an empty message gives false, while
        /// GEM_NOT_ENOUGH gives true whatever the message.
        /// </summary>
        public bool HasError => errorReason != ErrorReason.SERVER_ERROR || !string.IsNullOrEmpty(errorMsg);

        /// <summary>
        /// True only when the default reason is paired with a message. This includes any failed
        /// parse that left errorReason unchanged.
        /// </summary>
        public bool HasServerError => errorReason == ErrorReason.SERVER_ERROR && !string.IsNullOrEmpty(errorMsg);

        /// <summary>
        /// Maps errorReason to fixed user-facing text; the errorMsg text itself is never returned.
        /// For SERVER_ERROR it returns null when HasError is false, so null means there is no
        /// error.
        /// </summary>
        public string ErrorMsg
        {
            get
            {
                switch (errorReason)
                {
                    case ErrorReason.SERVER_ERROR:
                        if (!HasError)
                            return null;
                        return "异常错误";
                    case ErrorReason.USER_INFO_ERROR:
                        return "用户信息异常";
                    case ErrorReason.USER_LOCKED:
                        return "用户被锁定";
                    case ErrorReason.PROP_NOT_EXIST:
                        return "该道具不存在";
                    case ErrorReason.PROP_OWNED_BY_OTHER:
                        return "该道具属于他人";
                    case ErrorReason.WRONG_USE_TIME:
                        return "该道具使用时机不对";
                    case ErrorReason.ADDRESS_ERROR:
                        return "地址信息异常";
                    case ErrorReason.PROP_OFF_SHELF:
                        return "该道具已下架";
                    case ErrorReason.BALANCE_NOT_ENOUGH:
                        return "您的余额不足";
                    case ErrorReason.GEM_NOT_ENOUGH:
                        return "您的宝石不足";
                    case ErrorReason.ALREADY_OWNED:
                        return "您已拥有同类道具";
                    case ErrorReason.PROP_TAKEN_BY_OTHER:
                        return "该道具已被他人领走";
                    case ErrorReason.CANNOT_ACCEPT_GIFT:
                        return "您不能接受该道具的赠送";
                    case ErrorReason.TRADE_ERROR:
                        return "交易错误";
                    case ErrorReason.TRADE_NOT_EXIST:
                        return "交易不存在";
                    case ErrorReason.TRADE_NOT_PAID:
                        return "交易未完成支付";
                    case ErrorReason.VERIFY_FAILED:
                        return "验证失败";
                    case ErrorReason.CASH_NOT_SUPPORTED:
                        return "该道具不支持现金购买";
                    case ErrorReason.UNKNOWN:
                        return "未知异常";
                    default:
                        return "服务器异常";
                }
            }
        }

        /// <summary>
        /// Malformed JSON yields an instance whose error message is set instead of throwing.
        /// </summary>
        public static RespWithError<T> SafeParse(string respStr)
        {
            JsonData jsonData;
            try
            {
                jsonData = LitJson.JsonMapper.ToObject(respStr);
            }
            catch (Exception e)
            {
                DebugWrapper.LogErrorFormat("Parse error:{0}\n{1}", e.Message, e.StackTrace);
                return new RespWithError<T> { errorMsg = e.Message };
            }
            // JsonSmartParser.Parser reads the envelope fields.
            return ParseJson(JsonSmartParser.Parser, jsonData);
        }

        /// <summary>
        /// Returns an instance with the exception message set if parsing fails, so a failed parse
        /// reads as an error.
        /// </summary>
        public static RespWithError<T> ParseJson(Nornerio.Bamboo.Parsers.JsonParser.Parser parser, JsonData jsonData)
        {
            // Created up front so the catch block has an instance to annotate when the first Parse
            // throws before the assignment.
            var result = new RespWithError<T>();

            try
            {
                result = parser.Parse<RespWithError<T>>(jsonData);
                // The payload is parsed from the whole JSON object, so T's fields sit alongside
                // reason and error-msg. If this line throws, the reason already parsed is kept.
                result.respData = JsonSmartParser.Parse<T>(jsonData);
            }
            catch (Exception e)
            {
                DebugWrapper.LogErrorFormat("Parse error:{0}\n{1}", e.Message, e.StackTrace);
                // result is null only when Parse returned null and the next line then threw on
                // respData. The replacement gives errorMsg somewhere to go.
                if (result == null)
                    result = new RespWithError<T>();
                result.errorMsg = e.Message;
            }

            return result;
        }
    }
}
