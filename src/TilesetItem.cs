using UnityEngine;

/// <summary>
/// A tileset choice of the options panel; a click hands it to OptionsBehaviour.SelectedTileset.
/// TilesetScName is the sprite collection, which names the asset bundle.
/// </summary>
public class TilesetItem : MonoBehaviour
{
	public string Tileset;
	public string TilesetScName;
	public bool IsAssetBundle;
	public tk2dBaseSprite SpriteSelected;
	public tk2dUIItem uiItem;

	private void OnEnable()
	{
		uiItem.OnClickUIItem += OnClick;
	}

	private void OnDisable()
	{
		uiItem.OnClickUIItem -= OnClick;
	}

	private void OnClick(tk2dUIItem theUIItem)
	{
		SceneMain.Instance.TheOptionsBehaviour.SelectedTileset(this);
	}

	// The same url and version that LoadAssetBundle downloads it with.
	public bool IsAssetBundleCached()
	{
		return Caching.IsVersionCached(Globals.GetAssetBundleUrl(TilesetScName, string.Empty), Globals.VERSION_ASSETBUNDLES);
	}
}
