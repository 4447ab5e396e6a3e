/*
 * Connects the purchase interface to the SkyNet Android plugin through static SkyNetSDKController
 * events. Init builds the product list, subscribes, and counts as ready at once if the player is
 * already authenticated. Otherwise readiness comes from the first product sync, and logging out
 * clears it. Syncs report owned products as a comma-separated ID list, and purchases report
 * through one callback whose payload is checked against "<ERROR>". Every failure, local or from
 * the plugin, goes to OnDashboardDisappeared, which announces the product being bought and clears
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Interfaces with SkyNet plugin for Android.
/// </summary>
public class MoneyManagerSkyNet : IMoneyManager
{
    private bool isInitialized = false;

    private Dictionary<IAPProduct, string> products;
    private MoneyManagerProductList productList;

    private List<IAPProduct> purchasedProducts;

    /// <summary>
    /// The product of the request in flight. OnProductPurchased credits its success payload to this
    /// product, so only one purchase can be tracked at a time.
    /// </summary>
    private IAPProduct productBeingPurchased;

    public MoneyManagerSkyNet()
    {
        this.products = new Dictionary<IAPProduct, string>()
        {
			{ IAPProduct.GameUnlock, "BagIt_SkyNet_GameUnlock" },

			//Battle packs
			{ IAPProduct.Rampage, "bagit_iap_packunlock_rampage" },
			{ IAPProduct.Puzzle, "bagit_iap_packunlock_puzzle" },
			{ IAPProduct.Frankenfizzy, "bagit_iap_packunlock_frankenfizzy" },
			{ IAPProduct.UltimateBagger, "bagit_iap_packunlock_ultimatebagger" },
			{ IAPProduct.EndlessRampage, "bagit_iap_packunlock_endlessrampage" },
			{ IAPProduct.PowerSurge, "bagit_iap_packunlock_powersurge" },
			{ IAPProduct.BalancedBreakfast, string.Empty },
			{ IAPProduct.FoodFight, string.Empty },
        };

        this.purchasedProducts = new List<IAPProduct>();

        this.productBeingPurchased = IAPProduct.None;
    }

    #region IMoneyManager
    public event Action<IAPProduct> PurchaseSucceeded;
    public event Action<IAPProduct> PurchaseFailed;

    public event Action PurchasesRestoreSucceeded;
    public event Action PurchasesRestoreFailed;

    public void Init()
    {
        this.productList = new MoneyManagerProductList(this.products);

        SkyNetSDKController.__loggedIn += this.OnLoggedIn;
        SkyNetSDKController.__loggedOut += this.OnLoggedOut;
        SkyNetSDKController.__productsSynced += this.OnSynced;
        SkyNetSDKController.__productPurchased += this.OnProductPurchased;
        SkyNetSDKController.__dashboardDisappear += this.OnDashboardDisappeared;

        if (SkyNet.IsPlayerAuthenticated())
        {
            this.isInitialized = true;
        }
    }

    public void Dispose()
    {
        SkyNetSDKController.__loggedIn -= this.OnLoggedIn;
        SkyNetSDKController.__loggedOut -= this.OnLoggedOut;
        SkyNetSDKController.__productsSynced -= this.OnSynced;
        SkyNetSDKController.__productPurchased -= this.OnProductPurchased;
        SkyNetSDKController.__dashboardDisappear -= this.OnDashboardDisappeared;  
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
            // Failure is reported through the dashboard handler. productBeingPurchased has not
            // been set yet, so listeners normally get None.
            this.OnDashboardDisappeared(string.Empty);
            return;
        }

        var productId = productList.ValueFromProduct(pProduct);
        if (productId == null)
        {
            this.OnDashboardDisappeared(string.Empty);
            return;
        }
            
        // Recorded before the plugin call because the purchase callback does not name the product.
        this.productBeingPurchased = pProduct;

        SkyNet.PurchaseProduct(productId);
    }

    /// <summary>
    /// Raises neither restore event; owned products arrive through OnSynced instead.
    /// </summary>
    public void RestorePurchases()
    {
    }
    #endregion

    #region Listeners SkyNet
    private void OnLoggedIn(string pData)
    {
    }

    private void OnLoggedOut(string pData)
    {
        this.isInitialized = false;
    }

    private void OnSynced(string pData)
    {
        Debug.Log(pData);
        // "<ERROR>" marks a failed sync. In that case no products are added, but the manager still
        // becomes ready below.
        if (pData != "<ERROR>")
        {
            // Example: "bagit_iap_packunlock_rampage,bagit_iap_packunlock_puzzle" adds Rampage and
            // Puzzle and raises PurchaseSucceeded for each. Unknown entries map to None and are
            // skipped.
            string[] products = pData.Split(',');
            for (int i = 0; i < products.Length; i++)
            {
                var product = productList.ProductFromValue(products[i]);
                if (product != IAPProduct.None)
                {
                    this.purchasedProducts.Add(product);
                    if (PurchaseSucceeded != null)
                    {
                        PurchaseSucceeded(product);
                    }
                }
            }
        }

        this.isInitialized = true; 
    }

    private void OnProductPurchased(string pData)
    {
        Debug.Log(pData);
        if (pData != "<ERROR>")
        {
            // Any payload other than "<ERROR>" counts as success for the recorded product.
            purchasedProducts.Add(productBeingPurchased);
            Debug.Log("Purchase successful!");

            if (PurchaseSucceeded != null)
            {
                PurchaseSucceeded(productBeingPurchased);
            }

            this.productBeingPurchased = IAPProduct.None;
        }
        else
        {
            this.OnDashboardDisappeared(pData);
        }
    }

    private void OnDashboardDisappeared(string pData)
    {
        if (PurchaseFailed != null)
        {
            PurchaseFailed(this.productBeingPurchased);
        }

        this.productBeingPurchased = IAPProduct.None;
    }
    #endregion

    #region Lifecycle
    public void OnAppResume() { }
    public void OnAppSuspend() { }
    public void OnAppQuit() { }
    #endregion
}
