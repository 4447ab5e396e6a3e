// The example plays the host's part: it builds the scene objects in code, as a scene would hold
// them, runs frames on the engine stand-in, and calls what the player and the rest of the game
// would call. See README.md for the commands.
using System;
using System.Collections.Generic;
using PlayerIOClient;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		// With no arguments the switch gets an empty string and falls to usage, which returns 2.
		switch (args.Length > 0 ? args[0] : "")
		{
			case "connect":
				return Connect(args);
			case "bag":
				return Bagging();
			case "ads":
				return AdsAndPurchases(args);
			default:
				Console.Error.WriteLine("usage: Example connect <gameId> <connectionId> <userId> | bag"
					+ " | ads [target] [variant] [language] [advertising] [product] [--no-fill <location>]");
				return 2;
		}
	}

	/// <summary>
	/// Connects through the web API and prints GameFS URLs built from its answer.
	/// </summary>
	private static int Connect(string[] args)
	{
		GameObject host = new GameObject("PlayerIO");
		PlayerIO.UnityInit(host.AddComponent<Host>());
		bool done = false;
		int result = 1;
		// Both callbacks set done, so the wait below ends on either answer. Only success sets
		// result to 0.
		PlayerIO.Connect(args[1], args[2], args[3], null, null, client =>
		{
			foreach (string path in new[] { "/index.html", "/images/logo.png" })
			{
				Console.WriteLine("GameFS " + path + ": " + client.GameFS.GetUrl(path) + "  secure: " + client.GameFS.GetUrl(path, true));
			}
			result = 0;
			done = true;
		}, error =>
		{
			Console.WriteLine("Connect failed: " + error.Message);
			done = true;
		});
		// Runs engine frames until a callback has answered or the limit is reached. If neither
		// came, result stays 1.
		EngineHost.RunUntil(() => done, 30000);
		return result;
	}

	/// <summary>
	/// A shift of two bags whose goal groups the banana halves.
	/// </summary>
	private static int Bagging()
	{
		Scene.Managers();
		// A 2 by 2 bag prefab and a goal that wants BANANA_L and BANANA_R kept joined.
		BAG_Shift shift = Scene.Shift(Scene.BagPrefab(2, 2), 2, GroceryType.BANANA_L, GroceryType.BANANA_R);
		Scene.Nemesis(GroceryType.BANANA_L);
		foreach (EventKind kind in Enum.GetValues(typeof(EventKind)))
		{
			// One listener per EventKind prints every event, adding userInfo when it is a bool, as
			// for EventGamePaused.
			EventManager.AddListener(evt => Console.WriteLine("  event " + evt.type + (evt.userInfo is bool ? " " + evt.userInfo : "")), kind);
		}
		bool finished = false;
		// finished turns true at EventBagFinished, and the waits below poll it.
		EventManager.AddListener(evt => finished = true, EventKind.EventBagFinished);
		// One frame runs before shift.bag is read, as in the tests.
		EngineHost.Frame();
		Bag bag = shift.bag;

		Console.WriteLine("Drop three groceries, then one that breaks:");
		List<BAG_Grocery> groceries = new List<BAG_Grocery>();
		groceries.Add(Scene.Drop(GroceryType.BANANA_L, 0, 0));
		groceries.Add(Scene.Drop(GroceryType.BANANA_R, 1, 0));
		groceries.Add(Scene.Drop(GroceryType.BANANA_L, 0, 1));
		BAG_Grocery broken = Scene.Drop(GroceryType.BANANA_R, 1, 1);
		PrintBag(bag);
		// Marking the grocery broken and firing the event takes it out of the bag's list, so the
		// second print shows three names.
		broken.groceryData.isBroken = true;
		EventManager.FireEvent(new EventGroceryBroken(broken.groceryData));
		PrintBag(bag);

		Console.WriteLine("Drag a nemesis banana over cell 1,1:");
		// Scene.Grocery makes a grocery without dropping it, standing for one held by the player.
		// It joins the bag only when EventGroceryAdded is fired below.
		BAG_Grocery held = Scene.Grocery(GroceryType.BANANA_L, 1, 1);
		Managers.GroceryDrag.draggedGrocery = held;
		// This frame, with draggedGrocery set, is when the nemesis reaction runs. In BagTests the
		// held BANANA_L and the groceries on side and corner cells next to it turn Nervous.
		EngineHost.Frame();
		Managers.GroceryDrag.draggedGrocery = null;
		// The copy with held added leaves groceries as the three bagged ones for the sleep and
		// destroy checks below.
		foreach (BAG_Grocery grocery in new List<BAG_Grocery>(groceries) { held })
		{
			Console.WriteLine("  " + grocery.name + " face: " + (grocery.groceryAnim.face.HasValue ? grocery.groceryAnim.face.ToString() : "none"));
		}
		EventManager.FireEvent(new EventGroceryAdded(held.groceryData));
		PrintBag(bag);

		Console.WriteLine("Decals: two that overlap, one apart:");
		// The argument is the decal's position. A new decal destroys earlier ones it touches, so
		// adding the one at 0.5 drops the one at 0, and the one at 5 is kept.
		GameObject[] decals = { Scene.Decal(0), Scene.Decal(0.5f), Scene.Decal(5) };
		foreach (GameObject decal in decals)
		{
			bag.AddDecal(decal);
		}
		foreach (GameObject decal in decals)
		{
			// decal != null is false once the object is destroyed, which is how dropped decals
			// show.
			Console.WriteLine("  " + decal.name + (decal != null ? " kept" : " dropped"));
		}

		Console.WriteLine("Bag check of 2 s, paused for a moment:");
		shift.StartCoroutine(bag.DoBagCheck(2.0f));
		EngineHost.RunSeconds(0.5f);
		// The second AudioSource under the managers is taken as the bagging sound. BagTests
		// instead picks the one that has a clip.
		AudioSource sound = Managers.instance.GetComponentsInChildren<AudioSource>()[1];
		// Pausing with true stops the bagging sound, and false starts it again.
		EventManager.FireEvent(new EventBase(EventKind.EventGamePaused, true));
		Console.WriteLine("  " + sound.clip.name + " playing while paused: " + sound.isPlaying);
		EventManager.FireEvent(new EventBase(EventKind.EventGamePaused, false));
		Console.WriteLine("  " + sound.clip.name + " playing after resume: " + sound.isPlaying);
		// By now bagData holds four groceries on all four cells of the 2 by 2 grid: the broken one
		// has left and held has joined. So fullness reads 100 and one full bag is counted.
		EngineHost.RunUntil(() => bag.transform.position.y > 0, 1000);
		Console.WriteLine("  fullness " + bag.bagData.fullnessPercent + "%, full bags " + AchievementManager.instance.achGameFullBags.count
			+ "/" + AchievementManager.instance.achGameFullBags.target + ", bag launched to height " + bag.transform.position.y
			+ ", groceries asleep: " + groceries.TrueForAll(g => g.state == GroceryState.SLEEP) + ", next bag: " + shift.bag.name);
		EngineHost.RunUntil(() => finished, 1000);
		// After EventBagFinished the old bag and its groceries compare equal to null, being
		// destroyed.
		Console.WriteLine("  old bag destroyed: " + (bag == null) + ", its groceries destroyed: " + groceries.TrueForAll(g => g == null));

		Console.WriteLine("Second bag, with the banana halves apart:");
		// shift.bag is now the next bag, brought in when the first was launched.
		bag = shift.bag;
		finished = false;
		// R at 0,0 and L at 1,1 touch only at a corner. IsJoined follows sides only, so the group
		// goal fails this bag.
		groceries = new List<BAG_Grocery> { Scene.Drop(GroceryType.BANANA_R, 0, 0), Scene.Drop(GroceryType.BANANA_L, 1, 1) };
		shift.StartCoroutine(bag.DoBagCheck(1.0f));
		EngineHost.RunUntil(() => finished, 1000);
		Console.WriteLine("  failed goal: " + shift.failureCondition.GetType().Name + "; exploded in order:");
		// Each frame prints and removes the groceries now moving upward, which gives the order of
		// the explosion; the loop gives up after 30 frames.
		for (int frame = 0; frame < 30 && groceries.Count > 0; frame++)
		{
			EngineHost.Frame();
			foreach (BAG_Grocery grocery in groceries.FindAll(g => g.rigidbody.velocity.y > 0))
			{
				Console.WriteLine("    " + grocery.name + " at height " + grocery.transform.position.y);
				groceries.Remove(grocery);
			}
		}
		return 0;
	}

	/// <summary>
	/// One start of the build named on the command line, four levels, two trips to
	/// the background and a purchase.
	/// </summary>
	private static int AdsAndPurchases(string[] args)
	{
		BuildSettings.BuildTarget = Arg(args, 1, HVBuildTarget.Android);
		BuildSettings.BuildVariant = Arg(args, 2, HVBuildVariant.Lite);
		BuildSettings.BuildLanguage = Arg(args, 3, HVBuildLanguage.Default);
		BuildSettings.BuildAdvertising = Arg(args, 4, HVBuildAdvertising.Chartboost);
		IAPProduct product = Arg(args, 5, IAPProduct.GameUnlock);
		// IndexOf gives -1 when the flag is absent. The word after --no-fill names a location that
		// Chartboost gives no ad for.
		int noFill = Array.IndexOf(args, "--no-fill");
		if (noFill > 0)
		{
			ChartBoostBinding.noFill.Add(args[noFill + 1]);
		}
		Scene.Managers();
		Console.WriteLine("Start " + Managers.Profile.Analytics_BootCount() + " of the " + BuildSettings.BuildTarget + " " + BuildSettings.BuildVariant + " "
			+ BuildSettings.BuildLanguage + " " + BuildSettings.BuildAdvertising + " build, store " + Managers.Money.GetType().Name);
		ChartBoostControl ads = new GameObject("ChartBoostControl").AddComponent<ChartBoostControl>();
		// In the tests the startup cross promotion closes within 2 s. From the second start, with
		// no fill for it, the startup ad closes at about 1.7 s.
		EngineHost.RunSeconds(2.0f);

		for (int level = 1; level <= 4; level++)
		{
			// number copies level because a for loop shares one variable across iterations, and
			// each callback must print its own level.
			int number = level;
			// In the tests the first three levels call the callback at once. The fourth shows an
			// ad and calls it only once the ad closes.
			ads.OnCompletingGameLevel();
			ads.OnLeavingGameLevel(() => Console.WriteLine("Level " + number + " left: the game goes on at frame " + Time.frameCount));
			EngineHost.RunSeconds(0.2f);
		}
		for (int trip = 1; trip <= 2; trip++)
		{
			Console.WriteLine("To the background and back (" + trip + "):");
			// Pause true then false stands for a trip to the background. The return from the ad's
			// own trip shows nothing, and the next return shows the startup ad.
			EngineHost.SendMessage("OnApplicationPause", true);
			EngineHost.SendMessage("OnApplicationPause", false);
			EngineHost.RunSeconds(0.2f);
		}

		string result = null;
		// The handlers only record the answer. A purchase made before the store has started fails
		// naming None, as the tests show.
		Managers.Money.PurchaseSucceeded += bought => result = "succeeded for " + bought;
		Managers.Money.PurchaseFailed += failed => result = "failed for " + failed;
		Managers.Money.Purchase(product);
		EngineHost.RunSeconds(0.2f);
		// If neither event fired within 0.2 s, "gave no answer" is printed.
		Console.WriteLine("Purchase of " + product + " " + (result ?? "gave no answer") + "; game unlocked: " + Managers.Profile.IAP_GameUnlock_Unlocked_Get());
		return 0;
	}

	private static T Arg<T>(string[] args, int index, T fallback) where T : struct
	{
		// A missing argument, or one starting with --, gives the fallback. Otherwise Enum.Parse
		// ignores case, so android gives HVBuildTarget.Android, and an unknown name throws.
		return args.Length > index && !args[index].StartsWith("--") ? Enum.Parse<T>(args[index], true) : fallback;
	}

	private static void PrintBag(Bag bag)
	{
		// Names come from bagData's list, not from the grid, so a grocery counts once it has been
		// added and until it is broken.
		List<string> names = new List<string>();
		foreach (GroceryData data in bag.bagData.groceries)
		{
			names.Add(data.owner.name);
		}
		Console.WriteLine("  bag: [" + string.Join("; ", names) + "], BANANA_L: " + bag.GetGroceriesOfType(GroceryType.BANANA_L).Count
			+ ", one of each: " + AchievementManager.instance.achGameObjectsOneOfEach.IsAchieved());
	}

	/// <summary>
	/// An empty component that only gives PlayerIO.UnityInit a MonoBehaviour to hold.
	/// </summary>
	private class Host : MonoBehaviour
	{
	}
}
