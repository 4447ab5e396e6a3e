/// <summary>
/// What the build was made for; a build sets these.
/// </summary>
public static class BuildSettings
{
	public static HVBuildTarget BuildTarget = HVBuildTarget.Android;
	public static HVBuildVariant BuildVariant = HVBuildVariant.Lite;
	public static HVBuildLanguage BuildLanguage = HVBuildLanguage.Default;
	public static HVBuildAdvertising BuildAdvertising = HVBuildAdvertising.Chartboost;
}
