/*
 * Tests of the Chartboost ad control and the money manager chosen for each store. The constructor
 * subscribes recordAd to the interstitial close event, so shownAds lists each closed ad's location
 * in order. Dispose removes it and clears the no-fill set, so neither leaks into the next test.
 * Start resets the engine and builds one game start; Buy waits a few frames for the manager's
 * answer; LeaveLevels counts the level callbacks that ran at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AdsAndPurchasesTests : SceneTest
{
	private readonly List<string> shownAds = new List<string>();
	private readonly Action<string> recordAd;

	public AdsAndPurchasesTests()
	{
		// The delegate is kept in a field so that Dispose removes the very instance that was
		// added; a new lambda would not match it.
		this.recordAd = location => this.shownAds.Add(location);
		ChartBoostManager.didCloseInterstitialEvent += this.recordAd;
	}

	public override void Dispose()
	{
		ChartBoostManager.didCloseInterstitialEvent -= this.recordAd;
		ChartBoostBinding.noFill.Clear();
		base.Dispose();
	}

	/// <summary>
	/// A start of the game: a new scene with the managers and the ad control.
	/// </summary>
	private ChartBoostControl Start(HVBuildTarget target, HVBuildVariant variant)
	{
		// Reset first, so each start is a new scene. BuildSettings and the no-fill set are static
		// and carry into the next start, and so does the boot count, which the startup-ad test
		// relies on.
		EngineHost.Reset();
		BuildSettings.BuildTarget = target;
		BuildSettings.BuildVariant = variant;
		Scene.Managers();
		return new GameObject("Ads").AddComponent<ChartBoostControl>();
	}

	/// <summary>
	/// Buys a product through the build's manager; tells how it ended, or null if it did not.
	/// </summary>
	private static string Buy(IAPProduct product)
	{
		string result = null;
		Managers.Money.PurchaseSucceeded += bought => result = "bought " + bought;
		Managers.Money.PurchaseFailed += failed => result = "failed " + failed;
		Managers.Money.Purchase(product);
		// At most 10 frames. A null result means neither event fired.
		EngineHost.RunUntil(() => result != null, 10);
		return result;
	}

	private static int LeaveLevels(ChartBoostControl ads, int levels)
	{
		int calls = 0;
		for (int i = 0; i < levels; i++)
		{
			ads.OnCompletingGameLevel();
			// calls is read when the loop ends, so a callback held back for an ad is not counted,
			// even if it runs later.
			ads.OnLeavingGameLevel(() => calls++);
		}
		return calls;
	}

	[Fact]
	public void StartupShowsTheCrossPromotionOrFromTheSecondStartTheStartupAd()
	{
		// On the first start the cross promotion has no fill, so nothing closes within 2 s.
		ChartBoostBinding.noFill.Add("OnStartUpCrossPromo");
		this.Start(HVBuildTarget.Android, HVBuildVariant.Lite);
		EngineHost.RunSeconds(2.0f);
		Assert.Empty(this.shownAds);
		this.Start(HVBuildTarget.Android, HVBuildVariant.Lite);
		// On the second start the startup ad has not closed by 1.4 s but has by 1.7 s.
		EngineHost.RunSeconds(1.4f);
		Assert.Empty(this.shownAds);
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(new[] { "OnStartUpGame" }, this.shownAds);

		// With fill restored, a third start shows the cross promotion again.
		ChartBoostBinding.noFill.Clear();
		this.shownAds.Clear();
		this.Start(HVBuildTarget.Android, HVBuildVariant.Lite);
		EngineHost.RunSeconds(2.0f);
		Assert.Equal(new[] { "OnStartUpCrossPromo" }, this.shownAds);
	}

	[Theory]
	[InlineData(HVBuildTarget.Android, HVBuildVariant.Lite, HVBuildLanguage.Default, "YOUR_CHARTBOOST_GOOGLE_LITE_APP_ID")]
	[InlineData(HVBuildTarget.Android, HVBuildVariant.Full, HVBuildLanguage.Default, "YOUR_CHARTBOOST_GOOGLE_APP_ID")]
	[InlineData(HVBuildTarget.Amazon, HVBuildVariant.Lite, HVBuildLanguage.Default, "YOUR_CHARTBOOST_AMAZON_LITE_APP_ID")]
	[InlineData(HVBuildTarget.Amazon, HVBuildVariant.Full, HVBuildLanguage.Default, "YOUR_CHARTBOOST_AMAZON_APP_ID")]
	[InlineData(HVBuildTarget.iOSUniversal, HVBuildVariant.Lite, HVBuildLanguage.Chinese, "YOUR_CHARTBOOST_CHINA_APP_ID")]
	[InlineData(HVBuildTarget.iOSUniversal, HVBuildVariant.Lite, HVBuildLanguage.Default, "YOUR_CHARTBOOST_LITE_APP_ID")]
	[InlineData(HVBuildTarget.iOSUniversal, HVBuildVariant.Full, HVBuildLanguage.Default, "YOUR_CHARTBOOST_IPAD_APP_ID")]
	[InlineData(HVBuildTarget.iOS, HVBuildVariant.Lite, HVBuildLanguage.Chinese, "YOUR_CHARTBOOST_IPHONE_APP_ID")]
	public void TheChartboostIdFollowsTargetVariantAndLanguage(HVBuildTarget target, HVBuildVariant variant, HVBuildLanguage language, string id)
	{
		// The language is set before Start so that the newly built objects see it when the id is
		// chosen.
		BuildSettings.BuildLanguage = language;
		this.Start(target, variant);
		Assert.Equal(id, ChartBoostBinding.appId);
	}

	[Fact]
	public void TheFourthLevelShowsAnAdAndTheGameGoesOnOnceItCloses()
	{
		ChartBoostControl ads = this.Start(HVBuildTarget.Android, HVBuildVariant.Lite);
		EngineHost.RunSeconds(2.0f);
		this.shownAds.Clear();
		// Three leaves call back at once. The fourth holds its callback for the ad, so 0 is
		// counted.
		Assert.Equal(3, LeaveLevels(ads, 3));
		Assert.Equal(0, LeaveLevels(ads, 1));
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(new[] { "OnLevelComplete" }, this.shownAds);

		// The return from the ad's trip to the background shows nothing; the next one does.
		EngineHost.SendMessage("OnApplicationPause", true);
		EngineHost.SendMessage("OnApplicationPause", false);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(new[] { "OnLevelComplete" }, this.shownAds);
		EngineHost.SendMessage("OnApplicationPause", true);
		EngineHost.SendMessage("OnApplicationPause", false);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(new[] { "OnLevelComplete", "OnStartUpGame" }, this.shownAds);
	}

	[Fact]
	public void AFailedLevelAdLetsTheGameGoOnOnce()
	{
		ChartBoostBinding.noFill.Add("OnLevelComplete");
		ChartBoostControl ads = this.Start(HVBuildTarget.Android, HVBuildVariant.Lite);
		EngineHost.RunSeconds(2.0f);
		int calls = 0;
		LeaveLevels(ads, 3);
		ads.OnCompletingGameLevel();
		ads.OnLeavingGameLevel(() => calls++);
		EngineHost.RunSeconds(1.0f);
		// With no fill at OnLevelComplete, the held callback still runs, and only once.
		Assert.Equal(1, calls);
	}

	[Fact]
	public void TheEditorMockUnlocksTheGameWhichEndsTheAds()
	{
		// In the editor the money manager is the mock, which answers within Buy's frames and fails
		// any restore.
		Application.isEditor = true;
		ChartBoostControl ads = this.Start(HVBuildTarget.Android, HVBuildVariant.Lite);
		Assert.IsType<MoneyManagerEditor>(Managers.Money);
		Assert.Equal("bought GameUnlock", Buy(IAPProduct.GameUnlock));
		Assert.True(Managers.Profile.IAP_GameUnlock_Unlocked_Get());
		// Once the game is unlocked, all four leaves call back at once, with no level ad.
		Assert.Equal(4, LeaveLevels(ads, 4));
		bool restoreFailed = false;
		Managers.Money.PurchasesRestoreFailed += () => restoreFailed = true;
		Managers.Money.RestorePurchases();
		Assert.True(restoreFailed);
	}

	[Fact]
	public void TheFullBuildShowsNoInterstitials()
	{
		ChartBoostControl ads = this.Start(HVBuildTarget.Android, HVBuildVariant.Full);
		EngineHost.RunSeconds(2.0f);
		Assert.Equal(4, LeaveLevels(ads, 4));
		// The full build still shows the startup cross promotion.
		Assert.Equal(new[] { "OnStartUpCrossPromo" }, this.shownAds);
	}

	[Fact]
	public void TheProductListMapsBothWaysIgnoringCase()
	{
		// Products and ids pair by position. Ids are matched without regard to case; an unknown
		// product gives null and an unknown id gives None.
		MoneyManagerProductList list = new MoneyManagerProductList(new[] { IAPProduct.Puzzle, IAPProduct.FoodFight }, new[] { "id.puzzle", "id.food" });
		Assert.Equal("id.food", list.ValueFromProduct(IAPProduct.FoodFight));
		Assert.Null(list.ValueFromProduct(IAPProduct.Rampage));
		Assert.Equal(IAPProduct.Puzzle, list.ProductFromValue("ID.Puzzle"));
		Assert.Equal(IAPProduct.None, list.ProductFromValue("id.other"));
		Assert.Equal(new[] { "id.puzzle", "id.food" }, list.GetProductIds());
	}

	[Fact]
	public void AmazonUsesLiteIdsAndOnlyAPaidPurchaseUnlocks()
	{
		this.Start(HVBuildTarget.Amazon, HVBuildVariant.Lite);
		// Before the store's first frame the manager is not ready, so the purchase fails naming
		// None.
		Assert.Equal("failed None", Buy(IAPProduct.GameUnlock));
		EngineHost.Frame();
		Assert.True(Managers.Money.IsInitialized());
		Assert.Equal("failed GameUnlock", Buy(IAPProduct.GameUnlock));
		BillingStandIn.MarkPaid("bagit_iap_gameunlock_lite");
		Assert.Equal("bought GameUnlock", Buy(IAPProduct.GameUnlock));
		Assert.True(Managers.Profile.IAP_GameUnlock_Unlocked_Get());
	}

	[Fact]
	public void GoogleQueriesTheInventoryThenBuysAndConsumesACurrency()
	{
		this.Start(HVBuildTarget.Android, HVBuildVariant.Lite);
		Assert.Equal("failed None", Buy(IAPProduct.CurrencyTier1));
		// Google becomes ready only after billing support and the inventory query have answered,
		// which takes a few frames.
		EngineHost.RunUntil(() => Managers.Money.IsInitialized(), 10);
		Assert.Equal("failed CurrencyTier1", Buy(IAPProduct.CurrencyTier1));
		BillingStandIn.MarkPaid("bagit_iap_currency_tier1_managed");
		Assert.Equal("bought CurrencyTier1", Buy(IAPProduct.CurrencyTier1));
		// A currency is consumed once bought, so it never shows as a purchased product.
		Assert.Empty(Managers.Money.GetPurchasedProducts());
	}

	[Fact]
	public void SkyNetFailsWhileNobodyIsSignedIn()
	{
		this.Start(HVBuildTarget.SkyNet, HVBuildVariant.Lite);
		EngineHost.Frame();
		// With nobody signed in the store never initializes, and a purchase fails naming None.
		Assert.False(Managers.Money.IsInitialized());
		Assert.Equal("failed None", Buy(IAPProduct.GameUnlock));
	}

	[Fact]
	public void StoreKitBuysUnderTheBundleIdAndHonoursParentalControl()
	{
		this.Start(HVBuildTarget.iOS, HVBuildVariant.Lite);
		Assert.Equal("failed None", Buy(IAPProduct.GameUnlock));
		EngineHost.Frame();
		// With payments not allowed the purchase fails naming None, even though the sku is paid.
		StoreKitBinding.paymentsAllowed = false;
		BillingStandIn.MarkPaid("YOUR_APP_BUNDLE_ID.gameunlock");
		Assert.Equal("failed None", Buy(IAPProduct.GameUnlock));
		StoreKitBinding.paymentsAllowed = true;
		Assert.Equal("bought GameUnlock", Buy(IAPProduct.GameUnlock));
		Assert.Contains(IAPProduct.GameUnlock, Managers.Money.GetPurchasedProducts());
		Assert.Equal("failed None", Buy(IAPProduct.UltimateBagger));

		bool restored = false;
		Managers.Money.PurchasesRestoreSucceeded += () => restored = true;
		Managers.Money.RestorePurchases();
		// The restore answers on the next frame.
		EngineHost.Frame();
		Assert.True(restored);
	}
}
