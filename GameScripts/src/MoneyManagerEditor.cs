/*
 * Stands in for a store during development: Init marks it ready at once, every Purchase succeeds
 * immediately and is recorded, and restoring always reports failure.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mock money manager for dev purposes.
/// </summary>
public class MoneyManagerEditor : IMoneyManager
{
    private bool isInitialized = false;

    private List<IAPProduct> purchasedProducts = new List<IAPProduct>();

    #region IMoneyManager
    public event Action<IAPProduct> PurchaseSucceeded;
    public event Action<IAPProduct> PurchaseFailed;

    public event Action PurchasesRestoreSucceeded;
    public event Action PurchasesRestoreFailed;

    public void Init()
    {
        this.isInitialized = true;
    }

    public void Dispose()
    {

    }

    public bool IsInitialized()
    {
        return isInitialized;
    }

    public List<IAPProduct> GetPurchasedProducts()
    {
        return this.purchasedProducts;
    }

    public void Purchase(IAPProduct pProduct)
    {
        Debug.Log("Purchasing product: " + pProduct);
        // Adds the product without a duplicate check, so buying it twice lists it twice. The
        // success event fires synchronously, before Purchase returns.
        this.purchasedProducts.Add(pProduct);
        if (PurchaseSucceeded != null)
        {
            PurchaseSucceeded(pProduct);
        }
    }

    /// <summary>
    /// No restore exists here, so listeners always get PurchasesRestoreFailed.
    /// </summary>
    public void RestorePurchases()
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
