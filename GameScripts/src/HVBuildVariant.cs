/// <summary>
/// Full or Lite build. The full build shows no interstitials, as the tests check.
/// </summary>
public enum HVBuildVariant
{
	Full,
	Lite
}
