/*
 * Connects the purchase interface to Google Play billing through the GoogleIABManager component
 * and GoogleIAB calls. Init creates the component, subscribes to its static events and starts
 * billing with the build variant's key. Once billing is supported, the inventory is queried; only
 * a successful query sets isInitialized and replays every owned purchase through the same handler
 * used for new ones. Non-consumables are recorded and announced at once, while the currency tiers
 * are first consumed and announced only when consumption succeeds. The failure callbacks carry
 * only a message, so Purchase remembers the product in flight so that failures can name it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoneyManagerGoogle : IMoneyManager
{
	// Add Google Play license key here.
    private const string BAGIT_BILLING_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	// Add Google Play license key here. LITE VARIANT
	private const string BAGIT_LITE_BILLING_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LITE_LICENSE_KEY";
    
    private bool isInitialized = false;

    private Dictionary<IAPProduct, string> products;
    /// <summary>
    /// These currency tiers must be consumed before they are granted. They are never added to
    /// purchasedProducts, so they can be bought again.
    /// </summary>
    private List<IAPProduct> consumables;
    private MoneyManagerProductList productList;

    private List<IAPProduct> purchasedProducts;

    /// <summary>
    /// The product of the request in flight, used to name the product in PurchaseFailed; it is None
    /// when nothing is pending.
    /// </summary>
    private IAPProduct tryingToPurchaseProduct = IAPProduct.None;

    public MoneyManagerGoogle()
    {
        // Unlike the Amazon map, these IDs get no build-variant suffix; the variant only picks the
        // billing key in Init.
        this.products = new Dictionary<IAPProduct, string>()
        {
			{ IAPProduct.GameUnlock, "bagit_iap_gameunlock" },
			{ IAPProduct.Rampage, "bagit_iap_packunlock_rampage" },
			{ IAPProduct.Puzzle, "bagit_iap_packunlock_puzzle" },
			{ IAPProduct.Frankenfizzy, "bagit_iap_packunlock_frankenfizzy" },
			{ IAPProduct.UltimateBagger, "bagit_iap_packunlock_ultimatebagger" },
			{ IAPProduct.EndlessRampage, "bagit_iap_packunlock_endlessrampage" },
			{ IAPProduct.PowerSurge, "bagit_iap_packunlock_powersurge" },
			{ IAPProduct.CurrencyDoubler, "bagit_iap_currency_doubler" },
			{ IAPProduct.CurrencyTier1, "bagit_iap_currency_tier1_managed" },
			{ IAPProduct.CurrencyTier2, "bagit_iap_currency_tier2_managed" },
			{ IAPProduct.CurrencyTier3, "bagit_iap_currency_tier3_managed" },
			{ IAPProduct.CurrencyTier4, "bagit_iap_currency_tier4_managed" },
			{ IAPProduct.BalancedBreakfast, "bagit_iap_packunlock_balancedbreakfast" },
			{ IAPProduct.FoodFight, "bagit_iap_packunlock_foodfight" },
        };

        this.consumables = new List<IAPProduct>
        {
            IAPProduct.CurrencyTier1,
            IAPProduct.CurrencyTier2,
            IAPProduct.CurrencyTier3,
            IAPProduct.CurrencyTier4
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
        GameObject googleManager = new GameObject("IABAndroidManager");
        googleManager.transform.parent = Managers.instance.transform;
        googleManager.AddComponent<GoogleIABManager>();

        productList = new MoneyManagerProductList(this.products);

        // These are static events; Dispose removes exactly these eight handlers.
        GoogleIABManager.billingSupportedEvent += this.OnBillingSupported;
        GoogleIABManager.billingNotSupportedEvent += this.OnBillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent += this.OnQueryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent += this.OnQueryInventoryFailed;
        GoogleIABManager.purchaseSucceededEvent += this.OnPurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent += this.OnPurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent += this.OnConsumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent += this.OnConsumePurchaseFailed;

        // Starts the chain: billingSupportedEvent leads to OnBillingSupported, which queries the
        // inventory.
        GoogleIAB.init(BuildSettings.BuildVariant == HVBuildVariant.Lite ? BAGIT_LITE_BILLING_PUBLIC_KEY : BAGIT_BILLING_PUBLIC_KEY);
    }

    public void Dispose()
    {
        GoogleIABManager.billingSupportedEvent -= this.OnBillingSupported;
        GoogleIABManager.billingNotSupportedEvent -= this.OnBillingNotSupported;
        GoogleIABManager.queryInventorySucceededEvent -= this.OnQueryInventorySucceeded;
        GoogleIABManager.queryInventoryFailedEvent -= this.OnQueryInventoryFailed;
        GoogleIABManager.purchaseSucceededEvent -= this.OnPurchaseSucceeded;
        GoogleIABManager.purchaseFailedEvent -= this.OnPurchaseFailed;
        GoogleIABManager.consumePurchaseSucceededEvent -= this.OnConsumePurchaseSucceeded;
        GoogleIABManager.consumePurchaseFailedEvent -= this.OnConsumePurchaseFailed;
    }

    public bool IsInitialized()
    {
        return this.isInitialized;
    }

    public List<IAPProduct> GetPurchasedProducts()
    {
        return this.purchasedProducts;
    }

    public void Purchase(IAPProduct product)
    {
        UnityEngine.Debug.Log("IABAndroid: Trying to purchase " + product);

        if (!this.IsInitialized())
        {
            // Reports failure through the same handler as store errors, so PurchaseFailed carries
            // whatever tryingToPurchaseProduct holds, normally None at this point.
            this.OnPurchaseFailed("IABAndroid is not initialized!");
            return;
        }

        var productId = productList.ValueFromProduct(product);
        if (productId == null)
        {
            this.OnPurchaseFailed("IABAndroid found no product ID for " + product);
            return;
        }

        // Set just before the request so that a later purchaseFailedEvent can report this product.
        this.tryingToPurchaseProduct = product;
        GoogleIAB.purchaseProduct(productId);
    }

    /// <summary>
    /// Always reports failure; owned purchases are recovered by the inventory query during startup
    /// instead.
    /// </summary>
    public void RestorePurchases()
    {
        if (PurchasesRestoreFailed != null)
        {
            PurchasesRestoreFailed();
        }
    }
    #endregion

    #region Event Listeners Google
    private void OnBillingSupported()
    {
        UnityEngine.Debug.Log("IABAndroid: Billing is supported!");
        // Queries every mapped ID, whether owned or not.
        GoogleIAB.queryInventory(productList.GetProductIds().ToArray());
    }

    private void OnBillingNotSupported(string error)
    {
    }

    private void OnQueryInventorySucceeded(List<GooglePurchase> purchasedItems, List<GoogleSkuInfo> forSaleItems)
    {
        // Readiness comes from the inventory query, not from billing support alone, so a failed
        // query leaves Purchase refusing requests.
        this.isInitialized = true;

        for (int i = 0; i < purchasedItems.Count; i++)
        {
            // Replays each owned purchase. Non-consumables are re-added and announced, and owned
            // currency tiers are consumed and then granted through OnConsumePurchaseSucceeded.
            this.OnPurchaseSucceeded(purchasedItems[i]);
        }
    }

    private void OnQueryInventoryFailed(string error)
    {
        
    }

    private void OnPurchaseSucceeded(GooglePurchase purchase)
    {
        UnityEngine.Debug.Log("IABAndroid: Purchase succeeded: " + purchase.productId);

        var product = productList.ProductFromValue(purchase.productId);
      
        // IDs that are not in the map are ignored and raise neither event.
        if (product != IAPProduct.None)
        {
            if (!this.consumables.Contains(product))
            {
                if (!this.purchasedProducts.Contains(product))
                {
                    this.purchasedProducts.Add(product);
                }

                this.tryingToPurchaseProduct = IAPProduct.None;

                if (PurchaseSucceeded != null)
                {
                    PurchaseSucceeded(product);
                }
            }
            else
            {
                // The consumption result arrives in OnConsumePurchaseSucceeded or
                // OnConsumePurchaseFailed; nothing is announced yet.
                GoogleIAB.consumeProduct(purchase.productId);
            }
        }
    }

    private void OnPurchaseFailed(string error)
    {
        UnityEngine.Debug.Log("IABAndroid: Purchase failed: " + error);

        if (PurchaseFailed != null)
        {
            // Example: Purchase(Puzzle) followed by a store error reports PurchaseFailed(Puzzle).
            // The reset sits inside the listener check, so with no listener the product stays
            // recorded.
            PurchaseFailed(this.tryingToPurchaseProduct);
            this.tryingToPurchaseProduct = IAPProduct.None;
        }
    }

    private void OnConsumePurchaseSucceeded(GooglePurchase purchase)
    {
        UnityEngine.Debug.Log("IABAndroid: Product " + purchase.productId + " has been consumed.");

        IAPProduct product = productList.ProductFromValue(purchase.productId);

        // This is the only place where a currency tier reaches PurchaseSucceeded.
        if (PurchaseSucceeded != null)
        {
            PurchaseSucceeded(product);
        }
    }

    private void OnConsumePurchaseFailed(string error)
    {
        // Only logs; neither PurchaseSucceeded nor PurchaseFailed is raised, so the currency is
        // not granted.
        UnityEngine.Debug.Log("IABAndroid: Failed to consume purchase: " + error);
    }
    #endregion

    #region Lifecycle
    public void OnAppResume() { }
    public void OnAppSuspend() { }
    public void OnAppQuit() { }
    #endregion
}
