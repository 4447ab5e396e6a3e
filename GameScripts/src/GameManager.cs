/// <summary>
/// Holds the current shift, whose goals and failureCondition the grid reads and writes.
/// </summary>
public class GameManager
{
	public BAG_Shift currentShift;
}
