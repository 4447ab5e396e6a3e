// Stand-in for the Chartboost ad service's plugin. Before init every call fails to load; after it
// a location that was cached shows its ad, which the viewer closes, and an uncached one fails.
// Callbacks arrive on a later frame from the ChartBoostManager component.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChartBoostManager : StandInManager<ChartBoostManager>
{
	public static Action<string> didCacheInterstitialEvent;
	public static Action<string> didFailToLoadInterstitialEvent;
	public static Action<string> didDismissInterstitialEvent;
	public static Action<string> didCloseInterstitialEvent;
	public static Action<string> didClickInterstitialEvent;

	/// <summary>
	/// The plugin's state ends with its manager; the next start of the game begins afresh.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		ChartBoostBinding.Reset();
	}
}

public static class ChartBoostBinding
{
	private static readonly HashSet<string> cached = new HashSet<string>();

	/// <summary>
	/// Locations that the ad network has no ad for; the host sets them.
	/// </summary>
	public static readonly HashSet<string> noFill = new HashSet<string>();

	/// <summary>
	/// The app id of the last init, null before it.
	/// </summary>
	public static string appId { get; private set; }

	internal static void Reset()
	{
		cached.Clear();
		appId = null;
	}

	public static void init(string id, string signature)
	{
		appId = id;
		Debug.Log("Chartboost: init " + id);
	}

	public static void cacheInterstitial(string location)
	{
		if (appId != null && !noFill.Contains(location))
		{
			cached.Add(location);
			ChartBoostManager.Post(() => ChartBoostManager.Raise(ChartBoostManager.didCacheInterstitialEvent, location));
		}
		else
		{
			ChartBoostManager.Post(() => ChartBoostManager.Raise(ChartBoostManager.didFailToLoadInterstitialEvent, location));
		}
	}

	public static void showInterstitial(string location)
	{
		if (appId != null && cached.Remove(location))
		{
			Debug.Log("Chartboost: showing the ad at " + location);
			ChartBoostManager.Post(() => ChartBoostManager.Raise(ChartBoostManager.didCloseInterstitialEvent, location));
		}
		else
		{
			Debug.Log("Chartboost: no ad to show at " + location);
			ChartBoostManager.Post(() => ChartBoostManager.Raise(ChartBoostManager.didFailToLoadInterstitialEvent, location));
		}
	}
}
