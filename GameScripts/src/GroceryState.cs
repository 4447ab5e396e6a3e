/// <summary>
/// A grocery's state. After a bag check the groceries are in SLEEP.
/// </summary>
public enum GroceryState
{
	ACTIVE,
	SLEEP
}
