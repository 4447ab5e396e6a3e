using System;
using System.Collections.Generic;

[Serializable]
public class BagData
{
	public List<GroceryData> groceries;
	public float bagEndTime;
	public float fullnessPercent;

	public void Init(Bag bag)
	{
		this.groceries = new List<GroceryData>();
	}

	/// <summary>
	/// The percentage of the gridX by gridY cells that groceries stand on.
	/// </summary>
	public float GetFullnessPercentage(int gridX, int gridY)
	{
		HashSet<int> cells = new HashSet<int>();
		foreach (GroceryData grocery in this.groceries)
		{
			if (grocery.x >= 0 && grocery.x < gridX && grocery.y >= 0 && grocery.y < gridY)
			{
				cells.Add(grocery.y * gridX + grocery.x);
			}
		}
		return 100.0f * cells.Count / (gridX * gridY);
	}
}
