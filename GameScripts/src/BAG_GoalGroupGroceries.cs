/// <summary>
/// The groceries of the group's types must stand together in the bag.
/// </summary>
public class BAG_GoalGroupGroceries : BAG_Goal
{
	public GroceryGroup group;

	public GroceryGroup GetGroup()
	{
		return this.group;
	}
}
