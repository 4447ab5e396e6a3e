/// <summary>
/// Passes the broken grocery's data to the base event and keeps it in a typed field.
/// </summary>
public class EventGroceryBroken : EventBase
{
	public GroceryData groceryData;

	public EventGroceryBroken(GroceryData groceryData) : base(EventKind.EventGroceryBroken, groceryData)
	{
		this.groceryData = groceryData;
	}
}
