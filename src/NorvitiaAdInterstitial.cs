/*
 * Shows a full-screen interstitial promo once its image is ready. ProcessTextFile parses the feed
 * (id, link, image, message, then optional language pairs), skips ids stored as handled, and loads
 * the image from a cache or downloads it. ProcessImageFile sets the material and calls Show, which
 * opens the window only if this happens within TIME_MAX seconds of the load starting. The Yes, No
 * and Maybe Later handlers hide the panel; Yes and No also record the id so the promo isn't
 * offered again, and mark a matching banner as clicked.
 */
using System.Collections;
using UnityEngine;

public class NorvitiaAdInterstitial : MonoBehaviour
{
	public const string KEY_ALREADYCLICKED = "InterstitialAlreadyClicked";

	/// <summary>
	/// Seconds allowed between starting the image load and showing it. A load started at 10.0 and
	/// ready at 13.5 gives 3.5 &gt; 3, so nothing is shown.
	/// </summary>
	public const int TIME_MAX = 3;
	public Material MaterialInterstitialAd;
	public tk2dSlicedSprite SpriteBlackBackground;
	public Transform TransformWindow;
	public tk2dTextMesh LabelMessage;

	private string openUrl = string.Empty;     
	private string imageUrl = string.Empty;     
	private string messageText = string.Empty;     
	private string promoId = string.Empty;

	[HideInInspector]
	public bool IsReady = false;       
	[HideInInspector]
	public bool IsActive = false;       

	private WWW downloadingFile = null;

	/// <summary>
	/// Set in ProcessTextFile when an image load begins; Show compares Time.time against it.
	/// </summary>
	private float timeStarted;

	public void Show()
	{
		if (Time.time - timeStarted > TIME_MAX)
		{
			return;
		}

		IsActive = true;
		// A message of "none", in any case, means no text is shown.
		if (messageText.ToLower() == "none")
		{
			messageText = string.Empty;
		}                 

		LabelMessage.text = messageText;
		// maxChars is set to the text's length so the text mesh can hold the whole message.
		LabelMessage.maxChars = LabelMessage.text.Length;
		LabelMessage.Commit();

		TransformWindow.SetY(0.0f);

		// The backdrop fades to half-opaque black while the window scales from zero to one over
		// 0.3 s; then the panel moves to the origin and is activated.
		FadeInBlack();
		TransformWindow.localScale = Vector3.zero;
		TransformWindow.scaleTo(0.3f, Vector3.one, false);
		SceneMain.Instance.TransformPanelNorvitiaAdInterstitial.SetWithCurrentZ(Vector3.zero);
		SceneMain.Instance.TransformPanelNorvitiaAdInterstitial.gameObject.SetActive(true);
	}

	private void Hide()
	{
		SceneMain.Instance.TransformPanelNorvitiaAdInterstitial.gameObject.SetActive(false);
		// Moves the panel to POSITION_COMPLETELY_HIDDEN, the reverse of Show moving it to the
		// origin.
		SceneMain.Instance.TransformPanelNorvitiaAdInterstitial.SetWithCurrentZ(SceneMain.POSITION_COMPLETELY_HIDDEN);
		IsActive = false;
	}                 

