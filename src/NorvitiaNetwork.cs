/*
 * Manages this component's network work for one scene-persistent object. It raises the
 * rate-the-app prompt after enough asks, and builds store and feed addresses from the platform
 * type. It downloads a feed file and applies its options and ad sections, and downloads a code
 * file whose key=value lines change progress or unlock packs. CheckFeed and CheckCode each start a
 * DownloadFile coroutine plus a polling coroutine, and the two share the downloadingFile field.
 * StopAllCoroutines keeps only one such pair, or one pending rate prompt, alive at a time.
 */
using System;
using System.Collections;
using UnityEngine;

public class NorvitiaNetwork : MonoBehaviour
{
    public const string ASKRATE_URL_IOS         = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=YOUR_IOS_APP_ID&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
    public const string ASKRATE_URL_AMAZON      = "http://www.amazon.com/gp/mas/dl/android?p=YOUR_ANDROID_PACKAGE_NAME";
    public const string ASKRATE_URL_ANDROID     = "market://details?id=YOUR_ANDROID_PACKAGE_NAME";
    public const string ASKRATE_URL_WINDOWSSTORE = "http://apps.microsoft.com/windows/app/mahjong-solitaire-epic/YOUR_WINDOWS_STORE_APP_ID";
    public const string ASKRATE_URL_WINDOWSPHONE = "http://www.windowsphone.com/s?appid=YOUR_WINDOWS_PHONE_APP_ID";
    public const string ASKRATE_URL_MACAPPSTORE = "macappstore://itunes.apple.com/app/mahjong-solitaire-epic/idYOUR_MAC_APP_ID?ls=1&mt=12";
    public const string ASKRATE_URL_BLACKBERRY  = "appworld://content/YOUR_BLACKBERRY_APP_ID";
    public const string ASKRATE_URL_SAMSUNG     = "samsungapps://ProductDetail/YOUR_ANDROID_PACKAGE_NAME";
    public const string ASKRATE_URL_CHROMEWEBSTORE = "https://chrome.google.com/webstore/detail/YOUR_CHROME_APP_ID";
    /// <summary>
    /// Used twice: as the number of asks before the rate prompt appears, and in ProcessTextFile as
    /// the minimum completed boards before feed ad data is applied.
    /// </summary>
    public const int    ASKRATE_COUNT           = 9;

    /// <summary>
    /// Folder name appended to OnlineOptions.feedurl by GetFeedUrlPrefix; both the feed and the
    /// code file are fetched from that folder.
    /// </summary>
    public const string FEED_URL_SUFFIX         = "mahjongsolitaireepic";

    public const int    ADSCHECK_COUNT          = 6; // the ads check is done after this number of feed visits

    // options
    public const string KEY_ADSCHECKUSAGE       = "FeedAdsCheckUsage";

    /// <summary>
    /// Cached result of the Instance lookup, so the scene search runs only until an object is
    /// found.
    /// </summary>
    private static NorvitiaNetwork     s_Instance  = null;
    /// <summary>
    /// The one in-flight request, written by DownloadFile and polled, disposed and cleared by
    /// WaitForDownloadFeed or WaitForDownloadCode; a non-null value means a request was started and
    /// not yet consumed.
    /// </summary>
    private WWW                         downloadingFile;
    /// <summary>
    /// Starts one hour in the past so the very first CheckFeed passes the 60-minute gate instead of
    /// waiting an hour after launch.
    /// </summary>
    private DateTime                    lastCheckTime = DateTime.Now.Subtract(new TimeSpan(1, 0, 0));

