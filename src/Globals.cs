/*
 * Holds the game's shared constants and static state, plus helpers that derive platform-dependent
 * behaviour from NorvitiaPlatform.platformType. SetGameLanguage reads TheOptions.Language and
 * resolves "default" from the device language, writing the result back, so TheOptions must be
 * assigned before it runs. UpdateAllLocalizedText then pushes the chosen language to every
 * registered TextBehavior. GetAssetBundleUrl and GetBundleIdentifier map the platform type to
 * folder names and identifiers, and the Is/Has predicates switch features on or off per platform.
 * FixColliderBounds resizes a tk2dUIItem's collider to the meshes beneath it, and CutVerticalPlane
 * checks the layout and checksum of a registration key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every member is static, so this state lasts for the whole process and is shared by every scene.
/// Reference fields left null here are assigned outside this class before they are used.
/// </summary>
public static class Globals
{
    public static string GAMENAME = "Mahjong Solitaire Epic";
    public static string COMPANY = "Norvitia Games";

    public const string PORTAL_NORVITIA = "Norvitia";
    public const string PORTAL_BIGFISHGAMES = "BigFishGames";
    public const string PORTAL_GAMEHOUSE = "GameHouse";
    public const string PORTAL_IWIN = "iWin";
    public const string PORTAL_GENERIC = "Portal";

    /// <summary>
    /// This is static rather than const, so it starts as the generic label and can be reassigned at
    /// run time.
    /// </summary>
    public static string PORTAL = PORTAL_GENERIC;
    
    public const int VERSIONCODE = 32;
    public const string VERSION = "2.0.0";
    /// <summary>
    /// CutVerticalPlane appends this after its two fixed letters to build the prefix every
    /// registration key must start with. It also parses these two characters as digits, so the
    /// value must stay two digits long.
    /// </summary>
    public const string MAGICVALUE = "56";
    
    /// <summary>
    /// The caret sequences are stored here as literal text; this class does not interpret them.
    /// </summary>
    public const string UPDATE_MESSAGE = "^cFF0FNew in this version:^cFFFF\n- New design!\n- 50 new free boards!\n- New pack with 200 boards available for purchase!\n- And more!";
    public const string UPDATE_MESSAGE_FREE = "^cFF0FNew in this version:^cFFFF\n- New design!\n- 50 new free boards!\n- New pack with 200 boards available for purchase!\n- And more!";
    public const string UPDATE_VERSION = "l";
    
    public const string WEBSITE = "http://www.norvitia.example/mahjong/";
    public const string BUYLINK = "http://www.norvitia.example/redirect.php?f=PL-ME0GB&t=HP-ME";
    
    public const string GAMEID = "mahjongsolitaireepic";
    public const string IOSID = "com.norvitia.ios.mahjongsolitaireepic";
    public const string ANDROIDID = "com.norvitia.android.mahjongsolitaireepic";
    public const string BLACKBERRYID = "com.norvitia.blackberry.mahjongsolitaireepic";
    public const string MACID = "com.norvitia.mac.mahjongsolitaireepic";
    public const string MACAPPSTORECATEGORY = "public.app-category.board-games";
    public const string MACAPPSTOREMINOSVERSION = "10.7";
    public const string OSXMINOSVERSION = "10.6";
  
    public const bool DEBUG_BUILD = false;
    
    public const string TK2DSYSTEM_1X = "1x";
    public const string TK2DSYSTEM_2X = "2x";
    public const string TK2DSYSTEM_4X = "4x";
    
    public const int VERSION_ASSETBUNDLES = 1; //1x
    public const string PREFIX_ASSETBUNDLES = "";
    
    public const string OPTION_DEFAULT_TILESET = "classic";
    public const string OPTION_DEFAULT_BACKGROUND = "ScBackground-01";

    public const string AD_INTERSTITIAL_STARTUP = "startup";
    public const string AD_INTERSTITIAL_RESUME = "resume";
    public const string AD_INTERSTITIAL_FINISHEDPUZZLE = "finishedpuzzle";

    public const string SCENE_MAIN = "SceneMain";
    public const string SCENE_LOAD = "SceneLoad";

    public const string UNITY_TAG_TILE = "Tile";
    public const int UNITY_LAYER_DEFAULT = 0;
    public const int UNITY_LAYER_GUI = 8;
    
    /// <summary>
    /// This is white with zero alpha, so anything tinted with it becomes fully transparent while
    /// its colour channels stay at one.
    /// </summary>
    public static Color COLOR_INVISIBLE = new Color (1.0f, 1.0f, 1.0f, 0.0f);
    
    /// <summary>
    /// GetLanguageString and SetGameLanguage translate by name, not by number, and each member maps
    /// to exactly one lowercase key in both methods.
    /// </summary>
    public enum GAME_LANGUAGE_TYPE
    {
        LANGUAGE_ENGLISH = 0,
        LANGUAGE_NORWEGIAN,
        LANGUAGE_SWEDISH,
        LANGUAGE_DANISH,
        LANGUAGE_FINNISH,
        LANGUAGE_FRENCH,
        LANGUAGE_GERMAN,
        LANGUAGE_AMERICAN_SPANISH,
        LANGUAGE_BRAZIL_PORTUGUESE,
        LANGUAGE_ITALIAN,
        LANGUAGE_JAPANESE,
        LANGUAGE_DUTCH,
        LANGUAGE_RUSSIAN,
        LANGUAGE_CHINESE,
        LANGUAGE_KOREAN
    };
    
    public static List<GuiAnchor> ListGuiAnchor = new List<GuiAnchor>();
    public static GAME_LANGUAGE_TYPE GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
    
    /// <summary>
    /// UpdateAllLocalizedText walks this list, so a TextBehavior is refreshed on a language change
    /// only if it has been added here.
    /// </summary>
    public static List<TextBehavior> ListLocalizeText = new List<TextBehavior>();
    
    /// <summary>
    /// ReplacePcBuildText reads this, so it must be assigned before that method runs on a PC-type
    /// build.
    /// </summary>
    public static TextManager TextManager;

    public static SceneLoad TheSceneLoad = null;
    public static GoalManager TheGoalManager = null;
    
    public static Savegame TheSavegame = null;
    /// <summary>
    /// SetGameLanguage, HasPromoCode and CutBufferLimited dereference this without a null check.
    /// </summary>
    public static Options TheOptions = null;
    public static NorvitiaPlatform ThePlatform = null;
    public static NorvitiaAdSystem TheAdSystem = null;
    public static bool HasRunInit = false;
    
    public static bool ScheduledCloudLoad = false;
    
    public static bool Is4x = false;

    public static kTimer DemoTimer = null;
    
    /// <summary>
    /// This is the reverse of the string switch in SetGameLanguage: each enum value gives back the
    /// lowercase key that SetGameLanguage accepts. A value with no case keeps the initial
    /// "english".
    /// </summary>
    public static string GetLanguageString()
    {
        string lang = "english";

        switch (GameLanguage)
        {
        case GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH:
            lang = "english";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN:
            lang = "norwegian";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH:
            lang = "swedish";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_DANISH:
            lang = "danish";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH:
            lang = "finnish";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH:
            lang = "french";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN:
            lang = "german";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH:
            lang = "american_spanish";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE:
            lang = "brazil_portuguese";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN:
            lang = "italian";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_JAPANESE:
            lang = "japanese";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH:
            lang = "dutch";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN:
            lang = "russian";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_CHINESE:
            lang = "chinese";
            break;
        case GAME_LANGUAGE_TYPE.LANGUAGE_KOREAN:
            lang = "korean";
            break;
        }

        return lang;
    }

    public static void SetGameLanguage()
    {
        // Language must be non-null because ToLower is called on it. Lowercasing lets a stored
        // value such as "French" match the lowercase cases below.
        string lang = TheOptions.Language.ToLower();

        // Only the literal "default" triggers device detection. The detected key is saved back
        // into TheOptions.Language, so later calls read the stored key and skip detection.
        if (lang == "default")
        {
            switch (Application.systemLanguage)
            {
            // A system language with no case below, such as Polish, resolves to english. Spanish
            // maps to american_spanish and Portuguese to brazil_portuguese, because those are the
            // only Spanish and Portuguese members of the enum.
            default:
                lang = "english";
                break;
            case SystemLanguage.Norwegian:
                lang = "norwegian";
                break;
            case SystemLanguage.Swedish:
                lang = "swedish";
                break;
            case SystemLanguage.Danish:
                lang = "danish";
                break;
            case SystemLanguage.Finnish:
                lang = "finnish";
                break;
            case SystemLanguage.French:
                lang = "french";
                break;
            case SystemLanguage.German:
                lang = "german";
                break;
            case SystemLanguage.Spanish:
                lang = "american_spanish";
                break;
            case SystemLanguage.Portuguese:
                lang = "brazil_portuguese";
                break;
            case SystemLanguage.Italian:
                lang = "italian";
                break;
            case SystemLanguage.Japanese:
                lang = "japanese";
                break;
            case SystemLanguage.Dutch:
                lang = "dutch";
                break;
            case SystemLanguage.Russian:
                lang = "russian";
                break;
            case SystemLanguage.Chinese:
                lang = "chinese";
                break;
            case SystemLanguage.Korean:
                lang = "korean";
                break;
            }

            TheOptions.Language = lang;
        }

        // A key that matches no case leaves GameLanguage as it was. An unrecognised stored
        // language therefore keeps the previously active language, which is english on first run.
        switch (lang)
        {
        case "english":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
            break;
        case "norwegian":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN;
            break;
        case "swedish":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH;
            break;
        case "danish":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_DANISH;
            break;
        case "finnish":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH;
            break;
        case "french":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH;
            break;
        case "german":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN;
            break;
        case "american_spanish":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH;
            break;
        case "brazil_portuguese":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE;
            break;
        case "italian":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN;
            break;
        case "japanese":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_JAPANESE;
            break;
        case "dutch":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH;
            break;
        case "russian":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN;
            break;
        case "chinese":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_CHINESE;
            break;
        case "korean":
            GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_KOREAN;
            break;
        }
    }

    public static void UpdateAllLocalizedText()
    {
        // The foreach runs over the live list, so a SetLocalizedText call that adds to or removes
        // from ListLocalizeText would make it throw InvalidOperationException.
        foreach (TextBehavior text in ListLocalizeText)
            text.SetLocalizedText();
    }

    /// <summary>
    /// On PC-type builds, this rewrites touch wording into mouse wording across all text known to
    /// TextManager. Each pair is replaced twice, once as stored and once lowercased, so a
    /// capitalised form and a lowercase form inside a sentence are both covered. For example,
    /// "Tap"→"Click" also replaces "tap"→"click".
    /// </summary>
    public static void ReplacePcBuildText()
    {
        if (IsPcBuild())
        {
            string oldValue = TextManager.GetText("Tap", string.Empty);
            string newValue = TextManager.GetText("Click", string.Empty);

            // A missing or empty source text skips that pair, so ReplaceOnAll is never asked to
            // replace an empty string.
            if (!string.IsNullOrEmpty(oldValue))
            {
                TextManager.ReplaceOnAll(oldValue, newValue);
                TextManager.ReplaceOnAll(oldValue.ToLower(), newValue.ToLower());
            }
            
            oldValue = TextManager.GetText("Pinch", string.Empty);
            newValue = TextManager.GetText("MouseWheel", string.Empty);

            if (!string.IsNullOrEmpty(oldValue))
            {
                TextManager.ReplaceOnAll(oldValue, newValue);
                TextManager.ReplaceOnAll(oldValue.ToLower(), newValue.ToLower());
            }
            
            oldValue = TextManager.GetText("Swipe", string.Empty);
            newValue = TextManager.GetText("Drag", string.Empty);

            if (!string.IsNullOrEmpty(oldValue))
            {
                TextManager.ReplaceOnAll(oldValue, newValue);
                TextManager.ReplaceOnAll(oldValue.ToLower(), newValue.ToLower());
            }
        }
    }

    /// <summary>
    /// The result is base + "assetbundles/" + platform folder + key + "-" + tk2d platform + an
    /// optional "-version" + ".unity3d". Example: key "tiles" on iOS with platform "2x" and stored
    /// version 3 gives base + "assetbundles/ios/tiles-2x-3.unity3d".
    /// </summary>
    public static string GetAssetBundleUrl(string key, string forcePlatform = "")
    {
        string platformFolder = string.Empty;
        
        // Any platform type not listed here, CasualPortal included, falls to the default branch
        // and uses the pc/ folder.
        switch (NorvitiaPlatform.platformType)
        {
        case NorvitiaPlatform.PlatformType.iOS:
            platformFolder = "ios/";
            break;
        case NorvitiaPlatform.PlatformType.GooglePlay:
        case NorvitiaPlatform.PlatformType.Amazon:
        case NorvitiaPlatform.PlatformType.Samsung:
        case NorvitiaPlatform.PlatformType.Nook:
            platformFolder = "android/";
            break;
        case NorvitiaPlatform.PlatformType.PC:
        case NorvitiaPlatform.PlatformType.MacAppStore:
        case NorvitiaPlatform.PlatformType.Linux:
        default:
            platformFolder = "pc/";
            break;
        case NorvitiaPlatform.PlatformType.Kongregate:
        case NorvitiaPlatform.PlatformType.ChromeWebStore:
        case NorvitiaPlatform.PlatformType.Web:
        case NorvitiaPlatform.PlatformType.Facebook:
            platformFolder = "webplayer/";
            break;
        case NorvitiaPlatform.PlatformType.WindowsStore:
            platformFolder = "windowsstore/";
            break;
        case NorvitiaPlatform.PlatformType.WindowsPhone:
            platformFolder = "windowsphone/";
            break;
        case NorvitiaPlatform.PlatformType.Blackberry:
            platformFolder = "blackberry/";
            break;
            
        }

        // Only the portal build reads bundles from the local path returned by
        // AssetBundleManager.GetPath(false). Every other build uses OnlineOptions.assetbundleurl,
        // and the Facebook platform type replaces that with a fixed address.
        bool isOnline = !IsPortalBuild();
        string version = string.Empty;
        // A non-empty forcePlatform replaces tk2dSystem.CurrentPlatform. The same dash-prefixed
        // suffix is used in the file name and in the AssetBundleVersions lookup key, so entries
        // there must be named key plus "-" plus platform.
        string platform = "-" + (string.IsNullOrEmpty(forcePlatform) ? tk2dSystem.CurrentPlatform : forcePlatform);
        string assetbundleurl = OnlineOptions.assetbundleurl;

        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Facebook)
            assetbundleurl = "https://www.norvitia.example/onlinegames/mahjongsolitaireepic/assets/";

        AssetBundleVersionsItem itemAssetBundle = AssetBundleVersions.GetItem(key + platform);
        
        // No entry, or a version of 1 or less, adds no suffix, so a first version keeps the plain
        // file name, such as "tiles-2x.unity3d".
        if (itemAssetBundle != null && itemAssetBundle.Version > 1)
            version = "-" + itemAssetBundle.Version.ToString();
            
        return (isOnline ? assetbundleurl : AssetBundleManager.GetPath(false)) + "assetbundles/" + platformFolder + key + platform + version + ".unity3d";
    }

    /// <summary>
    /// The store platform types get the full IOSID, ANDROIDID, MACID or BLACKBERRYID constant,
    /// which replaces the prefix. The other types append a platform segment and the game id to
    /// "com.norvitia.". Unlisted types, CasualPortal included, take the default pc form.
    /// </summary>
    public static string GetBundleIdentifier()
    {
        string bundle = "com.norvitia.";
        
        switch (NorvitiaPlatform.platformType)
        {
        case NorvitiaPlatform.PlatformType.iOS:
            bundle = Globals.IOSID;
            break;
        case NorvitiaPlatform.PlatformType.GooglePlay:
        case NorvitiaPlatform.PlatformType.Amazon:
        case NorvitiaPlatform.PlatformType.Samsung:
        case NorvitiaPlatform.PlatformType.Nook:
            bundle = Globals.ANDROIDID;
            break;
        case NorvitiaPlatform.PlatformType.MacAppStore:
            bundle = Globals.MACID;
            break;
        case NorvitiaPlatform.PlatformType.PC:
        case NorvitiaPlatform.PlatformType.Linux:
        default:
            bundle += "pc.mahjongsolitaireepic";
            break;
        case NorvitiaPlatform.PlatformType.Kongregate:
        case NorvitiaPlatform.PlatformType.ChromeWebStore:
        case NorvitiaPlatform.PlatformType.Web:
        case NorvitiaPlatform.PlatformType.Facebook:
            bundle += "web.mahjongsolitaireepic";
            break;
        case NorvitiaPlatform.PlatformType.WindowsStore:
            bundle += "windowsstore.mahjongsolitaireepic";
            break;
        case NorvitiaPlatform.PlatformType.WindowsPhone:
            bundle += "windowsphone.mahjongsolitaireepic";
            break;
        case NorvitiaPlatform.PlatformType.Blackberry:
            bundle = Globals.BLACKBERRYID;
            break;
        }

        return bundle;
    }

    /// <summary>
    /// The string is split on both slash kinds and empty pieces are dropped, so "a/b/file.png/"
    /// yields "file.png". A string made only of separators yields an empty string. A null www
    /// throws, because Split is called on it.
    /// </summary>
    public static string ExtractWwwFilename(string www)
    {
        string[] strings = www.Split(new string[] { @"\", "/" }, StringSplitOptions.RemoveEmptyEntries);

        if (strings == null || (strings != null && strings.Length == 0))
            return string.Empty;

        return strings[strings.GetUpperBound(0)];
    }

    /// <summary>
    /// The current mouse position is converted from screen space to world space through the main
    /// scene's game camera. customZ is the z passed to ScreenToWorldPoint, the distance in front of
    /// the camera. SceneMain.Instance must exist.
    /// </summary>
    public static Vector3 GetMousePosition(float customZ = 0)
    {
        return SceneMain.Instance.CameraGame.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, customZ));
    }
    
    /// <summary>
    /// The local date is packed as a yyyymmdd integer so that days compare with plain integer
    /// order. For example, month 3 and day 7 add 307 to year × 10000.
    /// </summary>
    public static int GetTodaysDateAsInt()
    {
        return (DateTime.Now.Year * 10000) + (DateTime.Now.Month * 100) + DateTime.Now.Day;
    }
    
    /// <summary>
    /// This returns local minutes since a fixed epoch in the code. A float holds whole numbers
    /// exactly only up to about 16.7 million, roughly 31 years of minutes, and loses fractions of a
    /// minute well before that.
    /// </summary>
    public static float GetDateTimeNowAsMinutes()
    {
        return (float)(DateTime.Now - new DateTime(2014, 1, 1)).TotalMinutes;
    }
    
    /// <summary>
    /// This does a substring test on SystemInfo.operatingSystem. Any string without one of these
    /// exact fragments, including every non-Mac system, returns false. HasBelowLion is the same
    /// list without the last entry.
    /// </summary>
    public static bool HasBelowMountainLion()
    {
        string osinfo = SystemInfo.operatingSystem;

        return (osinfo.Contains("Mac OS X 10.4") ||
                osinfo.Contains("Mac OS X 10.5") ||
                osinfo.Contains("Mac OS X 10.6") ||
                osinfo.Contains("Mac OS X 10.7"));
    }
    
    public static bool HasBelowLion()
    {
        string osinfo = SystemInfo.operatingSystem;

        return (osinfo.Contains("Mac OS X 10.4") ||
                osinfo.Contains("Mac OS X 10.5") ||
                osinfo.Contains("Mac OS X 10.6"));
    }
    
    /// <summary>
    /// This matches major versions by the "iPhone OS N." pattern; any other operating system string
    /// returns false. HasBelowIos6 adds major 5 to the same list.
    /// </summary>
    public static bool HasBelowIos5()
    {
        string osinfo = SystemInfo.operatingSystem;

        return (osinfo.Contains("iPhone OS 1.") ||
                osinfo.Contains("iPhone OS 2.") ||
                osinfo.Contains("iPhone OS 3.") ||
                osinfo.Contains("iPhone OS 4."));
    }
    
    public static bool HasBelowIos6()
    {
        string osinfo = SystemInfo.operatingSystem;

        return (osinfo.Contains("iPhone OS 1.") ||
                osinfo.Contains("iPhone OS 2.") ||
                osinfo.Contains("iPhone OS 3.") ||
                osinfo.Contains("iPhone OS 4.") ||
                osinfo.Contains("iPhone OS 5."));
    }
    
    /// <summary>
    /// Each message is prefixed with Time.time, the seconds since the game started, so log lines
    /// can be lined up against game time.
    /// </summary>
    public static void Log(object obj)
    {
        Debug.Log(Time.time + " - " + obj);
    }
    
    /// <summary>
    /// Both conditions are needed: a GPU maximum texture size of at least 4096, and a game camera
    /// at least 1080 pixels tall. Any exception, such as SceneMain.Instance or its camera not
    /// existing yet, is swallowed and counts as not HD.
    /// </summary>
    public static bool IsHdDevice()
    {
        try
        {
            if (SystemInfo.maxTextureSize >= 4096 && SceneMain.Instance.CameraGame.pixelHeight >= 1080f)
                return true;
        }
        catch {}
        
        return false;
    }

    /// <summary>
    /// Height divided by width, times 100 and truncated, must equal 75 exactly: 768×1024 gives 75,
    /// while 1024×768 gives 133. The first resolution override must also be FitHeight, which
    /// SetGameResolutionScale sets for cameras under 640 pixels tall.
    /// </summary>
    public static bool IsAspectRatio43andSmall()
    {
        int res = 75;
        int currentRes = (int)(((float)Screen.height / (float)Screen.width) * 100f);

        return (SceneMain.Instance.tk2dCameraGame.resolutionOverride[0].autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitHeight && currentRes == res);
    }

    /// <summary>
    /// This is an exact, case-sensitive match on the stored promo code, so TheOptions must be
    /// assigned.
    /// </summary>
    public static bool HasPromoCode()
    {
        return (TheOptions.PromoCode == "appoftheday" || TheOptions.PromoCode == "appgratis");
    }

    /// <summary>
    /// Each predicate from here on tests platformType against a fixed set of types. A new platform
    /// type is included in a set only if it is added to that list, because no list has a default
    /// case.
    /// </summary>
    public static bool HasExtraMusic()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore
                );
    }
    
    public static bool HasUpdateMessage()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore
                );
    }

    public static bool IsPcBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.ChromeWebStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Kongregate ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Web ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Facebook ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal
                );
    }

    /// <summary>
    /// Linux builds never count as trial, even when registrationType is Trial.
    /// </summary>
    public static bool IsTrialMode()
    {
        return (NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Trial && !(NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux));
    }
    
    public static bool IsLinux()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux);
    }
    
    public static bool HasNorvitiaFeed()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone);
    }
    
    public static bool HasNorvitiaCode()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore);
    }

    public static bool HasLimitedStandardBoards()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux);
    }

    public static bool CheckStandardBoardSet()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone);
    }

    public static bool IsMahjongEpic2Build()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux);
    }

    public static bool IsStandalonePcBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal);
    }

    public static bool IsNookDemo()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook && NorvitiaPlatform.registrationType == NorvitiaPlatform.RegistrationType.Demo);
    }
    
    public static bool IsNotFriendsBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.ChromeWebStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Kongregate ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Web ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Facebook ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore);
    }

    /// <summary>
    /// Besides turning features on or off, this decides in GetAssetBundleUrl whether bundles load
    /// from the local path or from the online URL.
    /// </summary>
    public static bool IsPortalBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal);
    }

    public static bool IsRateBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.ChromeWebStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsPhone ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry);
    }

    /// <summary>
    /// Cameras under 640 pixels tall fit the height exactly, and taller ones snap to the nearest
    /// multiple-of-two scale. Only resolutionOverride[0] is changed, so that array must have at
    /// least one entry.
    /// </summary>
    public static void SetGameResolutionScale(Camera theCamera, tk2dCamera thetk2dCamera)
    {
        if (theCamera.pixelHeight < 640.0f)
            thetk2dCamera.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitHeight;
        else
            thetk2dCamera.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.ClosestMultipleOfTwo;
    }

    /// <summary>
    /// Any parse failure, whether null, empty, non-numeric or out of int range, returns
    /// defaultValue instead of throwing. Parsing uses the current culture.
    /// </summary>
    public static int TryParseInt(string str, int defaultValue)
    {
        try
        {
            return int.Parse(str);
        }
        catch
        {
            return defaultValue;
        }
    }
    
    /// <summary>
    /// float.Parse follows the current culture, so on a system whose decimal separator is a comma,
    /// "1.5" fails and defaultValue is returned.
    /// </summary>
    public static float TryParseFloat(string str, float defaultValue)
    {
        try
        {
            return float.Parse(str);
        }
        catch
        {
            return defaultValue;
        }
    }
    
    #region FixColliderBounds
    /// <summary>
    /// These are the eight sign combinations of a cube's corners. Scaling a mesh's extents by each
    /// one and adding the centre gives every corner of its bounding box.
    /// </summary>
    private readonly static Vector3[] boxExtents = new Vector3[] {
        new Vector3(-1, -1, -1),
        new Vector3( 1, -1, -1),
        new Vector3(-1,  1, -1),
        new Vector3( 1,  1, -1),
        new Vector3(-1, -1,  1),
        new Vector3( 1, -1,  1),
        new Vector3(-1,  1,  1),
        new Vector3( 1,  1,  1)
    };

    /// <summary>
    /// This recursive worker grows minMax[0] (min) and minMax[1] (max) in place with every mesh
    /// corner under t, expressed in root's local space. An ignored transform is skipped along with
    /// its whole subtree. When includeAllChildren is false, any child that has its own collider is
    /// also skipped with its subtree, so nested items don't enlarge the parent's bounds.
    /// </summary>
    private static void GetRendererBoundsInChildren(Matrix4x4 rootWorldToLocal, Vector3[] minMax, HashSet<Transform> ignoreItems, Transform t, bool includeAllChildren)
    {
        if (!ignoreItems.Contains(t))
        {
            MeshFilter meshFilter = t.GetComponent<MeshFilter>();
            if (meshFilter != null && meshFilter.sharedMesh != null)
            {
                Bounds bounds = meshFilter.sharedMesh.bounds;
 
                // The matrix maps mesh space to world space and then world space to root space.
                // Transforming all eight corners, not just min and max, keeps rotated or scaled
                // meshes fully enclosed.
                Matrix4x4 m = rootWorldToLocal * t.localToWorldMatrix;
                for (int i = 0; i < 8; i++) {
                    Vector3 p = bounds.center + Vector3.Scale(bounds.extents, boxExtents[i]);
                    p = m.MultiplyPoint(p);
                    minMax[0] = Vector3.Min(minMax[0], p);
                    minMax[1] = Vector3.Max(minMax[1], p);
                }
            }
 
            for (int i = 0; i < t.childCount; i++) {
                Transform child = t.GetChild(i);
                if (!includeAllChildren && child.collider != null) continue;
                GetRendererBoundsInChildren(rootWorldToLocal, minMax, ignoreItems, child, includeAllChildren);
            }
        }
    }
 
    /// <summary>
    /// Min is seeded with float.MaxValue and max with float.MinValue so the first corner replaces
    /// both. If no mesh was found the seeds remain, and an empty Bounds with zero size at the
    /// origin is returned.
    /// </summary>
    private static Bounds GetRendererBoundsInChildren(Transform root, HashSet<Transform> ignoreItems, Transform transform, bool includeAllChildren) {
        Vector3 maxValue = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        Vector3 minValue = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
 
        Vector3[] minMax = new Vector3[] { minValue, maxValue };
        GetRendererBoundsInChildren(root.worldToLocalMatrix, minMax, ignoreItems, transform, includeAllChildren);
 
        Bounds retVal = new Bounds();
        if (minMax[0] != minValue && minMax[1] != maxValue) retVal.SetMinMax(minMax[0], minMax[1]);
 
        return retVal;
    }
    
    /// <summary>
    /// This public entry point ignores nothing and descends into every child, whether or not it has
    /// a collider.
    /// </summary>
    public static Bounds GetRendererBoundsInChildren(Transform root, Transform transform)
    {
        return GetRendererBoundsInChildren(root, new HashSet<Transform>(), transform, true);
    }

    /// <summary>
    /// The item's collider is fitted to the meshes beneath it in the item's own space, and each
    /// non-null extra transform that gives a non-zero size is added. A box collider takes the new x
    /// and y size and centre but keeps its own z size and z centre. A sphere collider is centred on
    /// x and y with z 0, with a radius of half the larger side, so 4×2 bounds give radius 2. Any
    /// other collider type is left unchanged.
    /// </summary>
    public static void FixColliderBounds(tk2dUIItem item) {
        // Calc bounds
        HashSet<Transform> ignoreItems = new HashSet<Transform>(item.editorIgnoreBounds);
        Transform localSpace = item.transform;
        Collider thisCollider = item.collider;
 
        Bounds b = GetRendererBoundsInChildren(localSpace, ignoreItems, localSpace, false);
        foreach (Transform extraBoundingItem in item.editorExtraBounds) {
          if (extraBoundingItem != null) {
             Bounds extraBounds = GetRendererBoundsInChildren(localSpace, ignoreItems, 
extraBoundingItem, false);
            // A zero size means no mesh was found under that transform. Encapsulating it would
            // stretch the bounds out to the origin.
            if (extraBounds.size != Vector3.zero) {
              b.Encapsulate(extraBounds);
            }
          }
        }
        BoxCollider boxCollider = thisCollider as BoxCollider;
        if (boxCollider != null) {
            b.size = new Vector3(b.size.x, b.size.y, boxCollider.size.z);
            b.center = new Vector3(b.center.x, b.center.y, boxCollider.center.z);
            boxCollider.size = b.size;
            boxCollider.center = b.center;
        }
        SphereCollider sphereCollider = thisCollider as SphereCollider;
        if (sphereCollider != null) {
            sphereCollider.center = new Vector3(b.center.x, b.center.y, 0);
            sphereCollider.radius = 0.5f * Mathf.Max(b.size.x, b.size.y);
        }
    }
    #endregion

    #region CRCer
    /// <summary>
    /// This checks the registration key currently stored in TheOptions, which must be assigned.
    /// </summary>
    public static bool CutBufferLimited()
    {
        return CutVerticalPlane(Globals.TheOptions.RegistrationKey);
    }

    /// <summary>
    /// This returns true only for a key that passes every check below in order; each failing check
    /// returns false at once.
    /// </summary>
    public static bool CutVerticalPlane(string regkey)
    {
        string[] blockedKeys = {"BLOCKED_REGISTRATION_KEY_PLACEHOLDER"};
        string cutmid = string.Empty;
        string csum = string.Empty;
        // The key is uppercased, stripped of dashes and trimmed, so input with or without dashes
        // and in any letter case is checked the same way. A null regkey throws here.
        string key = regkey.ToUpper().Replace("-", string.Empty).Trim();
        string chk1 = string.Empty;
        int limit = 1;
        int unCutValue = 0;
    
        int r = 0;
        int s = 0;
        
        var cc = new CRC32();

        // A normalised key equal to any blocked entry is rejected before any format check.
        foreach (string bkey in blockedKeys)
        {
            if (key == bkey)
            {
                return false;
            }
        }
        
        // The required prefix is built in pieces: two letters here, then MAGICVALUE and a dash
        // further down.
        cutmid += "K";
        cutmid += "X";

        // Exactly 16 characters must remain after the dashes are removed; any other length fails.
        if (key.Length != 16)
         return false;

        // Dashes are inserted from the right so earlier inserts don't shift later positions. The
        // result has 19 characters, with dashes at indexes 4, 9 and 14 between four groups of
        // four.
        key = key.Insert(12, "-");
        key = key.Insert(8, "-");
        key = key.Insert(4, "-");

        cutmid += MAGICVALUE + "-";

        // The first group plus its dash must equal the prefix, so the first five characters of
        // every accepted key are fixed.
        if (!key.StartsWith(cutmid))
            return false;
        
        //CALC
        r = int.Parse(key[2].ToString());
        // The characters at indexes 2 and 3 were fixed by the prefix check to the two MAGICVALUE
        // characters, so these parses succeed as long as MAGICVALUE stays two digits.
        s = int.Parse(key[3].ToString());
        
        //TOTAL
        csum = string.Empty;
        // The first two characters of the third group must form an integer, or the key fails.
        csum += key[12];
        csum += key[13];
        
        if (!int.TryParse(csum, out unCutValue)) return false;
        // This is integer division, and limit is 1, so the key can pass only if the two-digit
        // value is at least r + s. For example, if r + s were 4, a value of 03 gives 0 and fails,
        // while 04 gives 1.
        unCutValue /= r + s;

        //PASSCODE
        csum = string.Empty;
        // The last two characters of the key, at indexes 17 and 18, must equal the first two
        // characters of the decimal text of cc.GetCrc32 over the first 17 characters, dashes
        // included.
        csum += key[17];
        csum += key[18];
        
        chk1 = key.Substring(0, 17);
        chk1 = cc.GetCrc32(chk1).ToString();
        chk1 = chk1.Substring(0, 2);

        if (csum == chk1)
        {
            // The checksum match and the threshold must both hold; if either fails, the method
            // falls through to false.
            if (unCutValue >= limit)
                return true;
        }
        
        return false;
    }
    #endregion
}
