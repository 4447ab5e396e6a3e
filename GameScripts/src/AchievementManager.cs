/// <summary>
/// Holds the shared instance and two Achievement fields, one built with 1 and one with 10.
/// </summary>
public class AchievementManager
{
	public static AchievementManager instance;

	public Achievement achGameObjectsOneOfEach = new Achievement(1);
	public Achievement achGameFullBags = new Achievement(10);
}
