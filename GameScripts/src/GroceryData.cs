using System;

/// <summary>
/// The gameplay data of one grocery: its type, whether it broke, and the grid cell it stands on.
/// </summary>
[Serializable]
public class GroceryData
{
	public BAG_Grocery owner;
	public bool isBroken;
	public GroceryType groceryType;
	public int x;
	public int y;
}
