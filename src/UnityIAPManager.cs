/*
 * Registers every shop table product with Unity IAP using its Android product id and type, and
 * keeps the store controller once initialization succeeds. A purchase validates the receipt
 * locally, confirms it with the store, and sends the shop key and receipt to the game server. A
 * duplicate-transaction failure also sends the receipt. One in-progress flag blocks overlapping
 * purchases, and the last clicked shop key is the one reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
using UnityEngine.Advertisements;

public class UnityIAPManager : SingletonGameObject<UnityIAPManager>, IStoreListener
{
    static string kProductIDConsumable = "consumable";
    static string kProductIDNonConsumable = "nonconsumable";
    static string kProductIDSubscription = "subscription";

    private IStoreController _controller;
    private IExtensionProvider _extensions;
    /// <summary>
    /// Only updated for product ids already present; OnPurchaseListCallback never adds entries.
    /// </summary>
    private Dictionary<string, string> shopKeyList = new Dictionary<string, string>();
    private HashSet<string> m_PendingProducts = new HashSet<string>();
    private IUnityChannelExtensions m_UnityChannelExtensions; // UnityChannel's Extensions. Required.
    bool m_PurchaseInProgress;
    private int clientShopKey;

    /// <summary>
    /// Reads the store's localized price string, so it depends on _controller having been set by
    /// OnInitialized.
    /// </summary>
    public string ShopPriceData(string pid)
    {
        return _controller.products.WithID(pid).metadata.localizedPriceString;
    }

    public void Initialize()
    {
        var module = StandardPurchasingModule.Instance();

        var builder = ConfigurationBuilder.Instance(module);

        foreach (var item in DataLoader.t_shop.Data)
        {
            // The ProductType column is cast straight to Unity's ProductType enum, so table values
            // must follow its numbering.
            builder.AddProduct(item.Value.AndroidPID, (ProductType)item.Value.ProductType);
        }

        UnityPurchasing.Initialize(this, builder);
    }

    private bool isInitialized()
    {
        return _controller != null && _extensions != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _controller = controller;
        _extensions = extensions;
        m_UnityChannelExtensions = extensions.GetExtension<IUnityChannelExtensions>();
    }

    public void OnPurchaseListCallback(string productID, string price)
    {
        if (shopKeyList.ContainsKey(productID))
        {
            shopKeyList[productID] = price;
        }
    }

    public void PurchaseButtonClick(string productID, int shopKey)
    {
        // Stored before the in-progress check, so a click during a purchase replaces the key that
        // the running purchase will report.
        clientShopKey = shopKey;
        if (m_PurchaseInProgress)
        {
            return;
        }

        if (_controller == null)
        {
            return;
        }

        var requestingProduct = _controller.products.WithID(productID);
        if (requestingProduct == null)
        {
            return;
        }

        // Cleared again on confirmation, on purchase failure or on initialization failure.
        m_PurchaseInProgress = true;
        _controller.InitiatePurchase(requestingProduct);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        m_PurchaseInProgress = false;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        bool validPurchase = true;

        // Receipts are checked against the Google Play and Apple tangle data and the app
        // identifier, and a validation exception marks the purchase invalid.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);
            foreach (IPurchaseReceipt receipt in result)
            {
            }
        }
        catch (IAPSecurityException)
        {
            validPurchase = false;
        }

        // Invalid receipts are neither confirmed nor reported, but Complete is still returned to
        // the store.
        if (validPurchase)
        {
            if (String.Equals(e.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
            {
            }
            ConfirmPendingPurchase(e.purchasedProduct);
        }

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Works like ConfirmPendingPurchase but waits 5 seconds first and reports to the server
    /// without checking the login state.
    /// </summary>
    IEnumerator ConfirmPendingPurchaseAfterDelay(Product p)
    {
        m_PendingProducts.Add(p.definition.id);
        yield return new WaitForSeconds(5);
        _controller.ConfirmPendingPurchase(p);
        m_PendingProducts.Remove(p.definition.id);
        m_PurchaseInProgress = false;

        SingletonGameObject<ProtocolManager>.Instance.ReqInAppPurchase(clientShopKey, p.receipt);
    }

    private void ConfirmPendingPurchase(Product p)
    {
        // We flag this product as pending and then tell Unity IAP that we
        // are done with the purchase transaction.
        m_PendingProducts.Add(p.definition.id);
        _controller.ConfirmPendingPurchase(p);
        m_PendingProducts.Remove(p.definition.id);
        m_PurchaseInProgress = false;

        // Without a user key and token the purchase is confirmed with the store but not sent to
        // the server.
        if (UserInfo.UserKey <= 0 || string.IsNullOrEmpty(UserInfo.UserToken))
        {
            return;
        }

        SingletonGameObject<ProtocolManager>.Instance.ReqInAppPurchase(clientShopKey, p.receipt);
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        m_PurchaseInProgress = false;
        // Other failure reasons only clear the in-progress flag.
        if (p == PurchaseFailureReason.DuplicateTransaction)
        {
            SingletonGameObject<ProtocolManager>.Instance.ReqInAppPurchase(clientShopKey, i.receipt);
        }
    }

    // Restore purchases
    // For IOS
    public void restorePurchases()
    {
        if (!isInitialized())
        {
            return;
        }

        // Only Apple platforms restore, showing popup 52 with type 1 on success and 51 on failure;
        // on other platforms nothing happens.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            var apple = _extensions.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) =>
            {
                if (result)
                {
                    SingletonGameObject<UIManager>.Instance.OpenPopup(52,1);
                }
                else
                {
                    SingletonGameObject<UIManager>.Instance.OpenPopup(51);
                }
            });
        }
    }
}
