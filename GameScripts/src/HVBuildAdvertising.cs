/// <summary>
/// The ad network chosen for a build, set through BuildSettings.BuildAdvertising.
/// </summary>
public enum HVBuildAdvertising
{
	None,
	Chartboost
}
