// Stand-in for Prime31 StoreKit (Prime31.StoreKitBinding, StoreKitAgent, StoreKitProduct, StoreKitTransaction):
// there is no App Store here, so it answers unpaid. It lists no products, cannot make payments, and fails every
// purchase (purchaseFailedEvent, on the player's thread). Only a test's own call to
// StoreKitBinding.CompletePurchaseForTest raises purchaseSuccessfulEvent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class StoreKitProduct
    {
        public string productIdentifier;
        public string title;
        public string description;
        public string price;
        public string currencySymbol;
        public string currencyCode;
        public string formattedPrice;

        public override string ToString() => $"<StoreKitProduct> ID: {productIdentifier}, title: {title}, price: {price}";
    }

    public class StoreKitTransaction
    {
        public string productIdentifier;
        public string transactionIdentifier;
        public string base64EncodedTransactionReceipt;
        public int quantity;

        public override string ToString() => $"<StoreKitTransaction> ID: {productIdentifier}, quantity: {quantity}, transactionIdentifier: {transactionIdentifier}";
    }

    public static class StoreKitAgent
    {
        public static event Action<List<StoreKitProduct>> productListReceivedEvent;
        public static event Action<StoreKitTransaction> purchaseSuccessfulEvent;
        public static event Action<string> purchaseCancelledEvent;
        public static event Action<string> purchaseFailedEvent;

        internal static void ProductListReceived(List<StoreKitProduct> products) => productListReceivedEvent?.Invoke(products);
        internal static void PurchaseSuccessful(StoreKitTransaction transaction) => purchaseSuccessfulEvent?.Invoke(transaction);
        internal static void PurchaseFailed(string error) => purchaseFailedEvent?.Invoke(error);
    }

    public static class StoreKitBinding
    {
        static readonly List<string> s_Finished = new List<string>();

        /// <summary>Transaction identifiers that the code has finished, oldest first.</summary>
        public static IReadOnlyList<string> FinishedTransactions => s_Finished;

        public static bool canMakePayments() => false;

        public static void requestProductData(string[] productIdentifiers)
        {
            EngineLoop.Post(() => StoreKitAgent.ProductListReceived(new List<StoreKitProduct>()));
        }

        public static void purchaseProduct(string productIdentifier, int quantity)
        {
            EngineLoop.Post(() => StoreKitAgent.PurchaseFailed("StoreKit is not available: no purchase was made"));
        }

        public static void finishPendingTransaction(string transactionIdentifier)
        {
            s_Finished.Add(transactionIdentifier);
        }

        /// <summary>For tests only: raises purchaseSuccessfulEvent with the test's own transaction.</summary>
        public static void CompletePurchaseForTest(StoreKitTransaction transaction) => StoreKitAgent.PurchaseSuccessful(transaction);
    }
}
