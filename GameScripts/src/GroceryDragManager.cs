public class GroceryDragManager
{
	/// <summary>
	/// The grocery the player holds; null when none.
	/// </summary>
	public BAG_Grocery draggedGrocery;
}
