public static class Settings
{
	public static class Debug
	{
		// Add the app's bundle id here.
		public const string bundleID = "YOUR_APP_BUNDLE_ID";
	}
}
