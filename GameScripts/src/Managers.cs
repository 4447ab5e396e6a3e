using UnityEngine;

/// <summary>
/// The game's start: makes the managers that the scripts reach through its static members.
/// </summary>
public class Managers : MonoBehaviour
{
	public static Managers instance;
	public static GameManager Game;
	public static AudioManager Audio;
	public static ProfileManager Profile;
	public static GroceryDragManager GroceryDrag;
	public static IMoneyManager Money;

	void Awake()
	{
		instance = this;
		Game = new GameManager();
		Audio = this.gameObject.AddComponent<AudioManager>();
		Profile = new ProfileManager();
		GroceryDrag = new GroceryDragManager();
		AchievementManager.instance = new AchievementManager();

		Money = CreateMoneyManager();
		Money.PurchaseSucceeded += this.OnPurchaseSucceeded;
		Money.Init();
	}

	void OnDestroy()
	{
		Money.PurchaseSucceeded -= this.OnPurchaseSucceeded;
		Money.Dispose();
	}

	/// <summary>
	/// The store of the build: the mock in the editor, else by the build target.
	/// </summary>
	private static IMoneyManager CreateMoneyManager()
	{
		if (Application.isEditor)
		{
			return new MoneyManagerEditor();
		}
		switch (BuildSettings.BuildTarget)
		{
			case HVBuildTarget.Amazon:
				return new MoneyManagerAmazon();
			case HVBuildTarget.Android:
				return new MoneyManagerGoogle();
			case HVBuildTarget.SkyNet:
				return new MoneyManagerSkyNet();
			default:
				return new MoneyManagerStoreKit();
		}
	}

	private void OnPurchaseSucceeded(IAPProduct product)
	{
		if (product == IAPProduct.GameUnlock)
		{
			Profile.IAP_GameUnlock_Unlocked_Set(true);
		}
	}
}