	public void FadeInBlack()
	{
		SpriteBlackBackground.color = new Color(0, 0, 0, 0);
		SpriteBlackBackground.gameObject.SetActive(true);
		Go.to(SpriteBlackBackground, 0.3f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0.5f), false));
	}

	public void FadeOutBlack()
	{
		// The onComplete callback deactivates the backdrop only once it is fully transparent.
		Go.to(SpriteBlackBackground, 0.3f, new GoTweenConfig().colorProp("color", new Color(0, 0, 0, 0), false).onComplete(TweenFadeOutBlackCompleted));
	}

	public void TweenFadeOutBlackCompleted(AbstractGoTween tween)
	{
		SpriteBlackBackground.gameObject.SetActive(false);
	}

	private void ButtonYes()
	{
		// Yes and No both record the promo; Maybe Later only hides it, so the promo can come back
		// with the next feed.
		Hide();
		SceneMain.Instance.AnalyticsLogEvent("Interstitial Ad Clicked - " + promoId.Trim());
		SetAsClicked();
		Application.OpenURL(openUrl);
	}

	private void ButtonNo()
	{
		Hide();
		SetAsClicked();
	}

	private void ButtonMaybeLater()
	{
		Hide();
	}

	private void SetAsClicked()
	{
		string already = PlayerPrefs.GetString(KEY_ALREADYCLICKED);
		already += "|" + promoId;
		PlayerPrefs.SetString(KEY_ALREADYCLICKED, already);

		// The banner is marked only when it is ready and shows the same promo id.
		if (SceneMain.Instance.TheNorvitiaAdBanner.IsReady && SceneMain.Instance.TheNorvitiaAdBanner.PromoId == promoId)
		{
			SceneMain.Instance.TheNorvitiaAdBanner.SetClicked();
		}
	}

	public void ProcessTextFile(string text)
	{
		string[] lines = text.Split(new string[] { "\n" }, System.StringSplitOptions.None);
		// Needs at least four lines (upper bound 3): id, open URL, image URL, message. Shorter
		// feeds are ignored.
		if (lines.GetUpperBound(0) >= 3)
		{
			string alreadyDone = PlayerPrefs.GetString(KEY_ALREADYCLICKED);
			promoId = lines[0].ToLower();
			if (!(alreadyDone + "|").Contains("|" + promoId + "|"))
			{
				this.openUrl = lines[1];
				this.imageUrl = lines[2];
				this.messageText = lines[3];

				if (lines.GetUpperBound(0) >= 4 && !string.IsNullOrEmpty(Globals.TheOptions.Language))
				{
					for (int i = 4; i < lines.GetUpperBound(0) + 1; i += 2)
					{
						if (i < lines.GetUpperBound(0) && lines[i].ToLower().Contains(Globals.TheOptions.Language.ToLower()))
						{
							imageUrl = System.Text.RegularExpressions.Regex.Replace(lines[i], System.Text.RegularExpressions.Regex.Escape(Globals.TheOptions.Language) + "=", string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
							messageText = lines[i + 1].Replace("\\n", "\n");
						}
					}
				}

				if (!string.IsNullOrEmpty(imageUrl))
				{
					// The timer starts before the cache check or the network request, so download
					// time counts toward TIME_MAX.
					timeStarted = Time.time;
					string cachedPath = GetCachedPath(imageUrl);
					if (System.IO.File.Exists(cachedPath))
					{
						// if cached, load the cached image
						byte[] imageBytes = System.IO.File.ReadAllBytes(cachedPath);
						Texture2D texture = new Texture2D(1, 1, TextureFormat.DXT1, false);
						texture.LoadImage(imageBytes);
						ProcessImageFile(texture);
					}
					else
					{
						StartCoroutine(DownloadFile(this.imageUrl));
						StartCoroutine(WaitForDownloadImage());
					}
				}             
			}          
		}
	}

	/// <summary>
	/// Show runs at once, so a cached image opens the window while ProcessTextFile is still
	/// running.
	/// </summary>
	void ProcessImageFile(Texture2D image)
	{
		if (MaterialInterstitialAd != null)
		{
			MaterialInterstitialAd.mainTexture = image;
			IsReady = true;
			Show();
		}
	}

	IEnumerator DownloadFile(string file)
	{
		downloadingFile = new WWW(file);
		yield return downloadingFile;
	}

	/// <summary>
	/// Polls downloadingFile once a second. On success it caches the bytes and applies the texture;
	/// on error it just stops.
	/// </summary>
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
					Texture2D theTexture = string.IsNullOrEmpty(theError) ? downloadingFile.textureNonReadable : null;
					byte[] theBytes = string.IsNullOrEmpty(theError) ? downloadingFile.bytes : null;
					finished = true;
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
		return Application.persistentDataPath + "/" + Globals.ExtractWwwFilename(URL);
	}
}
