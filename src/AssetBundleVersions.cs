using System.Collections.Generic;

/// <summary>
/// Versions of the asset bundles that were rebuilt, by bundle name (key + "-" + platform); a bundle
/// that is not listed is at version 1.
/// </summary>
public static class AssetBundleVersions
{
	private static readonly Dictionary<string, AssetBundleVersionsItem> Items = new Dictionary<string, AssetBundleVersionsItem>();

	public static AssetBundleVersionsItem GetItem(string key)
	{
		AssetBundleVersionsItem item;
		Items.TryGetValue(key, out item);
		return item;
	}
}

public class AssetBundleVersionsItem
{
	public int Version = 1;
}
