/*
 * Connects the game's purchase interface to the Amazon in-app purchasing plugin. The constructor
 * builds a map from product to store ID. Init creates the AmazonIAPManager component under the
 * Managers object, adds the Lite suffix where needed, wraps the map in a MoneyManagerProductList,
 * subscribes to the manager's static events and passes the IDs to AmazonIAP.Init. Purchases are
 * refused until the product list callback sets isInitialized. Every purchase result, including a
 * local rejection, comes back through OnProductPurchased, which maps the store ID back to a
 * product and raises PurchaseSucceeded or PurchaseFailed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Calls methods from Amazon DLL.
/// </summary>
public class MoneyManagerAmazon : IMoneyManager
{
    /// <summary>
    /// Set only by OnProductListReceived; Purchase reports failure while it is false.
    /// </summary>
    private bool isInitialized = false;

    /// <summary>
    /// Init replaces this map with the suffixed copy before productList wraps it.
    /// </summary>
    private Dictionary<IAPProduct, string> products;
    private MoneyManagerProductList productList;

    /// <summary>
    /// The returned list is this same instance, so callers see later additions.
    /// </summary>
    private List<IAPProduct> purchasedProducts;

    public MoneyManagerAmazon()
    {
        products = new Dictionary<IAPProduct, string>()
        {
            { IAPProduct.Rampage, "bagit_iap_packunlock_rampage" },
            { IAPProduct.Puzzle, "bagit_iap_packunlock_puzzle" },
            { IAPProduct.Frankenfizzy, "bagit_iap_packunlock_frankenfizzy" },
            { IAPProduct.UltimateBagger, "bagit_iap_packunlock_ultimatebagger" },
            { IAPProduct.EndlessRampage, "bagit_iap_packunlock_endlessrampage" },
            { IAPProduct.PowerSurge, "bagit_iap_packunlock_powersurge" },
            { IAPProduct.CurrencyDoubler, "bagit_iap_currency_doubler" },
            { IAPProduct.CurrencyTier1, "bagit_iap_currency_tier1" },
            { IAPProduct.CurrencyTier2, "bagit_iap_currency_tier2" },
            { IAPProduct.CurrencyTier3, "bagit_iap_currency_tier3" },
            { IAPProduct.CurrencyTier4, "bagit_iap_currency_tier4" },
            { IAPProduct.BalancedBreakfast, "bagit_iap_packunlock_balancedbreakfast" },
            { IAPProduct.FoodFight, "bagit_iap_packunlock_foodfight" },
            { IAPProduct.GameUnlock, "bagit_iap_gameunlock" },
        };

        this.purchasedProducts = new List<IAPProduct>();
    }

    #region IMoneyManager
    public event Action<IAPProduct> PurchaseSucceeded;
    public event Action<IAPProduct> PurchaseFailed;

    public event Action PurchasesRestoreSucceeded;
    public event Action PurchasesRestoreFailed;

    public void Init()
    {
        GameObject amazonManager = new GameObject("AmazonIAPManager");
        amazonManager.transform.parent = Managers.instance.transform;
        amazonManager.AddComponent<AmazonIAPManager>();

        // Must run before productList is built, because the list keeps whichever dictionary
        // products holds at that moment.
        MakeProductIdsUnique();

        productList = new MoneyManagerProductList(products);

        // These events are static, so Dispose must remove the handlers or a disposed instance
        // keeps receiving callbacks.
        AmazonIAPManager.ProductListReceived += this.OnProductListReceived;
        AmazonIAPManager.ProductPurchased += this.OnProductPurchased;
        AmazonIAPManager.ProductDataReceived += this.OnProductDataReceived;

        // Sends the final IDs, for example "bagit_iap_gameunlock_lite" in a Lite build.
        AmazonIAP.Init(productList.GetProductIds().ToArray());
    }

    public void Dispose()
    {
        AmazonIAPManager.ProductListReceived -= this.OnProductListReceived;
        AmazonIAPManager.ProductPurchased -= this.OnProductPurchased;
        AmazonIAPManager.ProductDataReceived -= this.OnProductDataReceived;
    }

    public bool IsInitialized()
    {
        return this.isInitialized;
    }

    public List<IAPProduct> GetPurchasedProducts()
    {
        return this.purchasedProducts;
    }

    public void Purchase(IAPProduct pProduct)
    {
        if (!this.IsInitialized())
        {
            // "N/A" matches no store ID, so OnProductPurchased resolves it to IAPProduct.None and
            // raises PurchaseFailed(None).
            this.OnProductPurchased("N/A", false);
            return;
        }

        var productId = productList.ValueFromProduct(pProduct);
        if (productId == null)
        {
            this.OnProductPurchased("N/A", false);
            return;
        }

        AmazonIAP.Purchase(productId);
    }

    /// <summary>
    /// Always reports failure, because this manager has no restore path.
    /// </summary>
    public void RestorePurchases()
    {

        if (PurchasesRestoreFailed != null)
        {
            PurchasesRestoreFailed();
        }
    }
    #endregion

    /// <summary>
    /// Builds a new map instead of editing products while iterating it. In a Lite build
    /// "bagit_iap_currency_tier1" becomes "bagit_iap_currency_tier1_lite"; other builds copy the
    /// values unchanged.
    /// </summary>
    private void MakeProductIdsUnique()
    {
        var newProducts = new Dictionary<IAPProduct, string>();

        foreach (var pair in products)
        {
            if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
            {
                newProducts.Add(pair.Key, pair.Value + "_lite");
            }
            else
            {
                newProducts.Add(pair.Key, pair.Value);
            }
        }

        products = newProducts;
    }

    #region Event Listeners Amazon
    private void OnProductListReceived(string pProductList, bool pSuccess)
    {
        // Marks the manager ready whatever pSuccess is, so a failed product list still enables
        // Purchase.
        this.isInitialized = true;
    }

    private void OnProductPurchased(string pProductId, bool pSuccess)
    {
        var product = productList.ProductFromValue(pProductId);

        // An unknown ID maps to None and is treated as a failure even when pSuccess is true.
        if (pSuccess && product != IAPProduct.None)
        {
            // Keeps purchasedProducts free of duplicates when the same product is reported again.
            if (!this.purchasedProducts.Contains(product))
            {
                this.purchasedProducts.Add(product);
            }

            if (PurchaseSucceeded != null)
            {
                PurchaseSucceeded(product);
            }
        }
        else
        {
            if (PurchaseFailed != null)
            {
                PurchaseFailed(product);
            }
        }
    }

    private void OnProductDataReceived(string pProductId, bool pSuccess)
    {
    }
    #endregion

    #region Lifecycle
    public void OnAppResume() { }
    public void OnAppSuspend() { }
    public void OnAppQuit() { }
    #endregion
}
