/// <summary>
/// The kinds of grocery; the value indexes per-type counts, so GROCERY_TYPE_MAX stays last.
/// </summary>
public enum GroceryType
{
	NONE = 0,
	BANANA_L,
	BANANA_R,
	GROCERY_TYPE_MAX
}
