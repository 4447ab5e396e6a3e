// Stand-in for the SkyNet store's SDK and its sign-in: nobody is signed in, and a purchase fails
// unless a test marked its id paid. Callbacks arrive on a later frame from SkyNetSDKController.
using System;

public class SkyNetSDKController : StandInManager<SkyNetSDKController>
{
	public static Action<string> __loggedIn;
	public static Action<string> __loggedOut;
	public static Action<string> __productsSynced;
	public static Action<string> __productPurchased;
	public static Action<string> __dashboardDisappear;
}

public static class SkyNet
{
	public static bool IsPlayerAuthenticated()
	{
		return false;
	}

	public static void PurchaseProduct(string productId)
	{
		string result = BillingStandIn.Pay(productId) ? productId : "<ERROR>";
		SkyNetSDKController.Post(() => SkyNetSDKController.Raise(SkyNetSDKController.__productPurchased, result));
	}
}
