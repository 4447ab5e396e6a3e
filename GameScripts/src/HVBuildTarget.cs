/// <summary>
/// The store platform a build is made for; it selects the money manager and the app ids.
/// </summary>
public enum HVBuildTarget
{
	iOS,
	iOSUniversal,
	Android,
	Amazon,
	SkyNet
}
