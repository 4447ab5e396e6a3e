using UnityEngine;

/// <summary>
/// A named bundle of assets, loaded from its folder under Resources.
/// </summary>
public class ResourceManager
{
	public static ResourceManager gameplayBundle = new ResourceManager("Gameplay");

	private string folder;

	public ResourceManager(string folder)
	{
		this.folder = folder;
	}

	public Object RetrieveAsset(string assetName)
	{
		return Resources.Load(this.folder + "/" + assetName);
	}
}
