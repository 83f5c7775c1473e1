/*
 * Starts an Alipay payment on Android by calling a static Java method with the order URL. The
 * result comes back later as a JSON string to OnAliPayCallback. Success or failure is published as
 * a PaymentFinishMsg on the "store" event channel, and so is an exception raised while calling the
 * SDK.
 */
using System;
using UnityEngine;

namespace Generic.Store
{
    public class AliPay : MonoBehaviour, IPayMethod
    {
        private class PaymentResponse 
        {
            public string errCode;
            public string errStr;
            public string extData;
            
            // 翻译成api的错误描述
            public string translateErrorCode()
            {
                // A successful payment has no error text, so the message carries an empty string.
                if (isSuccess())
                {
                    return string.Empty;
                }
                else
                {
                    if (!string.IsNullOrEmpty(errStr))
                    {
                        return errStr;
                    }
                    else
                    {
                        return "未知错误";
                    }
                }
            }

            public bool isSuccess()
            {
                // Only the code "9000" counts as success; every other code, including a missing
                // one, is a failure.
                return errCode == "9000";
            }
        }

        public bool SupportPayType(PayType payType)
        {
            return payType == PayType.ali_app;
        }
        
        public void Pay(IOrder order)
        {
            // Only AliOrder carries the url the SDK needs; any other IOrder is logged and ignored,
            // and no message is pushed.
            AliOrder aliOrder = order as AliOrder;
            if (aliOrder == null)
            {
                DebugWrapper.LogError("order is null or type not match.");
                return;
            }

            try
            {
                using (AndroidJavaClass cls = new AndroidJavaClass("com.prideria.pdk3D.aliapi.AliPayActivity"))
                {
                    {// 调用SDK
                        // Passes this GameObject's name and the callback method name so that the
                        // result can be routed back to OnAliPayCallback.
                        cls.CallStatic<bool>("onReq", aliOrder.url, this.name, "OnAliPayCallback");
                    }
                }
            }
            catch (Exception e)
            {
                DebugWrapper.LogError("invoke ali sdk error:" + e.Message);
                GameBase.EventDispatcher.Instance.PushMsg("store",
                    new PaymentFinishMsg {Success = false, Error = "支付宝SDK异常"});
            }
        }

        
        private void OnAliPayCallback(string jsonRet)
        {
            PaymentResponse resp = JsonUtility.FromJson<PaymentResponse>(jsonRet);
            GameBase.EventDispatcher.Instance.PushMsg("store",
                new PaymentFinishMsg {Success = resp.isSuccess(), Error = resp.translateErrorCode()});
        }
    }

    public class AliOrder : IOrder
    {
        public string orderid { get; set; }
        public string bussinessid { get; set; }
        public string url;
    }
}
