/*
 * Loads a banner ad from a line-based feed. ProcessTextFile reads a promo id, a link and an image
 * URL, skips promos already recorded as clicked in PlayerPrefs, and swaps in a language-specific
 * image if one matches. It then fetches the image from a disk cache, or downloads and caches it.
 * Once the texture lands on the banner material, IsReady turns true; a click logs analytics,
 * records the id and opens the link. Download state lives in downloadingFile, which two coroutines
 * started together share.
 */
using System.Collections;
using UnityEngine;

public class NorvitiaAdBanner : MonoBehaviour
{
	[HideInInspector]
	public string PromoId = string.Empty;
	/// <summary>
	/// PlayerPrefs key holding clicked promo ids, each prefixed with "|", such as "|promoa|promob".
	/// </summary>
	public const string KEY_ALREADYCLICKED = "BannerAlreadyClicked";
	public Material MaterialBannerAd;     

	private string openUrl = string.Empty;     
	private string imageUrl = string.Empty;     
	[HideInInspector]
	public bool IsReady = false;      

	private WWW downloadingFile = null;

	public void ButtonClickedAd()
	{
		SceneMain.Instance.AnalyticsLogEvent("Banner Ad Clicked - " + PromoId.Trim());
		SetClicked();
		Application.OpenURL(openUrl);
	}

	public void SetClicked()
	{
		// Appends the id to the stored list and clears IsReady, so the banner is no longer
		// offered.
		string already = PlayerPrefs.GetString(KEY_ALREADYCLICKED);
		already += "|" + PromoId;
		PlayerPrefs.SetString(KEY_ALREADYCLICKED, already);
		IsReady = false;
	}

	public void ProcessTextFile(string text)
	{
		string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.None);
		// Needs at least three lines (upper bound 2): id, open URL, image URL. Shorter text is
		// ignored.
		if (lines.GetUpperBound(0) >= 2)
		{
			string alreadyDone = PlayerPrefs.GetString(KEY_ALREADYCLICKED);
			PromoId = lines[0].ToLower();
			// An exact id match on the stored list.
			if (!(alreadyDone + "|").Contains("|" + PromoId + "|"))
			{
				this.openUrl = lines[1];
				this.imageUrl = lines[2];

				if (lines.GetUpperBound(0) >= 3 && !string.IsNullOrEmpty(Globals.TheOptions.Language))
				{
					for (int i = 3; i < lines.GetUpperBound(0) + 1; ++i)
					{
						if (lines[i].ToLower().Contains(Globals.TheOptions.Language.ToLower()))
						{
							// When several lines match, the last one wins. The language prefix is
							// matched in any case; the image URL keeps its own.
							imageUrl = System.Text.RegularExpressions.Regex.Replace(lines[i], System.Text.RegularExpressions.Regex.Escape(Globals.TheOptions.Language) + "=", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
						}
					}
				}

				if (!string.IsNullOrEmpty(imageUrl))
				{
					string cachedPath = GetCachedPath(imageUrl);
					if (System.IO.File.Exists(cachedPath))
					{
						// if cached, load the cached image
						byte[] imageBytes = System.IO.File.ReadAllBytes(cachedPath);
						// The 1×1 size is only a starting size; LoadImage resizes the texture to
						// the decoded image.
						Texture2D texture = new Texture2D(1, 1, TextureFormat.DXT1, false);
						texture.LoadImage(imageBytes);
						ProcessImageFile(texture);
					}
					else
					{
						// DownloadFile sets downloadingFile; WaitForDownloadImage polls it once a
						// second until it is done.
						StartCoroutine(DownloadFile(this.imageUrl));
						StartCoroutine(WaitForDownloadImage());
					}
				}
			}
		}
	}

	void ProcessImageFile(Texture2D image)
	{
		if (MaterialBannerAd != null)
		{
			MaterialBannerAd.mainTexture = image;
			IsReady = true;
		}
	}

	IEnumerator DownloadFile(string file)
	{
		downloadingFile = new WWW(file);
		yield return downloadingFile;
	}

	IEnumerator WaitForDownloadImage()
	{
		bool finished = false;
		while (!finished)
		{
			if (downloadingFile != null)
			{
				yield return new WaitForSeconds(1);
				if (downloadingFile != null && downloadingFile.isDone)
				{
					string theError = downloadingFile.error;
					// Texture and bytes are read only when the error is empty; otherwise both stay
					// null and nothing is cached or applied.
					Texture2D theTexture = string.IsNullOrEmpty(theError) ? downloadingFile.textureNonReadable : null;
					byte[] theBytes = string.IsNullOrEmpty(theError) ? downloadingFile.bytes : null;
					finished = true;
					// Clearing the shared field ends any other poller through its else branch.
					downloadingFile = null;
					if (theError == null && theTexture != null)
					{
						string path = GetCachedPath(imageUrl);
						System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
						System.IO.File.WriteAllBytes(path, theBytes);
						theBytes = null;
						ProcessImageFile(theTexture);
					}
				}
			}
			// another check of the promo (the feed read again) took the download
			else
			{
				finished = true;
			}
		}
	}

	private string GetCachedPath(string URL)
	{
		// The cache file name comes from Globals.ExtractWwwFilename, so two URLs giving the same
		// name share one file.
		return Application.persistentDataPath + "/" + Globals.ExtractWwwFilename(URL);
	} 
}
