using System;
using System.Diagnostics;
using GameAnalyticsSDK;
using Object = System.Object;

namespace Generic.Store
{
    /// <summary>
    /// Sends new-store analytics to GameAnalytics. Events are named as colon-separated paths from
    /// the action and its arguments. Resource events record currency received from a purchase.
    /// Timing is done in pairs: BeginNewStoreApi returns a record that must be passed to
    /// EndNewStoreApi.
    /// </summary>
    public class GAImportNewStore : GAImportBase
    {
        const string RECHARGE_CATEGORY = "voucher";

        const string NEW_STORE_API_PROGRESS_CATEGORY = "ApiConsumeTime:NewStoreAPI:progress";
        
        const string NEW_STORE_API_DURATION_CATEGORY = "ApiConsumeTime:NewStoreAPI:duration";
        
        /// <summary>
        /// Hides the base method with the same name, so calls in this class go straight to
        /// GADesignEvent.
        /// </summary>
        protected new static void NewDesignEvent(string eventName, float eventValue = 0)
        {
            GADesignEvent(eventName, eventValue);
        }
        
        public static void StartRechargeScene()
        {
            NewDesignEvent("NewStore:StartRechargeStoreScene");
        }

        public static void StartIap(string productId)
        {
            NewDesignEvent(string.Format("NewStore:StartIap:{0}", productId));
        }

        public static void Iap(string productId, float price)
        {
            NewDesignEvent(string.Format("NewStore:Iap:{0}", productId), price);
        }

        public static void GetOrderCancel(string productName)
        {
            NewDesignEvent(string.Format("NewStore:GetOrder:Cancel:{0}", productName));
        }

        public static void GetOrderStart(PayType payType, string productName)
        {
            NewDesignEvent(string.Format("NewStore:GetOrder:Start:{0}:{1}", payType, productName));
        }

        public static void GetOrderFail(string productName, string error)
        {
            NewDesignEvent(string.Format("NewStore:GetOrder:Fail:{0}:{1}", productName, error));
        }

        public static void PaymentFinish(PayType payType, string productName, bool success)
        {
            // Success appears before the product name. For example, (ali_app, "Gems", true)
            // becomes "NewStore:Payment:ali_app:True:Gems", since the enum and the bool format as
            // their names.
            NewDesignEvent(string.Format("NewStore:Payment:{0}:{1}:{2}", payType, success, productName));
        }

        public static void BuyFinish(string productName, bool success)
        {
            NewDesignEvent(string.Format("NewStore:Buy:{0}:{1}", success, productName));
        }
        
        public static void SelectProduct(string productName)
        {
            NewDesignEvent(string.Format("NewStore:SelectProduct:{0}", productName));
        }

        public static void DeliverWuXing(long amount, string productId)
        {
            // Item type "gold" is paired with currency wx here, while DeliverCoin uses the voucher
            // category with currency gold; analytics queries must use these pairs as they stand.
            GAResourceEvent(GAResourceFlowType.Source, "gold", productId,amount, ResourceCurrency.wx);
        }
        
        
        public static void DeliverCoin(long amount, string productId)
        {
            GAResourceEvent(GAResourceFlowType.Source, RECHARGE_CATEGORY, productId,amount, ResourceCurrency.gold);
        }
        
        public static void iOSPurchaseWuXing(long amount, string productId)
        {
            GAResourceEvent(GAResourceFlowType.Source, RECHARGE_CATEGORY, productId,amount, ResourceCurrency.wx);
        }

        public static void Purchase(PayType payType, double price)
        {
            // The price is formatted with two decimals in the current culture, so 6 becomes
            // "6.00".
            RecordDesignEvent(new String[] { RECHARGE_CATEGORY, PayTypeToString(payType), price.ToString("F2") });
        }
        
        public static void SelectRechargeProduct(double price)
        {
            RecordDesignEvent(new String[] { RECHARGE_CATEGORY, "item", price.ToString("F2") });
        }
        
        public static void VisitRechargeWebsite()
        {
            RecordDesignEvent(new String[] { RECHARGE_CATEGORY, "h5voucher" });
        }

        public static void SelectConvertProduct(long coinPrice)
        {
            // The coin price is a whole number and is written without decimals.
            RecordDesignEvent(new String[] { RECHARGE_CATEGORY, "change", coinPrice.ToString() });
        }

        public static void Exit()
        {
            RecordDesignEvent(new String[] { RECHARGE_CATEGORY, "return" });
        }

        public static ApiConsumeTimeRecord BeginNewStoreApi(string apiName)
        {
             RecordDesignEvent( new String[] { NEW_STORE_API_PROGRESS_CATEGORY, "start", apiName });
             // The stopwatch starts after the start event is recorded and is carried in the
             // returned record until EndNewStoreApi.
             return new ApiConsumeTimeRecord(apiName, Stopwatch.StartNew());
        }

        public static void EndNewStoreApi(ApiConsumeTimeRecord newStoreApiRecord)
        {
            RecordDesignEvent( new String[] {NEW_STORE_API_PROGRESS_CATEGORY, "stop", newStoreApiRecord.apiName});
            newStoreApiRecord.stopWatch.Stop();
             // Elapsed milliseconds are the event value; for example, a call that took 350 ms is
             // recorded as 350 under the duration category and the API name.
             RecordDesignEvent( newStoreApiRecord.stopWatch.ElapsedMilliseconds,
                 new String[] { NEW_STORE_API_DURATION_CATEGORY, newStoreApiRecord.apiName });
        }
    }
}
