/*
 * Handles in-app purchases through Unity IAP, chiefly the ad-removal product. Init registers the
 * product and starts Unity Purchasing with this object as the store listener. The store later
 * calls OnInitialized, and Purchase needs the controller and extensions stored there before it
 * will start any transaction. When the store reports a completed "removeads" purchase,
 * ProcessPurchase turns ads off in PlayerPrefs, destroys the banner and raises OnAdsRemoved.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace GarnoNo
{
    public class PurchaseManager : MonoSingleton<PurchaseManager>, IStoreListener
    {
        /// <summary>
        /// Invoked from ProcessPurchase with the store's purchase arguments after the ad-removal
        /// purchase has been applied; skipped when nothing is subscribed.
        /// </summary>
        public UnityAction<PurchaseEventArgs> OnAdsRemoved;

        /// <summary>
        /// Set by OnInitialized and null until then, which is what IsInitialized checks.
        /// </summary>
        private IStoreController controller;
        private IExtensionProvider extensions;

        /// <summary>
        /// True while ads should be shown. It is backed by the PlayerPrefs int "RemoveAds", where 1
        /// (also the default when unset) means ads are on and 0 means they were removed.
        /// </summary>
        public bool HasAds
        {
            get
            {
                return PlayerPrefs.GetInt("RemoveAds", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("RemoveAds", value ? 1 : 0);
            }
        }

        public override void Init()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Registers the ad-removal product under the same id for Google Play and the Mac App
            // Store; the persisted HasAds flag is what keeps the effect of the purchase.
            builder.AddProduct("removeads", ProductType.Consumable, new IDs
            {
                { "removeads", GooglePlay.Name },
                { "removeads", MacAppStore.Name },
            });

            // Initialization is asynchronous: the store answers later through OnInitialized or
            // OnInitializeFailed, and until then Purchase only logs a failure.
            UnityPurchasing.Initialize(this, builder);
        }
        
        public void RemoveAds()
        {
            Purchase("removeads");
        }

        public void PurchaseVIP()
        {
            Purchase("vipsubscription");
        }
        
        /// <summary>
        /// Starts an asynchronous purchase whose result arrives later through ProcessPurchase or
        /// OnPurchaseFailed. If the store isn't initialized, or the id is unknown or not available,
        /// it only logs and returns.
        /// </summary>
        public void Purchase(string productId)
        {
            if (IsInitialized())
            {
                Product product = controller.products.WithID(productId);
                
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    controller.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("Purchase: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("Purchase FAIL. Not initialized.");
            }
        }
        
        public void RestorePurchases()
        {
            
        }
        
        /// <summary>
        /// Store callback on successful initialization; keeping both references is what makes
        /// IsInitialized true.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            this.extensions = extensions;
            
        }
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            
        }

        /// <summary>
        /// Store callback for each completed purchase. Only an ordinal, case-sensitive match on
        /// "removeads" changes state; every product returns Complete, telling the store the
        /// purchase was handled.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("Starts Here");
            Debug.Log("Id" + e.purchasedProduct.definition.id);
            Debug.Log("Currency " + e.purchasedProduct.metadata.isoCurrencyCode);
            Debug.Log("localizedPrice " + e.purchasedProduct.metadata.localizedPrice);
            Debug.Log("transactionID " + e.purchasedProduct.transactionID);
            Debug.Log("receipt " + (string.IsNullOrEmpty(e.purchasedProduct.receipt) ? "missing" : "received"));

            if (string.Equals(e.purchasedProduct.definition.id, "removeads", StringComparison.Ordinal))
            {
                HasAds = false;
                
                AdsManager.Instance.DestroyBanner();

                if (OnAdsRemoved != null)
                {
                    OnAdsRemoved(e);
                }


                var localizedPrice = e.purchasedProduct.metadata.localizedPriceString;
                var currency = e.purchasedProduct.metadata.isoCurrencyCode;

                // The receipt is a JSON object whose "Payload" string is itself JSON, so it is
                // decoded twice to reach the "json" and "signature" fields.
                var receiptDic = (Dictionary<string, object>)MiniJson.JsonDecode(e.purchasedProduct.receipt);
                
                if (receiptDic != null)
                {
                    var receipt = (string)receiptDic["Payload"];

                    var sku = e.purchasedProduct.definition.id;

                    double price;
                    // TryParse leaves price at 0 when the localized string is not a plain number,
                    // e.g. one that includes a currency symbol.
                    double.TryParse(localizedPrice, out price);

                    var purDic = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);

                    var purchaseData = (string)purDic["json"];
                    var signature = (string)purDic["signature"];
                }
            }
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
        {
            // Only PurchasingUnavailable failures are logged; every other reason is ignored.
            if (p == PurchaseFailureReason.PurchasingUnavailable)
            {
                Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", i.definition.storeSpecificId, p));
            }
        }
        
        private bool IsInitialized()
        {
            return controller != null && extensions != null;
        }
    }
}
