using Prime31;

namespace Components.Pay.AppleStore
{
    public static class AppleStoreComm
    {
        public static void Register(AppleStoreListener listener)
        {
            Unregister(listener);
#if UNITY_IOS && !UNITY_EDITOR
            StoreKitAgent.productListReceivedEvent += listener.OnGetAppleProducts;
            StoreKitAgent.purchaseSuccessfulEvent += listener.OnApplePayStart;
            StoreKitAgent.purchaseCancelledEvent += listener.OnApplePayCancel;
            StoreKitAgent.purchaseFailedEvent += listener.OnApplePayError;
            StoreKitAgent.purchaseSuccessfulEvent += listener.OnApplePaySuccess;
#endif
        }

        public static void Unregister(AppleStoreListener listener)
        {
#if UNITY_IOS && !UNITY_EDITOR
            StoreKitAgent.productListReceivedEvent -= listener.OnGetAppleProducts;
            StoreKitAgent.purchaseSuccessfulEvent -= listener.OnApplePayStart;
            StoreKitAgent.purchaseCancelledEvent -= listener.OnApplePayCancel;
            StoreKitAgent.purchaseFailedEvent -= listener.OnApplePayError;
            StoreKitAgent.purchaseSuccessfulEvent -= listener.OnApplePaySuccess;
#endif
        }

        public static void RequestProductData(string[] productIdentifiers)
        {
#if UNITY_IOS && !UNITY_EDITOR
            StoreKitBinding.requestProductData(productIdentifiers);
#endif
        }

        public static bool CanMakePayments()
        {
#if UNITY_IOS && !UNITY_EDITOR
            return StoreKitBinding.canMakePayments();
#else
            return false;
#endif
        }

        public static void FinishPendingTransaction(string transactionIdentifier)
        {
#if UNITY_IOS && !UNITY_EDITOR
            StoreKitBinding.finishPendingTransaction(transactionIdentifier);
#endif
        }

        public static void PurchaseProduct(string productIdentifier, int quantity)
        {
#if UNITY_IOS && !UNITY_EDITOR
            StoreKitBinding.purchaseProduct(productIdentifier, quantity);
#endif
        }
    }
}
