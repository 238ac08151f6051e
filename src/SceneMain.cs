using UnityEngine;

/// <summary>
/// The main scene's controller and its start: loads the savegame, applies the options, starts the tutorial
/// on first launch or brings back the board, polls the asset-bundle downloads and runs the trial timer.
/// Everything else reaches the scene's panels and behaviours through Instance.
/// </summary>
public class SceneMain : MonoBehaviour
{
	// Panel places (local positions of the panel roots). Main panels appear at once, the bars slide in from the
	// left, the small top panels slide down; a panel parked at HIDDEN_Y is moved to its hide place first.
	public static readonly Vector3 POSITION_MAIN_PANEL_SHOW = new Vector3(0, 0, 0);
	public static readonly Vector3 POSITION_MAIN_PANEL_HIDE = new Vector3(2000, 0, 0);
	public static readonly Vector3 POSITION_BAR_PANEL_SHOW = new Vector3(0, 0, 0);
	public static readonly Vector3 POSITION_BAR_PANEL_HIDE = new Vector3(-400, 0, 0);
	public static readonly Vector3 POSITION_EXTRA_BAR_PANEL_SHOW = new Vector3(0, 0, 0);
	public static readonly Vector3 POSITION_EXTRA_BAR_PANEL_HIDE = new Vector3(-400, 0, 0);
	public static readonly Vector3 POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0, 200, 0);
	public static readonly Vector3 POSITION_COMPLETELY_HIDDEN = new Vector3(0, NorvitiaPanel.HIDDEN_Y, 0);

	public static SceneMain Instance = null;

	public Camera CameraGame;
	public tk2dCamera tk2dCameraGame;
	public tk2dSpriteCollectionData SpriteCollectionMain;
	public tk2dBaseSprite SpriteBackground;
	public GameObject GoScreenBlack;

	public tk2dTextMesh TextTime;
	public tk2dTextMesh TextMatchesLeft;

	public GameObject GoButtonMenu;
	public GameObject GoButtonPuzzleMenu;
	public GameObject GoButtonGooglePlayLogin;

	public Transform TransformPanelLeftGameMenu;
	public Transform TransformPanelLeftPuzzleMenu;
	public Transform TransformPanelRightBoardsGroups;
	public Transform TransformPanelRightBoards;
	public Transform TransformPanelRightGoals;
	public Transform TransformPanelRightOptions;
	public Transform TransformPanelRightFriends;
	public Transform TransformPanelRightUpgrade;
	public Transform TransformPanelRightStartup;
	public Transform TransformPanelRightCredits;
	public Transform TransformPanelRightHelp;
	public Transform TransformPanelRightShareList;
	public Transform TransformPanelMessageBox;
	public Transform TransformPanelProfiles;
	public Transform TransformPanelPopupMessage;
	public Transform TransformPanelPopupProgress;
	public Transform TransformPanelNorvitiaAdInterstitial;
	public Transform TransformPanelNorvitiaAdBanner;

	public Board TheBoard;
	public Tutorial TheTutorial;
	public BoardGroupList TheBoardGroupList;
	public BoardList TheBoardList;
	public GoalList TheGoalList;
	public GameMenuBehaviour TheGameMenuBehaviour;
	public PuzzleMenuBehaviour ThePuzzleMenuBehaviour;
	public OptionsBehaviour TheOptionsBehaviour;
	public FriendsBehaviour TheFriendsBehaviour;
	public UpgradeBehaviour TheUpgradeBehaviour;
	public StartupBehaviour TheStartupBehaviour;
	public CreditsBehaviour TheCreditsBehaviour;
	public HelpBehaviour TheHelpBehaviour;
	public ShareListBehaviour TheShareListBehaviour;
	public MessageBoxBehaviour TheMessageBoxBehaviour;
	public ProfilesBehaviour TheProfilesBehaviour;
	public PopupMessageBehaviour ThePopupMessageBehaviour;
	public PopupProgressBehaviour ThePopupProgressBehaviour;
	public FinishedBehaviour TheFinishedBehaviour;
	public NorvitiaAdInterstitial TheNorvitiaAdInterstitial;
	public NorvitiaAdBanner TheNorvitiaAdBanner;
	public StarsBehaviour TheStarsBehaviour;
	public SoundCore TheSoundCore;
	public MusicPlayer TheMusicPlayer;

	[HideInInspector]
	public NorvitiaPanel CurrentMainPanel;
	[HideInInspector]
	public NorvitiaPanel CurrentBarPanel;
	[HideInInspector]
	public NorvitiaPanel CurrentExtraBarPanel;

	// The chosen tileset's sprite collection, which the tiles are drawn from
	[HideInInspector]
	public tk2dSpriteCollectionData SpriteCollectionTileset;

	// False from SetupOptions until its tileset is in (SelectLoadedTileset then brings back the player's board)
	[HideInInspector]
	public bool startupLoadTileset = false;

	// Asset-bundle downloads, set by OptionsBehaviour and finished in Update
	[HideInInspector]
	public bool IsDownloadingAssetBundleBackground = false;
	[HideInInspector]
	public WWW LoadingAssetBundleBackground;
	[HideInInspector]
	public BackgroundItem LoadingAssetBundleBackgroundItem;
	[HideInInspector]
	public string LoadingAssetBundleBackgroundKey;
	[HideInInspector]
	public bool IsDownloadingAssetBundleTileset = false;
	[HideInInspector]
	public WWW LoadingAssetBundleTileset;
	[HideInInspector]
	public TilesetItem LoadingAssetBundleTilesetItem;
	[HideInInspector]
	public string LoadingAssetBundleTilesetKey;

	private bool isShowingProgress = false;
	private int screenWidth;
	private int screenHeight;

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Runs once every Awake of the scene has run, so the panels and the board are there to load into.
	/// </summary>
	private void Start()
	{
		// The board in play waits for the tileset (OptionsBehaviour.SelectLoadedTileset brings it back)
		Globals.TheSavegame = new Savegame();
		Globals.TheSavegame.Load(false, false);
		if (Globals.ScheduledCloudLoad)
		{
			Globals.ScheduledCloudLoad = false;
			Globals.TheSavegame.Load(true, false);
		}

		Globals.SetGameLanguage();
		Globals.TextManager.Refresh();
		Globals.ReplacePcBuildText();
		Globals.UpdateAllLocalizedText();
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		ResizedWindow();

		// First launch plays the tutorial board; otherwise SelectLoadedTileset (from SetupOptions, or when a
		// downloaded tileset is in) brings back the board in play or shows the startup panel.
		if (Globals.TheOptions.FirstLaunch)
		{
			Globals.TheOptions.FirstLaunch = false;
			TheTutorial.TutorialTouchMessage = true;
			TheTutorial.TutorialMatchMessage = true;
			TheBoard.StartBoard(TheBoardGroupList.TutorialBoardData);
			TheTutorial.StartTutorialMatchMessage();
		}
		SetupOptions();

		// The trial runs on the time it has left unless a valid key was entered
		if (Globals.IsTrialMode() && !Globals.CutBufferLimited() && !Globals.TheOptions.HasExpired && Globals.DemoTimer == null)
		{
			Globals.DemoTimer = new kTimer();
			Globals.DemoTimer.Start(Globals.TheOptions.DemoTimeLeft);
		}

		// Both checks stop the other's download, so the code is checked once the feed is in
		NorvitiaNetwork.Instance.CheckFeed();
		Invoke("CheckCode", 10f);
	}

	private void CheckCode()
	{
		NorvitiaNetwork.Instance.CheckCode();
	}

	private void Update()
	{
		if (Screen.width != screenWidth || Screen.height != screenHeight)
		{
			screenWidth = Screen.width;
			screenHeight = Screen.height;
			ResizedWindow();
		}

		// The tutorial ends with its board; the menu buttons are hidden while it runs
		bool playing = TheBoard.BoardState == Board.BOARD_STATE.PLAYING;
		if (TheTutorial.TutorialTouchMessage && (!playing || TheBoard.CurrentBoardData != TheBoardGroupList.TutorialBoardData))
		{
			TheTutorial.CloseTutorial();
			TheTutorial.TutorialTouchMessage = false;
		}
		GoButtonMenu.SetActive(!TheTutorial.TutorialTouchMessage);
		GoButtonPuzzleMenu.SetActive(!TheTutorial.TutorialTouchMessage && playing);

		UpdateDownloads();

		// The promo banner shows once its picture is in, beside the board or a main panel that has room for ads
		TransformPanelNorvitiaAdBanner.gameObject.SetActive(TheNorvitiaAdBanner.IsReady && (CurrentMainPanel == null || CurrentMainPanel.HasAds()));

		if (Globals.DemoTimer != null)
		{
			Globals.DemoTimer.Update();
			if (Globals.DemoTimer.IsFinished())
			{
				Globals.DemoTimer = null;
				Globals.TheOptions.DemoTimeLeft = 0;
				Globals.TheOptions.HasExpired = true;
				Globals.TheSavegame.Save();
			}
		}

		// An expired trial keeps the nag up until a valid key is entered
		if (Globals.TheOptions.HasExpired && Globals.IsTrialMode() && !TheUpgradeBehaviour.IsActive && !Globals.CutBufferLimited())
		{
			ShowNag(false);
		}
	}

	/// <summary>
	/// Shows the progress of the download in hand; once done, hands the item to OptionsBehaviour or reports
	/// the error (and falls back to the default when nothing is in use yet).
	/// </summary>
	private void UpdateDownloads()
	{
		WWW www = LoadingAssetBundleBackground != null ? LoadingAssetBundleBackground : LoadingAssetBundleTileset;
		if (www == null)
		{
			return;
		}

		if (!www.isDone)
		{
			if (!isShowingProgress)
			{
				isShowingProgress = true;
				ThePopupProgressBehaviour.LabelMessage.text = Globals.TextManager.GetText("downloading", string.Empty);
				ThePopupProgressBehaviour.LabelMessage.maxChars = ThePopupProgressBehaviour.LabelMessage.text.Length;
				ThePopupProgressBehaviour.LabelMessage.Commit();
				ThePopupProgressBehaviour.Show();
			}
			ThePopupProgressBehaviour.Scrollbar.Value = www.progress;
			return;
		}

		if (isShowingProgress)
		{
			isShowingProgress = false;
			ThePopupProgressBehaviour.Scrollbar.Value = 1f;
			ThePopupProgressBehaviour.Hide();
		}

		bool isBackground = (www == LoadingAssetBundleBackground);
		bool ok = string.IsNullOrEmpty(www.error);

		// the "downloading" popup waits for the next message
		if (isBackground ? IsDownloadingAssetBundleBackground : IsDownloadingAssetBundleTileset)
		{
			ThePopupMessageBehaviour.Show(Globals.TextManager.GetText(ok ? "download complete" : "download error", string.Empty), ok ? "check" : "progress", false, false, null);
		}

		if (!ok)
		{
			AssetBundleManager.UnloadAssetBundle(isBackground ? LoadingAssetBundleBackgroundKey : LoadingAssetBundleTilesetKey);
			TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, Globals.TextManager.GetText("download error", string.Empty), Globals.TextManager.GetText("OK", string.Empty), string.Empty, string.Empty, null);
		}

		if (isBackground)
		{
			if (ok)
			{
				TheOptionsBehaviour.SelectLoadedBackground(LoadingAssetBundleBackgroundItem);
			}
			else if (TheOptionsBehaviour.CurrentBackgroundItem == null)
			{
				TheOptionsBehaviour.SelectLoadedBackground(TheOptionsBehaviour.FindBackgroundItem(Globals.OPTION_DEFAULT_BACKGROUND));
			}
			LoadingAssetBundleBackground = null;
			IsDownloadingAssetBundleBackground = false;
		}
		else
		{
			IsDownloadingAssetBundleTileset = false;
			if (ok)
			{
				TheOptionsBehaviour.SelectLoadedTileset(LoadingAssetBundleTilesetItem);
			}
			else if (TheOptionsBehaviour.CurrentTilesetItem == null)
			{
				TheOptionsBehaviour.SelectLoadedTileset(TheOptionsBehaviour.FindTilesetItem(Globals.OPTION_DEFAULT_TILESET));
			}
			LoadingAssetBundleTileset = null;
		}
	}

	private void OnApplicationQuit()
	{
		Globals.TheSavegame.Save();
	}

	private void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			Globals.TheSavegame.Save();
		}
		else
		{
			NorvitiaNetwork.Instance.CheckFeed();
		}
	}

	/// <summary>
	/// The options applied to the scene (at the start and after a player switch): labels, volumes, background
	/// and tileset, whose load brings back the player's board. Downloaded ones are handed on by Update once
	/// their bundle is in.
	/// </summary>
	public void SetupOptions()
	{
		startupLoadTileset = false;
		TextTime.gameObject.SetActive(Globals.TheOptions.ShowTime);
		TextMatchesLeft.gameObject.SetActive(Globals.TheOptions.ShowMatchesLeft);
		tk2dUIAudioManager.Instance.audioSrc.volume = Globals.TheOptions.SoundVolume;
		TheMusicPlayer.UpdateVolume();

		BackgroundItem background = TheOptionsBehaviour.FindBackgroundItem(Globals.TheOptions.Background);
		if (background == null)
		{
			background = TheOptionsBehaviour.FindBackgroundItem(Globals.OPTION_DEFAULT_BACKGROUND);
		}
		if (background.IsAssetBundle)
		{
			IsDownloadingAssetBundleBackground = !background.IsAssetBundleCached();
			TheOptionsBehaviour.StartDownloadingAssetBundleBackground(background);
		}
		else
		{
			TheOptionsBehaviour.SelectLoadedBackground(background);
		}

		TilesetItem tileset = TheOptionsBehaviour.FindTilesetItem(Globals.TheOptions.Tileset);
		if (tileset == null)
		{
			tileset = TheOptionsBehaviour.FindTilesetItem(Globals.OPTION_DEFAULT_TILESET);
		}
		if (tileset.IsAssetBundle)
		{
			IsDownloadingAssetBundleTileset = !tileset.IsAssetBundleCached();
			TheOptionsBehaviour.StartDownloadingAssetBundleTileset(tileset);
		}
		else
		{
			TheOptionsBehaviour.SelectLoadedTileset(tileset);
		}
	}

	/// <summary>
	/// Options.Load's call: a built-in tileset is loaded at once; a downloaded one waits for its bundle
	/// (SetupOptions starts it), so Options loads the default meanwhile.
	/// </summary>
	public void LoadTileset(string tileset)
	{
		TilesetItem item = TheOptionsBehaviour.FindTilesetItem(tileset);
		if (item.IsAssetBundle)
		{
			IsDownloadingAssetBundleTileset = true;
		}
		else
		{
			LoadTileset(item);
		}
	}

	public void LoadTileset(TilesetItem tileset)
	{
		if (tileset.IsAssetBundle)
		{
			SpriteCollectionTileset = LoadingAssetBundleTileset.assetBundle.Load(tileset.TilesetScName, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
		}
		else
		{
			SpriteCollectionTileset = Resources.Load(tileset.TilesetScName, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
		}
		if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
		{
			TheBoard.UpdateTilesetStates();
		}
	}

	// The built-in backgrounds are in the main collection; a downloaded one is its bundle's collection
	public void LoadBackgroundFromResource(string background)
	{
		SpriteBackground.SetSprite(SpriteCollectionMain, background);
	}

	public void LoadBackgroundFromAssetBundle()
	{
		string background = LoadingAssetBundleBackgroundItem.Background;
		SpriteBackground.SetSprite(LoadingAssetBundleBackground.assetBundle.Load(background, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData, background);
	}

	public void ResizedWindow()
	{
		Globals.SetGameResolutionScale(CameraGame, tk2dCameraGame);
		for (int i = 0; i < Globals.ListGuiAnchor.Count; i++)
		{
			Globals.ListGuiAnchor[i].Setup();
		}
	}

	public void MakeScreenBlack()
	{
		GoScreenBlack.SetActive(true);
	}

	/// <summary>
	/// Plays a sound effect at the sound volume: over what is playing, or (oneShot false) in its place.
	/// </summary>
	public void PlaySoundClip(AudioClip clip, bool oneShot = true)
	{
		AudioSource source = TheSoundCore.audio;
		source.volume = Globals.TheOptions.SoundVolume;
		if (oneShot)
		{
			source.PlayOneShot(clip);
		}
		else
		{
			source.clip = clip;
			source.Play();
		}
	}

	/// <summary>
	/// The upgrade panel as a nag; isExiting makes its continue button quit.
	/// </summary>
	public void ShowNag(bool isExiting)
	{
		TheUpgradeBehaviour.isExiting = isExiting;
		TheUpgradeBehaviour.isNag = true;
		if (TheUpgradeBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.HIDING)
		{
			TheUpgradeBehaviour.Activate(0.01f);
		}
	}

	public void ShowUndoList()
	{
		TheBoard.SetUndoListVisible(true);
	}

	public void HideUndoList()
	{
		TheBoard.SetUndoListVisible(false);
	}

	public void ButtonHint()
	{
		TheBoard.Hint();
	}

	public void ButtonRestartBoard()
	{
		TheBoard.Restart();
		if (ThePuzzleMenuBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.SHOWING)
		{
			ThePuzzleMenuBehaviour.Activate(-1f);
		}
	}

	public void ButtonMenu()
	{
		if (TheUpgradeBehaviour.IsShowingNag())
		{
			return;
		}

		if (TheTutorial.TutorialMenuMessage)
		{
			TheTutorial.ShowingMenu();
		}
		else if (TheTutorial.TutorialCloseMessage)
		{
			TheTutorial.ClosingMenu();
		}
		TheGameMenuBehaviour.Activate();
	}

	public void ButtonPuzzleMenu()
	{
		if (TheUpgradeBehaviour.IsShowingNag())
		{
			return;
		}

		ThePuzzleMenuBehaviour.Activate();
	}

	// No analytics service here: the events are logged.
	public void AnalyticsLogEvent(string theEvent)
	{
		Debug.Log("Analytics: " + theEvent);
	}

	public void AnalyticsLogEventWithParameters(string theEvent, string parameter, object value)
	{
		Debug.Log("Analytics: " + theEvent + " (" + parameter + " = " + value + ")");
	}
}
