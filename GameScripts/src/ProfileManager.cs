using UnityEngine;

/// <summary>
/// The player's profile, kept in PlayerPrefs.
/// </summary>
public class ProfileManager
{
	private const string BOOT_COUNT_KEY = "Analytics_BootCount";
	private const string GAME_UNLOCK_KEY = "IAP_GameUnlock_Unlocked";
	private int bootCount;

	/// <summary>
	/// Made once per start of the game, which it counts.
	/// </summary>
	public ProfileManager()
	{
		this.bootCount = PlayerPrefs.GetInt(BOOT_COUNT_KEY, 0) + 1;
		PlayerPrefs.SetInt(BOOT_COUNT_KEY, this.bootCount);
	}

	public int Analytics_BootCount()
	{
		return this.bootCount;
	}

	public bool IAP_GameUnlock_Unlocked_Get()
	{
		return PlayerPrefs.GetInt(GAME_UNLOCK_KEY, 0) == 1;
	}

	public void IAP_GameUnlock_Unlocked_Set(bool unlocked)
	{
		PlayerPrefs.SetInt(GAME_UNLOCK_KEY, unlocked ? 1 : 0);
	}
}
