using System.Collections;
using UnityEngine;

public class LoadAssetBundle : MonoBehaviour
{
	/// <summary>
	/// StartCoroutine runs WwwLoad synchronously up to its first yield, so download is already
	/// assigned when it is returned here.
	/// </summary>
	public WWW GetWww(string path)
	{
		this.thePath = path;
		base.StartCoroutine(this.WwwLoad());
		return this.download;
	}

	private IEnumerator WwwLoad()
	{
		// The version is fixed (VERSION_ASSETBUNDLES), so a changed bundle at the same path is served
		// from the cache.
		this.download = WWW.LoadFromCacheOrDownload(thePath, Globals.VERSION_ASSETBUNDLES);
		yield return download;
	}

	public WWW download;

	public string thePath = string.Empty;
}
