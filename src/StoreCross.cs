/*
 * Wraps Unity IAP for a list of products. Init registers them and starts initialization once, and
 * OnInitialized keeps the store controller and raises onInitialized. Purchases begun with
 * OnPurchaseClicked come back through ProcessPurchase. There the receipt is validated locally with
 * CrossPlatformValidator, and onPurchaseComplete is raised only when validation does not throw. As
 * a plain class rather than a MonoBehaviour, it is created and kept alive by its owner.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;

public class StoreCross : IStoreListener
{
    [Serializable]
    public class ProductData
    {
        public string id;
        public ProductType productType;
    }

    public event Action<PurchaseEventArgs> onPurchaseComplete;

    public event Action<ProductCollection> onInitialized;

    private IStoreController controller;

    /// <summary>
    /// Each call builds a new configuration, but Initialize runs only while no controller is
    /// stored, so calls after a successful start do not re-register products.
    /// </summary>
    public void Init(List<ProductData> products)
    {
		// StandardPurchasingModule supplies the platform store that the configuration targets.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var product in products)
        {
            builder.AddProduct(product.id, product.productType);
        }

        if(controller==null)
            UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        this.controller = controller;
        onInitialized(controller.products);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitialized: NOT PASS " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        bool validPurchase = true; // Presume valid for platforms with no R.V.

       
        // The validator is built from both stores' tangle data and the app identifier, which
        // Validate checks the receipt against.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);

            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            // A receipt that fails validation throws IAPSecurityException, which skips both the
            // unlock logs and the event.
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            // Unlock the appropriate content here.
            Debug.Log("COMPRA EXITOSA!!!");
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", e.purchasedProduct.definition.id));
            onPurchaseComplete(e);
        }

        // Complete is returned whether or not the receipt validated, which tells Unity IAP the
        // transaction is finished in both cases.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log(p);
        switch (p)
        {
            case PurchaseFailureReason.UserCancelled:
                break;

            case PurchaseFailureReason.ProductUnavailable:
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                break;
            case PurchaseFailureReason.PurchasingUnavailable:
                break;
            case PurchaseFailureReason.PaymentDeclined:
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                break;
            case PurchaseFailureReason.SignatureInvalid:
                break;
            case PurchaseFailureReason.Unknown:
                break;
        }
    }

    /// <summary>
    /// Requires a finished initialization, since controller is set only in OnInitialized.
    /// </summary>
    public void OnPurchaseClicked(string productId)
    {
        controller.InitiatePurchase(productId);
    }



    /// <summary>
    /// Logs the localized title, description and price string of every product the controller
    /// knows; this needs initialization first.
    /// </summary>
    public void BrowsingProductMetadata()
    {
        foreach (var item in controller.products.all)
        {
            Debug.Log(item.metadata.localizedTitle);
            Debug.Log(item.metadata.localizedDescription);
            Debug.Log(item.metadata.localizedPriceString);
        }
    }

    /// <summary>
    /// Validates without a try/catch, so an IAPSecurityException from Validate reaches the caller.
    /// For each receipt it also logs the Google Play or Apple specific fields, depending on which
    /// type the receipt casts to.
    /// </summary>
    public void RecipeValid(PurchaseEventArgs e, CrossPlatformValidator validator)
    {
        // On Google Play, result has a single product ID.
        // On Apple stores, receipts contain multiple products.
        var result = validator.Validate(e.purchasedProduct.receipt);
        // For informational purposes, we list the receipt(s)
        Debug.Log("Receipt is valid. Contents:");
        foreach (IPurchaseReceipt productReceipt in result)
        {
            Debug.Log(productReceipt.productID);
            Debug.Log(productReceipt.purchaseDate);
            Debug.Log(productReceipt.transactionID);

            GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
            if (null != google)
            {
                Debug.Log(google.transactionID);
                Debug.Log(google.purchaseState);
                Debug.Log(google.purchaseToken);
            }

            AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
            if (null != apple)
            {
                Debug.Log(apple.originalTransactionIdentifier);
                Debug.Log(apple.subscriptionExpirationDate);
                Debug.Log(apple.cancellationDate);
                Debug.Log(apple.quantity);
            }
        }
    }
}
