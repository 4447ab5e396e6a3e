/// <summary>
/// The build language, which helps pick the Chartboost app id with target and variant.
/// </summary>
public enum HVBuildLanguage
{
	Default,
	Chinese
}
