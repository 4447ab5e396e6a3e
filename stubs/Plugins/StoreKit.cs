// Stand-in for the iOS StoreKit plugin. The product list comes back from the ids asked for; a
// purchase is cancelled unless a test marked its id paid, and a paid one is saved as a transaction;
// a restore finds nothing. Callbacks arrive on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreKitProduct
{
	public string productIdentifier;
}

public class StoreKitTransaction
{
	public string productIdentifier;
	public int quantity;
}

public class StoreKitManager : StandInManager<StoreKitManager>
{
	public static Action<List<StoreKitProduct>> productListReceivedEvent;
	public static Action<string> productListRequestFailedEvent;
	public static Action<StoreKitTransaction> purchaseSuccessfulEvent;
	public static Action<string> purchaseFailedEvent;
	public static Action<string> purchaseCancelledEvent;
	public static Action restoreTransactionsFinishedEvent;
	public static Action<string> restoreTransactionsFailedEvent;
}

public static class StoreKitBinding
{
	private static readonly List<StoreKitTransaction> saved = new List<StoreKitTransaction>();

	/// <summary>
	/// False when the device's parental control forbids purchases; a test may set it.
	/// </summary>
	public static bool paymentsAllowed = true;

	public static void requestProductData(string[] productIds)
	{
		Debug.Log("StoreKit: products " + string.Join(",", productIds));
		List<StoreKitProduct> products = new List<StoreKitProduct>();
		foreach (string id in productIds)
		{
			products.Add(new StoreKitProduct { productIdentifier = id });
		}
		StoreKitManager.Post(() => StoreKitManager.Raise(StoreKitManager.productListReceivedEvent, products));
	}

	public static bool canMakePayments()
	{
		return paymentsAllowed;
	}

	public static void purchaseProduct(string productId, int quantity)
	{
		bool paid = BillingStandIn.Pay(productId);
		Debug.Log("StoreKit: purchase of " + productId + (paid ? " paid" : " not paid"));
		if (paid)
		{
			StoreKitTransaction transaction = new StoreKitTransaction { productIdentifier = productId, quantity = quantity };
			saved.Add(transaction);
			StoreKitManager.Post(() => StoreKitManager.Raise(StoreKitManager.purchaseSuccessfulEvent, transaction));
		}
		else
		{
			StoreKitManager.Post(() => StoreKitManager.Raise(StoreKitManager.purchaseCancelledEvent, "The purchase of " + productId + " was cancelled"));
		}
	}

	public static void restoreCompletedTransactions()
	{
		StoreKitManager.Post(() =>
		{
			if (StoreKitManager.restoreTransactionsFinishedEvent != null)
			{
				StoreKitManager.restoreTransactionsFinishedEvent();
			}
		});
	}

	public static List<StoreKitTransaction> getAllSavedTransactions()
	{
		return new List<StoreKitTransaction>(saved);
	}
}