    public void Awake()
    {
        // Keeps the object across scene loads, so lastCheckTime and any running download survive a
        // scene change.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Lazily finds the component in the scene on first access; if none exists it returns null and
    /// logs only in the editor, so callers in a build get null silently.
    /// </summary>
    public static NorvitiaNetwork Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(NorvitiaNetwork)) as NorvitiaNetwork;
                if ((s_Instance == null) && Application.isEditor)
                    Debug.Log("Could not locate a NorvitiaNetwork object. You have to have exactly one NorvitiaNetwork in the scene.");
            }
            return s_Instance;
        }
    }

    // ASK RATE
    public void AskRate(bool showMessage)
    {
        // Does nothing outside rate builds; otherwise each call counts one ask while RateShow is
        // on, and the prompt is scheduled once the stored count reaches ASKRATE_COUNT, the online
        // showrating flag is at least 1 and the caller asked for a message.
        if (!Globals.IsRateBuild()) return;

        if (Globals.TheOptions.RateShow)
        {
            // The count is not reset in this method, so after it reaches 9 every later call with
            // showMessage true also schedules the prompt, as long as RateShow and showrating still
            // allow it.
            Globals.TheOptions.RateAskCount++;
            if ((Globals.TheOptions.RateAskCount >= ASKRATE_COUNT) && (OnlineOptions.showrating >= 1) && showMessage)
            {
                // Ends every coroutine on this component, including a running feed or code
                // download and an earlier pending prompt, so only one delayed prompt can be
                // queued.
                StopAllCoroutines();
                StartCoroutine(ThreadShowMessageBox());
            }
        }
    }

    /// <summary>
    /// Waits one second before opening the RATE message box, with empty texts and no callback.
    /// </summary>
    IEnumerator ThreadShowMessageBox()
    {
        yield return new WaitForSeconds(1.0f);

        SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.RATE, string.Empty, string.Empty, string.Empty, string.Empty, null);
    }

    /// <summary>
    /// Maps the current platform type to its review page constant; a platform type without a case,
    /// for example one added later to the enum, gets an empty string.
    /// </summary>
    public string GetUrlRateReview()
    {
        string result = string.Empty;

        switch (NorvitiaPlatform.platformType)
        {
            case NorvitiaPlatform.PlatformType.iOS:
                result = ASKRATE_URL_IOS;
                break;
            case NorvitiaPlatform.PlatformType.Amazon:
                result = ASKRATE_URL_AMAZON;
                break;
            case NorvitiaPlatform.PlatformType.GooglePlay:
                result = ASKRATE_URL_ANDROID;
                break;
            case NorvitiaPlatform.PlatformType.WindowsStore:
                result = ASKRATE_URL_WINDOWSSTORE;
                break;
            case NorvitiaPlatform.PlatformType.WindowsPhone:
                result = ASKRATE_URL_WINDOWSPHONE;
                break;
            case NorvitiaPlatform.PlatformType.MacAppStore:
                result = ASKRATE_URL_MACAPPSTORE;
                break;
            case NorvitiaPlatform.PlatformType.Blackberry:
                result = ASKRATE_URL_BLACKBERRY;
                break;
            case NorvitiaPlatform.PlatformType.Samsung:
                result = ASKRATE_URL_SAMSUNG;
                break;
            case NorvitiaPlatform.PlatformType.ChromeWebStore:
                result = ASKRATE_URL_CHROMEWEBSTORE;
                break;
        }

        return result;
    }

    /// <summary>
    /// Joins the online feed base, FEED_URL_SUFFIX and a slash; OnlineOptions.feedurl is expected
    /// to end with its own separator because none is inserted before the suffix.
    /// </summary>
    public string GetFeedUrlPrefix()
    {
        return OnlineOptions.feedurl + FEED_URL_SUFFIX + "/";
    }

    // FEED
    string GetUrlCheckFeed()
    {
        // Builds the feed address as prefix, platform tag, optional "full_" and "feed.txt"; a
        // platform without a case, such as the Chrome store, gets no tag.
        string url = string.Empty;
        string platform = string.Empty;

        switch (NorvitiaPlatform.platformType)
        {
            case NorvitiaPlatform.PlatformType.Amazon:
                platform = "amazon_";
                break;
            case NorvitiaPlatform.PlatformType.Blackberry:
                platform = "blackberry_";
                break;
            case NorvitiaPlatform.PlatformType.GooglePlay:
                platform = "android_";
                break;
            case NorvitiaPlatform.PlatformType.iOS:
                platform = "ios_";
                break;
            case NorvitiaPlatform.PlatformType.MacAppStore:
                platform = "macappstore_";
                break;
            case NorvitiaPlatform.PlatformType.Samsung:
                platform = "samsung_";
                break;
            case NorvitiaPlatform.PlatformType.WindowsPhone:
                platform = "windowsphone_";
                break;
            case NorvitiaPlatform.PlatformType.WindowsStore:
                platform = "windowsstore_";
                break;
        }

        // Either of the two KulKar options selects the "full_" variant. Example: GooglePlay with
        // KulKar set gives prefix + "android_full_feed.txt", and with neither set gives prefix +
        // "android_feed.txt".
        url = GetFeedUrlPrefix() + platform + ((Globals.TheOptions.KulKar || Globals.TheOptions.KulKar2) ? "full_" : String.Empty) + "feed.txt";

        return url;
    }

    /// <summary>
    /// Same platform tags and "full_" rule as GetUrlCheckFeed, but the name ends in "code.txt".
    /// Example: iOS with neither option set gives prefix + "ios_code.txt".
    /// </summary>
    string GetUrlCheckCode()
    {
        string url = string.Empty;
        string platform = string.Empty;

        switch (NorvitiaPlatform.platformType)
        {
            case NorvitiaPlatform.PlatformType.Amazon:
                platform = "amazon_";
                break;
            case NorvitiaPlatform.PlatformType.Blackberry:
                platform = "blackberry_";
                break;
            case NorvitiaPlatform.PlatformType.GooglePlay:
                platform = "android_";
                break;
            case NorvitiaPlatform.PlatformType.iOS:
                platform = "ios_";
                break;
            case NorvitiaPlatform.PlatformType.MacAppStore:
                platform = "macappstore_";
                break;
            case NorvitiaPlatform.PlatformType.Samsung:
                platform = "samsung_";
                break;
            case NorvitiaPlatform.PlatformType.WindowsPhone:
                platform = "windowsphone_";
                break;
            case NorvitiaPlatform.PlatformType.WindowsStore:
                platform = "windowsstore_";
                break;			
        }

        url = GetFeedUrlPrefix() + platform + ((Globals.TheOptions.KulKar || Globals.TheOptions.KulKar2) ? "full_" : String.Empty) + "code.txt";

        return url;
    }


    /// <summary>
    /// Starts a feed download only for non-portal builds that have a feed, while the network is
    /// reachable, and at most once per 60 minutes.
    /// </summary>
    public void CheckFeed()
    {
        if (Globals.IsPortalBuild()) return;
        if (!Globals.HasNorvitiaFeed()) return;
        if (Application.internetReachability == NetworkReachability.NotReachable) return;

        // Elapsed time since the last accepted check; with lastCheckTime set one hour back at
        // construction, the first call sees at least 60 minutes.
        TimeSpan ts = DateTime.Now.Subtract(lastCheckTime);

        if (ts.TotalMinutes < 60) return;

        // Stamped before the download starts, so a failed or cut-off download still blocks the
        // next attempt for a full hour.
        lastCheckTime = DateTime.Now;

        String urlToCheckForFeed = GetUrlCheckFeed();
        if (!string.IsNullOrEmpty(urlToCheckForFeed))
        {
            Globals.Log("Checking Feed... ");

            // Clears any other download or pending rate prompt first, because both download pairs
            // share downloadingFile.
            StopAllCoroutines();
            // DownloadFile runs synchronously up to its first yield, so downloadingFile is already
            // set when WaitForDownloadFeed starts its first check on the next line.
            StartCoroutine(DownloadFile(urlToCheckForFeed));
            StartCoroutine(WaitForDownloadFeed());
        }
    }

    /// <summary>
    /// Same gating as CheckFeed except there is no hourly limit, so every call while reachable
    /// restarts the code download.
    /// </summary>
    public void CheckCode()
    {
        if (Globals.IsPortalBuild()) return;
        if (!Globals.HasNorvitiaCode()) return;
        if (Application.internetReachability == NetworkReachability.NotReachable) return;

        String urlToCheckForFeed = GetUrlCheckCode();
        if (!string.IsNullOrEmpty(urlToCheckForFeed))
        {
            StopAllCoroutines();
            StartCoroutine(DownloadFile(urlToCheckForFeed));
            StartCoroutine(WaitForDownloadCode());
        }
    }

    /// <summary>
    /// Creates the request in the shared field and yields it; the work on the result is done by the
    /// companion WaitFor coroutine, not here.
    /// </summary>
    IEnumerator DownloadFile(String file)
    {
        // a download that StopAllCoroutines cut off is released before the next one starts
        if (downloadingFile != null)
            downloadingFile.Dispose();
        downloadingFile = new WWW(file);
        yield return downloadingFile;
    }

    /// <summary>
    /// Polls the shared request once a second; when it is done, it reads the text only on an empty
    /// error, releases the request and hands the text to ProcessTextFile. The loop ends after the
    /// first completed request, successful or not.
    /// </summary>
    IEnumerator WaitForDownloadFeed()
    {
        bool finished = false;

        while (!finished)
        {
            if (downloadingFile != null)
            {
                // The one-second wait happens before the isDone check, so even an instant response
                // is processed at least one second after the start.
                yield return new WaitForSeconds(1.0f);

                if (downloadingFile != null && downloadingFile.isDone)
                {
                    String text = String.Empty;
                    // The error is read before Dispose below, because the request cannot be
                    // queried after it is released.
                    String theError = downloadingFile.error;

                    if (string.IsNullOrEmpty(theError))
                    {
                        text = downloadingFile.text;
                    }

                    finished = true;
                    // Clearing the field lets the next DownloadFile start without disposing this
                    // request a second time.
                    downloadingFile.Dispose();
                    downloadingFile = null;

                    // check for internal server error
                    if ((theError == null) && (text != null) && (!text.ToLower().Contains("internal server error")))
                    {
                        // Only a response with a null error whose text does not contain "internal
                        // server error" in any letter case is parsed; anything else goes to the
                        // log line below.
                        ProcessTextFile(text);
                        yield break;
                    }
                    else
                    {
						Globals.Log("Feed failed... " + theError);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same polling and release as WaitForDownloadFeed, but accepted text goes to
    /// ProcessTextFileCode, and a failure ends the loop without logging.
    /// </summary>
    IEnumerator WaitForDownloadCode()
    {
        bool finished = false;

        while (!finished)
        {
            if (downloadingFile != null)
            {
                yield return new WaitForSeconds(1.0f);

                if (downloadingFile != null && downloadingFile.isDone)
                {
                    String text = String.Empty;
                    String theError = downloadingFile.error;

                    if (string.IsNullOrEmpty(theError))
                    {
                        text = downloadingFile.text;
                    }

                    finished = true;
                    downloadingFile.Dispose();
                    downloadingFile = null;

                    // check for internal server error
                    if ((theError == null) && (text != null) && (!text.ToLower().Contains("internal server error")))
                    {
                        ProcessTextFileCode(text);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses the feed: the first line is a header, and each line starting with "[" opens a section
    /// whose following lines, up to the next "[" line, become its data. The options section is
    /// applied at once; the interstitial and banner sections are applied only when the usage
    /// counter and completed boards both reach their thresholds.
    /// </summary>
    void ProcessTextFile(string fileContents)
    {
        if (fileContents != string.Empty)
        {
            // replace the windows/mac carriage returns with the Linux return
            fileContents = fileContents.Replace("\n\n", "\n");
            // After these replacements, CRLF and lone CR both become LF, so the split below yields
            // one entry per line.
            fileContents = fileContents.Replace("\r\n", "\n");
            fileContents = fileContents.Replace("\r", "\n");

            // split the document on lines
            String[] values = fileContents.Split(new[] { "\n" }, StringSplitOptions.None);

            String key = string.Empty;
            String data = string.Empty;
            String allData = string.Empty;
            String interstitialData = string.Empty;
            String bannerData = string.Empty;
            String optionsData = string.Empty;

            // loop through the lines - skipping the header at [0]
            Int32 i = 0;
            // Example: "H\n[options]\na=1\nb=2\n[banner]\nx" splits to six entries. Index 0 is
            // skipped, "[options]" collects "a=1\nb=2", then "[banner]" collects "x" and the end
            // of input stops the loop at index 6.
            while (i <= values.GetUpperBound(0))
            {
                if (i == 0) // skip header
                {
                    i++;
                    continue;
                }

                // the first line is the [key]
                key = values[i];
                // Advances past the key; a line in key position that does not start with "[" is
                // consumed alone and collects no data.
                i++; // go to next line (skip the flag)

                // the next line is the value of the data follow bu [] to indicate the next key
                if (key.StartsWith("[") && i <= values.GetUpperBound(0))
                {
                    data = values[i];
                    allData = string.Empty;
                    // A "[" line right after a key ends the block at once, so
                    // "[options]\n[banner]" leaves the options data empty.
                    while (!data.StartsWith("["))
                    {
                        if (allData != string.Empty)
                        {
                            allData += "\n";
                        }
                        allData += data;

                        i++; // go to next line

                        // Running past the last line ends the section, and the outer loop then
                        // stops as well because i is beyond the upper bound.
                        if (i > values.GetUpperBound(0))
                        {
                            data = string.Empty;
                            break;
                        }

                        data = values[i];
                    }
                }

                // remove line feeds at end of text 
                while ((allData.EndsWith("\r")) || (allData.EndsWith("\n")))
                {
                    // Trims trailing line breaks one character at a time, so "a=1\n\n" becomes
                    // "a=1".
                    allData = allData.Remove(allData.Length - 1);
                }

                // check the key
                if (key.ToLower().Contains("interstitial"))
                {
                    // Keys are matched case-insensitively by substring, so one key such as
                    // "[banner interstitial]" fills both sections; a later section with a matching
                    // key overwrites the earlier data.
                    interstitialData = allData;
                }
                if (key.ToLower().Contains("banner"))
                {
                    bannerData = allData;
                }
                if (key.ToLower().Contains("options"))
                {
                    optionsData = allData;
                }
            }

            // process options
            if (!string.IsNullOrEmpty(optionsData))
                OnlineOptions.ProcessText(optionsData);

            // increment the options data count for the ads
            int usage = PlayerPrefs.GetInt(KEY_ADSCHECKUSAGE);
            // PlayerPrefs.GetInt returns 0 for a missing key, so the first processed feed stores
            // 1; the counter rises on every successfully parsed feed, not only when ads are
            // applied.
            usage++;
            PlayerPrefs.SetInt(KEY_ADSCHECKUSAGE, usage);

            // do the ads every so often
            if ((usage >= ADSCHECK_COUNT) && (Globals.TheGoalManager.NumCompletedBoards >= ASKRATE_COUNT)) // they must have completed an official game
            {
                // Example: a stored count of 5 becomes 6 here, and with at least 9 completed
                // boards each non-empty ad section is passed to its ad component.
                if (!string.IsNullOrEmpty(interstitialData))
                    SceneMain.Instance.TheNorvitiaAdInterstitial.ProcessTextFile(interstitialData);
                if (!string.IsNullOrEmpty(bannerData))
                    SceneMain.Instance.TheNorvitiaAdBanner.ProcessTextFile(bannerData);
            }
        }
    }

    /// <summary>
    /// Applies a key=value code file: each matching line updates one value or unlocks one pack, and
    /// a single "Updated!" box is shown after all lines if anything matched.
    /// </summary>
    void ProcessTextFileCode(string fileContents)
    {
        if (fileContents != string.Empty)
        {
            // replace the windows/mac carriage returns with the Linux return
            fileContents = fileContents.Replace("\n\n", "\n");
            fileContents = fileContents.Replace("\r\n", "\n");
            fileContents = fileContents.Replace("\r", "\n");

            // split the document on lines
            String[] values = fileContents.Split(new[] { "\n" }, StringSplitOptions.None);

            String line = string.Empty;

            bool executed = false;

            // loop through the lines
            for (Int32 i = 0; i <= values.GetUpperBound(0); i++)
            {
                line = values[i];

                // split the lines to get the key=value
                string[] lineValues = line.Split(new[] { "=" }, StringSplitOptions.None);

	            // A line needs at least one "=", so lines without one, including empty lines, are
	            // ignored.
	            if (lineValues.GetUpperBound(0) >= 1)
	            {
		            string key = lineValues[0];
		            // Only the text between the first and second "=" counts, so "stars=5=6" uses
		            // "5".
		            string value = lineValues[1];

                    // check the key
                    if ((key.ToLower() == "kulkar") && (value.ToLower() == "true"))
                    {
                        SceneMain.Instance.TheUpgradeBehaviour.UnlockPurchase("pack1");
                        executed = true;
                    }
                    else
                    if ((key.ToLower() == "kulkar2") && (value.ToLower() == "true"))
                    {
                        SceneMain.Instance.TheUpgradeBehaviour.UnlockPurchase("pack2");
                        executed = true;
                    }
                    else
                    if (key.ToLower() == "stars")
                    {
                        // Keys are compared case-insensitively and in full. Only the first
                        // matching branch runs per line, and an unparsable number is handed to
                        // TryParseInt together with the current value.
                        Globals.TheOptions.StarsCount = Globals.TryParseInt(value, Globals.TheOptions.StarsCount);
                        executed = true;
                    }
                    else
                    if (key.ToLower() == "completedboards")
                    {
                        Globals.TheGoalManager.NumCompletedBoards = Globals.TryParseInt(value, Globals.TheGoalManager.NumCompletedBoards);
                        executed = true;
                    }
                    else
                    if (key.ToLower() == "completeddailyexclusivesinrow")
                    {
                        Globals.TheGoalManager.NumCompletedDailyExclusivesInRow = Globals.TryParseInt(value, Globals.TheGoalManager.NumCompletedDailyExclusivesInRow);
                        executed = true;
                    }
                }
            }

            // Set by any matched key, even when the new value equals the old one, so the box can
            // appear without a visible change.
            if (executed)
            {
                SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, "Updated!", Globals.TextManager.GetText("OK", string.Empty), string.Empty, string.Empty, null);
            }
        }
    }

}
