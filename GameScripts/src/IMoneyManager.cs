using System;
using System.Collections.Generic;

/// <summary>
/// A store's purchases, as the game sees them.
/// </summary>
public interface IMoneyManager
{
	event Action<IAPProduct> PurchaseSucceeded;
	event Action<IAPProduct> PurchaseFailed;

	event Action PurchasesRestoreSucceeded;
	event Action PurchasesRestoreFailed;

	void Init();
	void Dispose();
	bool IsInitialized();
	List<IAPProduct> GetPurchasedProducts();
	void Purchase(IAPProduct pProduct);
	void RestorePurchases();
}
