// Stand-in for the Google Play in-app billing plugin. Billing is supported once init has a key;
// the inventory lists the skus asked for and the owned ones among them; a purchase fails unless a
// test marked its sku paid; an owned sku can be consumed. Callbacks arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
	public string productId;
}

public class GoogleSkuInfo
{
	public string productId;
}

public class GoogleIABManager : StandInManager<GoogleIABManager>
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string> queryInventoryFailedEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static Action<string> consumePurchaseFailedEvent;
}

public static class GoogleIAB
{
	private static readonly List<string> owned = new List<string>();

	public static void init(string publicKey)
	{
		GoogleIABManager.Post(() =>
		{
			if (string.IsNullOrEmpty(publicKey))
			{
				GoogleIABManager.Raise(GoogleIABManager.billingNotSupportedEvent, "No public key was given");
			}
			else if (GoogleIABManager.billingSupportedEvent != null)
			{
				GoogleIABManager.billingSupportedEvent();
			}
		});
	}

	public static void queryInventory(string[] skus)
	{
		Debug.Log("Google IAB: inventory of " + string.Join(",", skus));
		List<GooglePurchase> purchases = new List<GooglePurchase>();
		List<GoogleSkuInfo> forSale = new List<GoogleSkuInfo>();
		foreach (string sku in skus)
		{
			forSale.Add(new GoogleSkuInfo { productId = sku });
			if (owned.Contains(sku))
			{
				purchases.Add(new GooglePurchase { productId = sku });
			}
		}
		GoogleIABManager.Post(() =>
		{
			if (GoogleIABManager.queryInventorySucceededEvent != null)
			{
				GoogleIABManager.queryInventorySucceededEvent(purchases, forSale);
			}
		});
	}

	public static void purchaseProduct(string sku)
	{
		bool paid = BillingStandIn.Pay(sku);
		Debug.Log("Google IAB: purchase of " + sku + (paid ? " paid" : " not paid"));
		// Google Play refuses to sell a managed sku that is owned and not yet consumed; this stub
		// has no such check, so it sells it again and adds a second entry to owned, which then
		// takes one consume per purchase to clear.
		if (paid)
		{
			owned.Add(sku);
			GoogleIABManager.Post(() => GoogleIABManager.Raise(GoogleIABManager.purchaseSucceededEvent, new GooglePurchase { productId = sku }));
		}
		else
		{
			GoogleIABManager.Post(() => GoogleIABManager.Raise(GoogleIABManager.purchaseFailedEvent, "The purchase of " + sku + " was not paid for"));
		}
	}

	public static void consumeProduct(string sku)
	{
		if (owned.Remove(sku))
		{
			GoogleIABManager.Post(() => GoogleIABManager.Raise(GoogleIABManager.consumePurchaseSucceededEvent, new GooglePurchase { productId = sku }));
		}
		else
		{
			GoogleIABManager.Post(() => GoogleIABManager.Raise(GoogleIABManager.consumePurchaseFailedEvent, sku + " is not owned"));
		}
	}
}
