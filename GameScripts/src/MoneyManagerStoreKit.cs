/*
 * Connects the purchase interface to iOS StoreKit through the StoreKitManager component and
 * StoreKitBinding calls. Init completes the product map for the build variant, prefixes each
 * relative ID with the bundle ID, subscribes to the manager's static events and requests product
 * data; only the product list reply sets isInitialized. Ownership is not tracked as purchases
 * happen: GetPurchasedProducts rebuilds the list from the transactions StoreKit has saved.
 * Failures and cancellations report IAPProduct.None because their events carry no product.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls methods from StoreKit DLL.
/// </summary>
public class MoneyManagerStoreKit : IMoneyManager
{
    private bool isInitialized = false;

    /// <summary>
    /// Holds only the currency products until Init adds the pack unlocks.
    /// </summary>
    private Dictionary<IAPProduct, string> products;
    private MoneyManagerProductList productList;

    private List<IAPProduct> purchasedProducts;

    public MoneyManagerStoreKit()
    {
        // The values start with '.' so that MakeProductIdsUnique can prefix them with the bundle
        // ID.
        this.products = new Dictionary<IAPProduct, string>()
        {
			{ IAPProduct.CurrencyDoubler, ".currency.doubler" },
			{ IAPProduct.CurrencyTier1, ".currency.tier1" },
			{ IAPProduct.CurrencyTier2, ".currency.tier2" },
			{ IAPProduct.CurrencyTier3, ".currency.tier3" },
			{ IAPProduct.CurrencyTier4, ".currency.tier4" },
        };

    }

    #region IMoneyManager
    public event Action<IAPProduct> PurchaseSucceeded;
    public event Action<IAPProduct> PurchaseFailed;

    public event Action PurchasesRestoreSucceeded;
    public event Action PurchasesRestoreFailed;

    public void Init()
    {
        GameObject iosManager = new GameObject("StoreKitManager");
        iosManager.transform.parent = Managers.instance.transform;
        iosManager.AddComponent<StoreKitManager>();

        // Non-consumables can be only bought once and are always available after that.
		if(BuildSettings.BuildVariant != HVBuildVariant.Lite){
	        // Full builds add every pack. Lite builds also add GameUnlock and leave out
	        // UltimateBagger. Init must run only once per instance, because Add throws for keys
	        // already present.
	        products.Add(IAPProduct.Rampage, ".packunlock.rampage");
	        products.Add(IAPProduct.Puzzle, ".packunlock.puzzle");
	        products.Add(IAPProduct.Frankenfizzy, ".packunlock.frankenfizzy");
	        products.Add(IAPProduct.UltimateBagger, ".packunlock.ultimatebagger");
	        products.Add(IAPProduct.EndlessRampage, ".packunlock.endlessrampage");
	        products.Add(IAPProduct.PowerSurge, ".packunlock.powersurge");
	        products.Add(IAPProduct.BalancedBreakfast, ".packunlock.bb");
	        products.Add(IAPProduct.FoodFight, ".packunlock.foodfight");
		}
		else{
			products.Add(IAPProduct.GameUnlock, ".gameunlock");
			products.Add(IAPProduct.Rampage, ".packunlock.rampage");
			products.Add(IAPProduct.Puzzle, ".packunlock.puzzle");
			products.Add(IAPProduct.Frankenfizzy, ".packunlock.frankenfizzy");
			products.Add(IAPProduct.EndlessRampage, ".packunlock.endlessrampage");
			products.Add(IAPProduct.PowerSurge, ".packunlock.powersurge");
			products.Add(IAPProduct.BalancedBreakfast, ".packunlock.bb");
			products.Add(IAPProduct.FoodFight, ".packunlock.foodfight");
		}

        // Must run before productList is created, since the list keeps the dictionary it is given.
        MakeProductIdsUnique();

        productList = new MoneyManagerProductList(products);

        StoreKitManager.productListReceivedEvent += this.OnProductListReceived;
        StoreKitManager.productListRequestFailedEvent += this.OnProductListRequestFailed;
        StoreKitManager.purchaseSuccessfulEvent += this.OnPurchaseSucceeded;
        StoreKitManager.purchaseFailedEvent += this.OnPurchaseFailed;
        StoreKitManager.purchaseCancelledEvent += this.OnPurchaseCancelled;
        StoreKitManager.restoreTransactionsFinishedEvent += this.OnRestoreTransactionsSucceeded;
        StoreKitManager.restoreTransactionsFailedEvent += this.OnRestoreTransactionsFailed;

        // Readiness waits for productListReceivedEvent; a failed request leaves the manager
        // uninitialized.
        StoreKitBinding.requestProductData(productList.GetProductIds().ToArray());
    }

    public void Dispose()
    {
        StoreKitManager.productListReceivedEvent -= this.OnProductListReceived;
        StoreKitManager.productListRequestFailedEvent -= this.OnProductListRequestFailed;
        StoreKitManager.purchaseSuccessfulEvent -= this.OnPurchaseSucceeded;
        StoreKitManager.purchaseFailedEvent -= this.OnPurchaseFailed;
        StoreKitManager.purchaseCancelledEvent -= this.OnPurchaseCancelled;
        StoreKitManager.restoreTransactionsFinishedEvent -= this.OnRestoreTransactionsSucceeded;
        StoreKitManager.restoreTransactionsFailedEvent -= this.OnRestoreTransactionsFailed;
    }

    public bool IsInitialized()
    {
        return this.isInitialized;
    }

    public List<IAPProduct> GetPurchasedProducts()
    {
        // Replaces the list on every call, so a list returned earlier is not updated. Saved
        // transactions with unmapped IDs are skipped.
        this.purchasedProducts = new List<IAPProduct>();
        var savedTransactions = StoreKitBinding.getAllSavedTransactions();
        for (int i = 0; i < savedTransactions.Count; i++)
        {
            var product = productList.ProductFromValue(savedTransactions[i].productIdentifier);
            if (product != IAPProduct.None)
            {
                this.purchasedProducts.Add(product);
            }
        }

        return this.purchasedProducts;
    }

    public void Purchase(IAPProduct pProduct)
    {
        if (!this.IsInitialized())
        {
            this.OnPurchaseFailed("StoreKit is not initialized.");
            return;
        }

        // Rejects the request before the store is asked when the device cannot make payments.
        if (!StoreKitBinding.canMakePayments())
        {
            this.OnPurchaseFailed("The parental control for IAP is turned on.");
            return;
        }

        var productId = productList.ValueFromProduct(pProduct);
        if (productId == null)
        {
            this.OnPurchaseFailed("Invalid product type - " + pProduct);
            return;
        }

        // Requests quantity 1. The result arrives through purchaseSuccessfulEvent,
        // purchaseFailedEvent or purchaseCancelledEvent.
        StoreKitBinding.purchaseProduct(productId, 1);
    }

    public void RestorePurchases()
    {
        if (!this.IsInitialized())
        {
            this.OnRestoreTransactionsFailed("StoreKit is not initialized.");
            return;
        }

        StoreKitBinding.restoreCompletedTransactions();
    }
    #endregion

    /// <summary>
    /// ".currency.tier1" becomes the bundle ID followed by ".currency.tier1", and values without a
    /// leading '.' are copied unchanged. Each value must be non-empty, since its first character is
    /// read.
    /// </summary>
    private void MakeProductIdsUnique()
    {
        var newProducts = new Dictionary<IAPProduct, string>();

        foreach (var pair in products)
        {
            if (pair.Value[0] == '.')
            {
                newProducts.Add(pair.Key, Settings.Debug.bundleID + pair.Value);
            }
            else
            {
                newProducts.Add(pair.Key, pair.Value);
            }
        }

        products = newProducts;
    }

    #region StoreKit listeners
    private void OnProductListReceived(List<StoreKitProduct> storekitProducts)
    {
        this.isInitialized = true;
    }

    private void OnProductListRequestFailed(string error)
    {
    }

    /// <summary>
    /// Only announces the product; GetPurchasedProducts finds ownership later from saved
    /// transactions. Unknown IDs raise nothing.
    /// </summary>
    private void OnPurchaseSucceeded(StoreKitTransaction transaction)
    {
        var productId = transaction.productIdentifier;

        var product = productList.ProductFromValue(productId);
        if (product != IAPProduct.None)
        {
            if (PurchaseSucceeded != null)
            {
                PurchaseSucceeded(product);
            }
        }
    }

    /// <summary>
    /// Both local rejections and store errors end here; the message is not passed on.
    /// </summary>
    private void OnPurchaseFailed(string pError)
    {
        if (PurchaseFailed != null)
        {
            PurchaseFailed(IAPProduct.None);
        }
    }

    /// <summary>
    /// A cancellation reaches listeners exactly like a failure.
    /// </summary>
    private void OnPurchaseCancelled(string pError)
    {
        if (PurchaseFailed != null)
        {
            PurchaseFailed(IAPProduct.None);
        }
    }

    private void OnRestoreTransactionsSucceeded()
    {
        if (PurchasesRestoreSucceeded != null)
        {
            PurchasesRestoreSucceeded();
        }
    }

    /// <summary>
    /// Both the local uninitialized check in RestorePurchases and store errors end here, without
    /// the message.
    /// </summary>
    private void OnRestoreTransactionsFailed(string pError)
    {
        if (PurchasesRestoreFailed != null)
        {
            PurchasesRestoreFailed();
        }
    }
    #endregion

    #region Lifecycle
    public void OnAppResume() { }
    public void OnAppSuspend() { }
    public void OnAppQuit() { }
    #endregion
}
