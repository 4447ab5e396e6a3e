/*
 * Provides a two-way lookup between IAPProduct values and store product ID strings, used by the
 * store-specific money managers.
 */
using System;
using System.Collections.Generic;

public class MoneyManagerProductList
{
    private Dictionary<IAPProduct, string> products;


    /// <summary>
    /// Pairs the arrays by index. A duplicate product makes Dictionary.Add throw, and a values
    /// array shorter than pProducts throws IndexOutOfRangeException.
    /// </summary>
    public MoneyManagerProductList(IAPProduct[] pProducts, string[] pValues)
    {
        this.products = new Dictionary<IAPProduct, string>(pProducts.Length);

        for (int i = 0; i < pProducts.Length; i++)
        {
            this.products.Add(pProducts[i], pValues[i]);
        }
    }

    public MoneyManagerProductList(Dictionary<IAPProduct, string> pProducts)
    {
        // Keeps the caller's dictionary itself, so later changes to it show up in lookups.
        this.products = pProducts;
    }

    /// <summary>
    /// Returns null for a product with no entry; callers treat null as an unknown product.
    /// </summary>
    public string ValueFromProduct(IAPProduct pProduct)
    {
        string value = null;

        if (this.products.ContainsKey(pProduct))
        {
            value = this.products[pProduct];
        }

        return value;
    }

    /// <summary>
    /// Does a linear scan with a case-insensitive match and returns None when nothing matches. If
    /// two products share an ID, the one enumerated last wins.
    /// </summary>
    public IAPProduct ProductFromValue(string pValue)
    {
        var product = IAPProduct.None;

        foreach (var pair in this.products) 
        {
            if (string.Compare(pair.Value, pValue, true) == 0)
            {
                product = pair.Key;
            }
        }

        return product;
    }

    public List<IAPProduct> GetProducts()
    {
        var theProducts = new List<IAPProduct>();

        foreach (var pair in this.products)
        {
            theProducts.Add(pair.Key);
        }

        return theProducts;
    }

    public List<String> GetProductIds()
    {
        var productIds = new List<string>();

        foreach (var pair in this.products)
        {
            productIds.Add(pair.Value);
        }

        return productIds;
    }
}
