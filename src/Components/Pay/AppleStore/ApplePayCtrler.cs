/*
 * Drives an Apple in-app purchase as a per-product task that needs two things, the product data
 * and then a transaction, and HandleTask re-enters each time a store event supplies the missing
 * one. Init must run before any purchase so the listener gets store events, and Dispose
 * unregisters it. Products and transactions are cached in tables keyed by product id, shared by
 * all tasks. The caller's callback gets the receipt and a finish action that completes the
 * transaction and drops the cached transaction and task. In the editor, store replies are
 * simulated at once with placeholder data.
 */
using System;
using System.Collections.Generic;
using Common.Utils;
using Prime31;

namespace Components.Pay.AppleStore
{
    public class ApplePayCtrler : IDisposable
    {
        private const string TAG = "#Pay#ApplePayCtrler";

        /// <summary>
        /// finishTransaction should be called once the receipt has been handled; until then the
        /// transaction and the task stay in their tables.
        /// </summary>
        public delegate void OnPaySuccAndWaitFinish(string productId, string base64EncodedTransactionReceipt,
            Action finishTransaction);

        private AppleStoreListener appleStoreListener;
        /// <summary>
        /// Pending purchases by product id, kept until the finish action removes them; store events
        /// look tasks up here to resume them.
        /// </summary>
        private Map<string, ProductTask> taskTable = new Map<string, ProductTask>();
        private Map<string, StoreKitProduct> productTable = new Map<string, StoreKitProduct>();
        /// <summary>
        /// Transactions reported by the store, kept until finished so a task for the same product
        /// id can reuse one without buying again.
        /// </summary>
        private Map<string, StoreKitTransaction> transactionTable = new Map<string, StoreKitTransaction>();

        class ProductTask
        {
            public string appleProductId;
            public StoreKitProduct product;
            public StoreKitTransaction transaction;
            public OnPaySuccAndWaitFinish onPaySuccAndWaitFinish;
        }

        public void Init()
        {
            appleStoreListener = new AppleStoreListener
            {
                OnGetAppleProducts = OnGetAppleProducts,
                OnApplePayStart = OnApplePayStart,
                OnApplePayCancel = OnApplePayCancel,
                OnApplePayError = OnApplePayError,
                OnApplePaySuccess = OnApplePaySuccess
            };
            AppleStoreComm.Register(this.appleStoreListener);
        }

        public void Dispose()
        {
            AppleStoreComm.Unregister(this.appleStoreListener);
        }

        public void PurchaseProduct(string appleProductId, OnPaySuccAndWaitFinish onPaySuccAndWaitFinish)
        {
            var task = new ProductTask
            {
                appleProductId = appleProductId,
                onPaySuccAndWaitFinish = onPaySuccAndWaitFinish
            };
            // Stored before HandleTask so store events that arrive later can find this task by its
            // product id.
            taskTable.Assoc(appleProductId, task);
            HandleTask(task);
        }

        void OnGetAppleProducts(List<StoreKitProduct> products)
        {
            Waiting.ClearInstance();
            // Only the first product in the list that has a pending task resumes it in this
            // callback; products for other tasks are still cached for later lookups.
            var taskHandled = false;
            foreach (var product in products)
            {
                var appleProductId = product.productIdentifier;
                productTable.Assoc(appleProductId, product);
                if (taskTable.ContainsKey(appleProductId) && taskHandled == false)
                {
                    HandleTask(taskTable[appleProductId]);
                    taskHandled = true;
                }
            }
        }

        void OnApplePayStart(StoreKitTransaction transaction)
        {
            Waiting.ClearInstance();
            var appleProductId = transaction.productIdentifier;
            // Cached even when no task waits for it, so a later PurchaseProduct for the same id
            // goes straight to the receipt callback.
            transactionTable.Assoc(appleProductId, transaction);
            if (taskTable.ContainsKey(appleProductId))
            {
                HandleTask(taskTable[appleProductId]);
            }
        }

        /// <summary>
        /// Cancel and error only close the indicator and show the message; the task stays in
        /// taskTable.
        /// </summary>
        void OnApplePayCancel(string info)
        {
            Waiting.ClearInstance();
            MessageBox.BadServerRespTips(info);
        }

        void OnApplePayError(string info)
        {
            Waiting.ClearInstance();
            MessageBox.BadServerRespTips(info);
        }

        void OnApplePaySuccess(StoreKitTransaction transaction)
        {
        }

        private void HandleTask(ProductTask task)
        {
            // Step one: resolve product data, from the cache or by asking the store and returning
            // until OnGetAppleProducts calls back in.
            if (task.product == null)
            {
                if (productTable.ContainsKey(task.appleProductId))
                {
                    task.product = productTable[task.appleProductId];
                }
                else
                {
                    // The indicator is cleared by whichever store callback arrives next.
                    Waiting.CreateInstance("查询AppleStore商品中");
                    AppleStoreComm.RequestProductData(new[] {task.appleProductId});
                    if (FeatureConfig.IsInEditor)
                    {
                        // In the editor this call re-enters HandleTask synchronously and runs the
                        // rest of the purchase; the return below then ends only this outer call.
                        OnGetAppleProducts(new List<StoreKitProduct>()
                        {
                            new StoreKitProduct()
                            {
                                productIdentifier = task.appleProductId,
                            }
                        });
                    }

                    return;
                }
            }

            // Step two: resolve a transaction, from the cache or by starting a purchase of
            // quantity 1 and waiting for OnApplePayStart.
            if (task.transaction == null)
            {
                if (transactionTable.ContainsKey(task.appleProductId))
                {
                    task.transaction = transactionTable[task.appleProductId];
                }
                else
                {
                    Waiting.CreateInstance("调用AppleStore中");
                    AppleStoreComm.PurchaseProduct(task.appleProductId, 1);
                    if (FeatureConfig.IsInEditor)
                    {
                        OnApplePayStart(new StoreKitTransaction()
                        {
                            productIdentifier = task.appleProductId,
                            quantity = 1,
                            base64EncodedTransactionReceipt = "testReceipt",
                            transactionIdentifier = "testId"
                        });
                    }

                    return;
                }
            }

            // Both pieces are present; the transaction's product id and receipt go to the caller
            // with the finish action.
            task.onPaySuccAndWaitFinish(task.transaction.productIdentifier,
                task.transaction.base64EncodedTransactionReceipt, () =>
                {
                    AppleStoreComm.FinishPendingTransaction(task.transaction.transactionIdentifier);
                    // The transaction was looked up by the task's product id, so both removals use
                    // the same key.
                    transactionTable.Dissoc(task.transaction.productIdentifier);
                    taskTable.Dissoc(task.appleProductId);
                });
        }
    }
}
