/// <summary>
/// Products the money managers sell. Failed purchases report None when no product could be named.
/// </summary>
public enum IAPProduct
{
	None,
	GameUnlock,
	Rampage,
	Puzzle,
	Frankenfizzy,
	UltimateBagger,
	EndlessRampage,
	PowerSurge,
	CurrencyDoubler,
	CurrencyTier1,
	CurrencyTier2,
	CurrencyTier3,
	CurrencyTier4,
	BalancedBreakfast,
	FoodFight
}
