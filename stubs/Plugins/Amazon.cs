// Stand-in for the Amazon in-app purchasing plugin. The product list comes back from the ids asked
// for; a purchase fails unless a test marked its id paid. Callbacks arrive on a later frame.
using System;
using UnityEngine;

public class AmazonIAPManager : StandInManager<AmazonIAPManager>
{
	public static Action<string, bool> ProductListReceived;
	public static Action<string, bool> ProductPurchased;
	public static Action<string, bool> ProductDataReceived;
}

public static class AmazonIAP
{
	public static void Init(string[] productIds)
	{
		string list = string.Join(",", productIds);
		Debug.Log("Amazon IAP: products " + list);
		AmazonIAPManager.Post(() => Raise(AmazonIAPManager.ProductListReceived, list, true));
	}

	public static void Purchase(string productId)
	{
		bool paid = BillingStandIn.Pay(productId);
		Debug.Log("Amazon IAP: purchase of " + productId + (paid ? " paid" : " not paid"));
		AmazonIAPManager.Post(() => Raise(AmazonIAPManager.ProductPurchased, productId, paid));
	}

	private static void Raise(Action<string, bool> handler, string value, bool success)
	{
		if (handler != null)
		{
			handler(value, success);
		}
	}
}
