/*
 * Bridges in-app purchases to the native store plugin. Init must run before Purchase or Restore,
 * since it subscribes the store callbacks and requests data for the remove-ads product. Purchase
 * and Restore keep the caller's callback in one static field and show a wait indicator. A
 * successful purchase saves "purchased_" plus the product id as 1 and reports the id with true,
 * while a failure or cancel reports null with false. The restore outcome events only hide the
 * indicator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine;

public class BillingWrapper
{
    /// <summary>
    /// Holds only the latest caller's callback, so a second Purchase or Restore made before the
    /// first finishes replaces it.
    /// </summary>
    public static Action<string, bool> handler;

    public static void Init()
    {
        StoreKitManager.productListReceivedEvent += (List<StoreKitProduct> data) => {
        };
        StoreKitManager.productListRequestFailedEvent += (string error) => {
        };
        StoreKitBinding.requestProductData(new string[]{BackBone.settings.removeAds});
        StoreKitManager.purchaseSuccessfulEvent += (StoreKitTransaction obj) => {
            EtceteraBinding.hideActivityView();
            EncryptedPlayerPrefs.SetInt("purchased_" + obj.productIdentifier, 1);
            handler(obj.productIdentifier, true);
        };
        StoreKitManager.purchaseFailedEvent += (string obj) => {
            EtceteraBinding.hideActivityView();
            handler(null, false);
        };
        StoreKitManager.purchaseCancelledEvent += (string s) => {
            EtceteraBinding.hideActivityView();
            handler(null, false);
        };
        StoreKitManager.restoreTransactionsFailedEvent += (string obj) => {
            EtceteraBinding.hideActivityView();
        };
        StoreKitManager.restoreTransactionsFinishedEvent += () => {
            EtceteraBinding.hideActivityView();
        };
    }

    public static void Purchase(string product, bool consumable, Action<string, bool> handler)
    {
        BillingWrapper.handler = handler;
        EtceteraBinding.showBezelActivityViewWithLabel("Please wait");
        StoreKitBinding.purchaseProduct(product, 1);
    }

    public static void Restore(Action<string, bool> handler)
    {
        BillingWrapper.handler = handler;
        EtceteraBinding.showActivityView();
        StoreKitBinding.restoreCompletedTransactions();
    }

}
