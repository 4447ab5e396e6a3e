/*
 * Maps the groceries that are children of this transform onto a gridX by gridY array of cells,
 * then answers questions about which ones touch. GridHasChanged rebuilds the array from each
 * child's groceryData coordinates, so it has to run again after groceries arrive, leave or move,
 * or after gridX or gridY change; Awake runs it once. GetNeighbors reads the array, IsJoined
 * spreads outward through side neighbours only, and CheckGroupings uses IsJoined to mark the
 * current shift failed for a group goal whose groceries are split.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bag's cells: which grocery under this transform stands on each.
/// </summary>
public class BAG_Grid : MonoBehaviour
{
	public int gridX = 4;
	public int gridY = 4;
	private BAG_Grocery[,] cells;

	void Awake()
	{
		this.GridHasChanged();
	}

	public void GridHasChanged()
	{
		// Children whose coordinates fall outside the grid are skipped. Two children on one cell
		// leave the later child in that cell.
		this.cells = new BAG_Grocery[this.gridX, this.gridY];
		foreach (Transform child in this.transform)
		{
			BAG_Grocery grocery = child.GetComponent<BAG_Grocery>();
			if (grocery != null && this.InGrid(grocery.groceryData.x, grocery.groceryData.y))
			{
				this.cells[grocery.groceryData.x, grocery.groceryData.y] = grocery;
			}
		}
	}

	/// <summary>
	/// Adds each other grocery whose cell touches the grocery's cell; corners count when asked.
	/// </summary>
	public void GetNeighbors(BAG_Grocery grocery, ref List<BAG_Grocery> neighbors, bool includeCorners)
	{
		for (int dx = -1; dx <= 1; dx++)
		{
			for (int dy = -1; dy <= 1; dy++)
			{
				int x = grocery.groceryData.x + dx;
				int y = grocery.groceryData.y + dy;
				// The reference check skips the grocery's own cell, and corners are the steps
				// where both dx and dy are nonzero. Hits are appended to what the list already
				// holds, in scan order: dx from -1 up, and dy from -1 up within each dx.
				if ((includeCorners || dx == 0 || dy == 0) && this.InGrid(x, y) && this.cells[x, y] != null && this.cells[x, y] != grocery)
				{
					neighbors.Add(this.cells[x, y]);
				}
			}
		}
	}

	/// <summary>
	/// A group goal whose groceries are not all joined through neighbours fails the shift.
	/// </summary>
	public void CheckGroupings()
	{
		foreach (BAG_Goal goal in Managers.Game.currentShift.goals)
		{
			BAG_GoalGroupGroceries groupGoal = goal as BAG_GoalGroupGroceries;
			if (groupGoal != null && !this.IsJoined(groupGoal.GetGroup().groceries))
			{
				// Each split group overwrites failureCondition, so the last split goal in the list
				// is the one that stays.
				Managers.Game.currentShift.failureCondition = goal;
			}
		}
	}

	private bool IsJoined(List<GroceryType> types)
	{
		List<BAG_Grocery> members = new List<BAG_Grocery>();
		foreach (BAG_Grocery grocery in this.cells)
		{
			if (grocery != null && types.Contains(grocery.groceryData.groceryType))
			{
				members.Add(grocery);
			}
		}
		// A group with no grocery in the bag counts as joined.
		if (members.Count == 0)
		{
			return true;
		}
		// reached is used as both the result and the queue: the loop runs until no new member is
		// added. Example: R at 0,0 and L at 1,1 touch only at a corner, so reached stays at 1 of 2
		// and the result is false.
		List<BAG_Grocery> reached = new List<BAG_Grocery> { members[0] };
		for (int i = 0; i < reached.Count; i++)
		{
			List<BAG_Grocery> neighbors = new List<BAG_Grocery>();
			this.GetNeighbors(reached[i], ref neighbors, false);
			foreach (BAG_Grocery neighbor in neighbors)
			{
				if (members.Contains(neighbor) && !reached.Contains(neighbor))
				{
					reached.Add(neighbor);
				}
			}
		}
		return reached.Count == members.Count;
	}

	private bool InGrid(int x, int y)
	{
		return x >= 0 && x < this.gridX && y >= 0 && y < this.gridY;
	}
}
