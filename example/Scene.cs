// Builds in code the scene objects that the game's scenes hold, as the host has no scene files.
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// The game's start object; made first, as its Awake makes the managers.
	/// </summary>
	public static Managers Managers()
	{
		return new GameObject("Managers").AddComponent<Managers>();
	}

	/// <summary>
	/// A bag prefab: art sprite, flame sprite, walls, a gridX by gridY grid, device and tutorial
	/// panels, and the rocket effect.
	/// </summary>
	public static GameObject BagPrefab(int gridX, int gridY)
	{
		GameObject prefab = EngineHost.NewPrefab("Bag");
		Child(prefab, "Art").AddComponent<Sprite>();
		Child(prefab, "Walls").AddComponent<Collider>();
		Bag bag = prefab.AddComponent<Bag>();
		bag.flameSprite = Child(prefab, "Flame").AddComponent<Sprite>();
		bag.grid = Child(prefab, "Grid").AddComponent<BAG_Grid>();
		bag.grid.gridX = gridX;
		bag.grid.gridY = gridY;
		bag.baggingDevicePrefab = EngineHost.NewPrefab("BaggingDevice");
		bag.baggingDevicePrefab.AddComponent<UIPanel>();
		bag.baggingTutorialPrefab = EngineHost.NewPrefab("BaggingTutorial");
		bag.baggingTutorialPrefab.AddComponent<UIPanel>();
		bag.rocketVFX = EngineHost.NewPrefab("RocketVFX");
		return prefab;
	}

	/// <summary>
	/// A shift of bagCount bags whose goal groups the given types; it brings in its first bag.
	/// </summary>
	public static BAG_Shift Shift(GameObject bagPrefab, int bagCount, params GroceryType[] group)
	{
		GameObject shiftObject = new GameObject("Shift");
		// Inactive while its fields are set, as a scene's data is loaded before Awake.
		shiftObject.SetActive(false);
		BAG_Shift shift = shiftObject.AddComponent<BAG_Shift>();
		shift.bagPrefab = bagPrefab;
		shift.bagCount = bagCount;
		shift.backgroundGO = new GameObject("Background");
		Child(shift.backgroundGO, "Sky").AddComponent<Sprite>();
		Child(shift.backgroundGO, "Shelves").AddComponent<Sprite>();
		BAG_GoalGroupGroceries goal = shiftObject.AddComponent<BAG_GoalGroupGroceries>();
		goal.group.groceries.AddRange(group);
		shift.goals.Add(goal);
		shiftObject.SetActive(true);
		return shift;
	}

	public static NemesisManager Nemesis(params GroceryType[] types)
	{
		GameObject nemesisObject = new GameObject("Nemesis");
		nemesisObject.SetActive(false);
		NemesisManager nemesis = nemesisObject.AddComponent<NemesisManager>();
		EngineHost.SetSerialized(nemesis, "nemesisTypes", new List<GroceryType>(types));
		nemesisObject.SetActive(true);
		return nemesis;
	}

	/// <summary>
	/// A grocery of the given type standing on cell (x, y), with its face, fragility and body.
	/// </summary>
	public static BAG_Grocery Grocery(GroceryType type, int x, int y)
	{
		GameObject groceryObject = new GameObject(type + " " + x + "," + y);
		groceryObject.transform.position = new Vector3(x, y, 0);
		groceryObject.AddComponent<Rigidbody>();
		BAG_Grocery grocery = groceryObject.AddComponent<BAG_Grocery>();
		grocery.groceryData.groceryType = type;
		grocery.groceryData.x = x;
		grocery.groceryData.y = y;
		grocery.groceryAnim = groceryObject.AddComponent<BAG_GroceryAnim>();
		grocery.fragility = groceryObject.AddComponent<BAG_GroceryFragility>();
		grocery.fragility.brokenVFXPrefab = EngineHost.NewPrefab("BrokenVFX");
		return grocery;
	}

	/// <summary>
	/// Drops a new grocery into the bag, as the drag code does when the player lets go.
	/// </summary>
	public static BAG_Grocery Drop(GroceryType type, int x, int y)
	{
		BAG_Grocery grocery = Grocery(type, x, y);
		EventManager.FireEvent(new EventGroceryAdded(grocery.groceryData));
		return grocery;
	}

	public static GameObject Decal(float x)
	{
		GameObject decal = new GameObject("Decal at " + x);
		decal.transform.position = new Vector3(x, 0, 0);
		decal.AddComponent<Renderer>();
		return decal;
	}
}
