using UnityEngine;

/// <summary>
/// A background choice of the options panel; a click hands it to OptionsBehaviour.SelectedBackground.
/// </summary>
public class BackgroundItem : MonoBehaviour
{
	public string Background;
	public bool IsPremium;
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
		SceneMain.Instance.TheOptionsBehaviour.SelectedBackground(this);
	}

	// The same url and version that LoadAssetBundle downloads it with.
	public bool IsAssetBundleCached()
	{
		return Caching.IsVersionCached(Globals.GetAssetBundleUrl(Background, string.Empty), Globals.VERSION_ASSETBUNDLES);
	}
}
