/// <summary>
/// Passes the grocery's data to the base event and also keeps it in a typed field.
/// </summary>
public class EventGroceryAdded : EventBase
{
	public GroceryData groceryData;

	public EventGroceryAdded(GroceryData groceryData) : base(EventKind.EventGroceryAdded, groceryData)
	{
		this.groceryData = groceryData;
	}
}
