/*
 * Shows interstitials and cross-promotion through ChartBoostBinding, depending on BuildSettings.
 * Init picks the app ID and signature for the build target. cacheState records, for each of the
 * three locations, whether an interstitial is cached; the cache, finish and fail callbacks update
 * it and request a new one. A startup coroutine tries the cross-promo first, then possibly the
 * startup interstitial. OnLeavingGameLevel stores a callback and runs it either at once or when
 * the shown interstitial finishes or fails to load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class ChartBoostControl : MonoBehaviour
{
	const string BAGIT_IPAD_ID = "YOUR_CHARTBOOST_IPAD_APP_ID";
	const string BAGIT_IPAD_SIG = "YOUR_CHARTBOOST_IPAD_APP_SIGNATURE";
	const string BAGIT_IPHONE_ID = "YOUR_CHARTBOOST_IPHONE_APP_ID";
	const string BAGIT_IPHONE_SIG = "YOUR_CHARTBOOST_IPHONE_APP_SIGNATURE";
	const string BAGIT_LITE_ID = "YOUR_CHARTBOOST_LITE_APP_ID";
	const string BAGIT_LITE_SIG = "YOUR_CHARTBOOST_LITE_APP_SIGNATURE";
	const string BAGIT_CHINA_ID = "YOUR_CHARTBOOST_CHINA_APP_ID";
	const string BAGIT_CHINA_SIG = "YOUR_CHARTBOOST_CHINA_APP_SIGNATURE";
	const string BAGIT_GOOGLE_ID = "YOUR_CHARTBOOST_GOOGLE_APP_ID";
	const string BAGIT_GOOGLE_SIG = "YOUR_CHARTBOOST_GOOGLE_APP_SIGNATURE";
	const string BAGIT_GOOGLE_LITE_ID = "YOUR_CHARTBOOST_GOOGLE_LITE_APP_ID";
	const string BAGIT_GOOGLE_LITE_SIG = "YOUR_CHARTBOOST_GOOGLE_LITE_APP_SIGNATURE";
	const string BAGIT_AMAZON_ID = "YOUR_CHARTBOOST_AMAZON_APP_ID";
	const string BAGIT_AMAZON_SIG = "YOUR_CHARTBOOST_AMAZON_APP_SIGNATURE";
	const string BAGIT_AMAZON_LITE_ID = "YOUR_CHARTBOOST_AMAZON_LITE_APP_ID";
	const string BAGIT_AMAZON_LITE_SIG = "YOUR_CHARTBOOST_AMAZON_LITE_APP_SIGNATURE";
	/// <summary>
	/// levelFinishCount must reach this before leaving a level shows the level-complete
	/// interstitial.
	/// </summary>
	const int LEVELS_TO_COMPLETE = 4;
	
	string crossPromoCampaign = "OnStartUpCrossPromo";
	string startupCampaign = "OnStartUpGame";
	string levelCompleteCampaign = "OnLevelComplete";
	bool isLevelFinished;
	int levelFinishCount;
	/// <summary>
	/// Set when an interstitial is shown, so the resume caused by that ad clears it instead of
	/// showing another startup interstitial.
	/// </summary>
	bool isResumedFromChartBoost;  
	string shownLocation;
	bool receivedCrossPromoResponse;
	bool wasCrossPromoDisplayed;
	GameObject chartboostGO;
	/// <summary>
	/// Only these three locations are tracked; callbacks for any other location leave it unchanged,
	/// and IsCached reports false for them.
	/// </summary>
	Dictionary<string, bool> cacheState = new Dictionary<string, bool>();
	/// <summary>
	/// A one-shot callback that ContinueWithGame runs and then clears.
	/// </summary>
	Action continueWithGame;
	
	void Awake()
	{
		cacheState.Add(crossPromoCampaign, false);
		cacheState.Add(startupCampaign, false);
		cacheState.Add(levelCompleteCampaign, false);
		
		// Init runs after the keys are added, because its RecacheAll walks cacheState.
		Init();
	}
	
	void Start()
	{
		StartCoroutine(DisplayStartupInterstitial());
	}
	
	void OnEnable()
	{
		// Subscribing and unsubscribing use the same condition, so handlers are only attached in
		// Chartboost-advertising builds and always removed in pairs.
		if (BuildSettings.BuildAdvertising == HVBuildAdvertising.Chartboost)
		{
			ChartBoostManager.didCacheInterstitialEvent += OnCacheInterstitial;
			ChartBoostManager.didFailToLoadInterstitialEvent += OnFailToLoadInterstitial;
			ChartBoostManager.didDismissInterstitialEvent += OnFinishInterstitial;
			ChartBoostManager.didCloseInterstitialEvent += OnFinishInterstitial;
			// Dismiss, close and click are all treated as the end of an interstitial.
			ChartBoostManager.didClickInterstitialEvent += OnFinishInterstitial;
		}
	}

	void OnDisable()
	{
		if (BuildSettings.BuildAdvertising == HVBuildAdvertising.Chartboost)
		{
			ChartBoostManager.didCacheInterstitialEvent -= OnCacheInterstitial;
			ChartBoostManager.didFailToLoadInterstitialEvent -= OnFailToLoadInterstitial;
			ChartBoostManager.didDismissInterstitialEvent -= OnFinishInterstitial;
			ChartBoostManager.didCloseInterstitialEvent -= OnFinishInterstitial;
			ChartBoostManager.didClickInterstitialEvent -= OnFinishInterstitial;
		}
	}

	/// <summary>
	/// On resume, Init runs again, and when ads are allowed the startup interstitial is shown
	/// unless the pause came from our own ad; then every location is recached.
	/// </summary>
	void OnApplicationPause(bool suspended)
	{
		if (suspended)
		{

		}
		else
		{
			Init();
		}

		if (!AllowAdvertisements())
		{
			return;
		}
		
		// Fires when focus is restored after an interstitial.
		if (!suspended)
		{
			if (!this.isResumedFromChartBoost)
			{	
				DisplayInterstitial(this.startupCampaign, true);
			}
			else
			{
				this.isResumedFromChartBoost = false;
			}
			
			RecacheAll();
		}
	}

	void OnApplicationQuit()
	{
	}

	void OnLevelWasLoaded(int level)
	{
		RecacheAll();
	}
	
	public void OnCompletingGameLevel()
	{
		this.isLevelFinished = true;
	}
	
	/// <summary>
	/// Example: after four completed levels, the fourth leave calls DisplayInterstitial and the
	/// callback waits for a finish or fail callback. The count resets only when a level-complete ad
	/// finishes, so a failure or a not-yet-cached ad leaves it at 4 and the next leave tries again.
	/// </summary>
	public void OnLeavingGameLevel(Action callback)
	{
		this.continueWithGame = callback;
		
		if (!AllowAdvertisements())
		{
			ContinueWithGame();
			return;
		}
		
		if (this.isLevelFinished)
		{
			this.levelFinishCount++;
			this.isLevelFinished = false;
		}
		
		if (this.levelFinishCount >= LEVELS_TO_COMPLETE)
		{
			DisplayInterstitial(this.levelCompleteCampaign, false);
		}
		else
		{
			ContinueWithGame();
		}
	}
	
	void OnCacheInterstitial(string location)
	{
		if (cacheState.ContainsKey(location))
		{
			cacheState[location] = true;
		}
	}
	
	void OnFinishInterstitial(string location)
	{
		Debug.Log("CHARTBOOST: OnFinishInterstitial: " + location);
		// Clearing shownLocation means a later load failure for this location no longer resets
		// isResumedFromChartBoost.
		shownLocation = null;
		
		if (cacheState.ContainsKey(location))
		{
			cacheState[location] = false;
			CacheInterstitial(location);
		}
		
		if (IsCampaignLocation(location, crossPromoCampaign))
		{
			receivedCrossPromoResponse = true;
			wasCrossPromoDisplayed = true;
		}
		
		if (IsCampaignLocation(location, levelCompleteCampaign))
		{
			levelFinishCount = 0;
		}
		
		ContinueWithGame();
	}
	
	void OnFailToLoadInterstitial(string location)
	{
		Debug.Log("CHARTBOOST: OnFailToLoadInterstitial: " + location);

		if (IsCampaignLocation(location, shownLocation))
		{
			// The ad that was to be shown never came, so no resume follows from it.
			isResumedFromChartBoost = false;
			shownLocation = null;
		}

		if (cacheState.ContainsKey(location))
		{
			cacheState[location] = false;
		}
		
		if (IsCampaignLocation(location, crossPromoCampaign))
		{
			receivedCrossPromoResponse = true;
			wasCrossPromoDisplayed = false;
		}
		
		ContinueWithGame();
	}
	
	#region API	
	bool Init()
	{
		// AllowAdvertisements can only be true when AllowCrossPromo is, so this returns false
		// exactly when the build does not advertise through Chartboost.
		if ((!AllowAdvertisements() && !AllowCrossPromo()))
		{
			return false;
		}
		
		// The manager child object is created once and reused on later Init calls after a resume.
		if (this.chartboostGO == null)
		{
			this.chartboostGO = new GameObject("ChartboostManager");
			this.chartboostGO.transform.parent = this.transform;
			this.chartboostGO.AddComponent<ChartBoostManager>();
		}
		
		string chartboostID = string.Empty;
		string chartboostSIG = string.Empty;
		// Android and Amazon choose by Lite variant, iOSUniversal lets Chinese take precedence
		// over Lite, and iOS uses one pair. Any other target leaves both strings empty, so Init
		// returns false without initialising.
		if (BuildSettings.BuildTarget == HVBuildTarget.Android)
		{
			if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
			{
				chartboostID = BAGIT_GOOGLE_LITE_ID;
				chartboostSIG = BAGIT_GOOGLE_LITE_SIG;
			}
			else
			{
				chartboostID = BAGIT_GOOGLE_ID;
				chartboostSIG = BAGIT_GOOGLE_SIG;
			}
		}
		else if (BuildSettings.BuildTarget == HVBuildTarget.Amazon)
		{
			if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
			{
				chartboostID = BAGIT_AMAZON_LITE_ID;
				chartboostSIG = BAGIT_AMAZON_LITE_SIG;
			}
			else
			{
				chartboostID = BAGIT_AMAZON_ID;
				chartboostSIG = BAGIT_AMAZON_SIG;
			}
		}
		else if (BuildSettings.BuildTarget == HVBuildTarget.iOSUniversal)
		{
			if (BuildSettings.BuildLanguage == HVBuildLanguage.Chinese)
			{
				chartboostID = BAGIT_CHINA_ID;
				chartboostSIG = BAGIT_CHINA_SIG;
			}
			else if (BuildSettings.BuildVariant == HVBuildVariant.Lite)
			{
				chartboostID = BAGIT_LITE_ID;
				chartboostSIG = BAGIT_LITE_SIG;
			}
			else
			{
				chartboostID = BAGIT_IPAD_ID;
				chartboostSIG = BAGIT_IPAD_SIG;
			}
		}
		else if (BuildSettings.BuildTarget == HVBuildTarget.iOS)
		{
			chartboostID = BAGIT_IPHONE_ID;
			chartboostSIG = BAGIT_IPHONE_SIG;
		}
		
		if (!string.IsNullOrEmpty(chartboostID) && !string.IsNullOrEmpty(chartboostSIG))
		{
			ChartBoostBinding.init(chartboostID, chartboostSIG);
			RecacheAll();
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// After 1.5 s, the cross-promo is shown with forceTry. The loop then waits frame by frame
	/// until a finish or fail callback sets receivedCrossPromoResponse.
	/// </summary>
	IEnumerator DisplayStartupInterstitial()
	{
		// Wait some time for Chartboost to load.
		yield return new WaitForSeconds(1.5f);

		bool displayedCrossPromo = false;

		if (AllowCrossPromo())
		{
			receivedCrossPromoResponse = false;
			DisplayInterstitial(crossPromoCampaign, true);
			
			while (!receivedCrossPromoResponse)
			{
				yield return null;
			}
			
			displayedCrossPromo = wasCrossPromoDisplayed;
		}
		
		if (!AllowAdvertisements())
		{
			yield break;
		}
		
		if (!displayedCrossPromo)
		{
			// The startup interstitial is tried only from the second boot on, and only when no
			// cross-promo was displayed.
			if (Managers.Profile.Analytics_BootCount() > 1)
			{
				DisplayInterstitial(startupCampaign, true);
			}
		}
	}
	
	/// <summary>
	/// With forceTry, the ad is shown even if not known to be cached. Otherwise an uncached
	/// location is requested for later and the game continues immediately.
	/// </summary>
	void DisplayInterstitial(string location, bool forceTry)
	{
		if (!AllowInterstitial(location))
		{
			ContinueWithGame();
			return;
		}
		
		// Show interstitial only if it's cached.
		if (IsCached(location) || forceTry)
		{
			isResumedFromChartBoost = true;
			shownLocation = location;
			ChartBoostBinding.showInterstitial(location);
		}
		// Preload the next interstitial.
		else
		{
			CacheInterstitial(location);
			ContinueWithGame();
		}
	}
	
	void CacheInterstitial(string location)
	{
		if (!AllowInterstitial(location))
		{
			return;
		}

		if (BuildSettings.BuildAdvertising == HVBuildAdvertising.Chartboost)
		{
			ChartBoostBinding.cacheInterstitial(location);
		}
	}
	
	void ContinueWithGame()
	{
		if (this.continueWithGame != null)
		{
			this.continueWithGame();
			this.continueWithGame = null;
		}
	}
	#endregion
	
	#region Utils
	/// <summary>
	/// Requests an interstitial for each tracked location that is not yet cached and is allowed for
	/// this build.
	/// </summary>
	void RecacheAll()
	{
		foreach (KeyValuePair<string, bool> cache in cacheState)
		{
			if (!IsCached(cache.Key) && AllowInterstitial(cache.Key))
			{
				CacheInterstitial(cache.Key);
			}
		}
	}
	
	bool IsCached(string location)
	{
		if (cacheState.ContainsKey(location))
		{
			return cacheState[location];
		}
		return false;
	}
	
	bool IsCampaignLocation(string location, string campaign)
	{
		// The comparison ignores case, so a location differing only in letter case still matches.
		if (string.Compare(location, campaign, true) == 0)
		{
			return true;
		}
		return false;
	}
	
	bool AllowInterstitial(string location)
	{
		if (IsCampaignLocation(location, crossPromoCampaign) && AllowCrossPromo())
		{
			return true;
		}
			
		if (AllowAdvertisements())
		{
			return true;
		}
		
		return false;
	}

	bool AllowCrossPromo()
	{
		if (BuildSettings.BuildAdvertising != HVBuildAdvertising.Chartboost)
		{
			return false;
		}
		
		return true;
	}
	
	bool AllowAdvertisements()
	{
		// Ads are shown only in Chartboost builds of the Lite variant whose game-unlock purchase
		// has not been made.
		if (BuildSettings.BuildAdvertising != HVBuildAdvertising.Chartboost)
		{
			return false;
		}
		else if (BuildSettings.BuildVariant != HVBuildVariant.Lite)
		{
			return false;
		}
		else if (BuildSettings.BuildVariant == HVBuildVariant.Lite && Managers.Profile.IAP_GameUnlock_Unlocked_Get())
		{
			return false;
		}
		
		return true;
	}
	#endregion
}
