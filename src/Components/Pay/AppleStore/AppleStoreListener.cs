/*
 * Holds the callbacks that AppleStoreComm attaches to the StoreKit events for product lists,
 * purchase start, cancel, failure and success.
 */
using System.Collections.Generic;
using Prime31;

namespace Components.Pay.AppleStore
{
    public class AppleStoreListener
    {
        public System.Action<List<StoreKitProduct>> OnGetAppleProducts;

        public System.Action<StoreKitTransaction> OnApplePayStart;

        public System.Action<string> OnApplePayCancel;

        public System.Action<string> OnApplePayError;

        public System.Action<StoreKitTransaction> OnApplePaySuccess;
    }
}
